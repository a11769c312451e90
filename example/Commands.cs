// The player's and the physics' part, one command a line: taps (call), time (wait), contacts (hit,
// trigger), joint breaks (break), bodies at rest (rest), and the screen (show).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Commands
{
    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try
        {
            switch (words[0])
            {
                case "call": return Call(words[1], words[2]);
                case "wait": Engine.Run(Number(words[1])); return "";
                case "hit": return Hit(words[1], words[2], Number(words[3]));
                case "trigger": return Trigger(words[1], words[2]);
                case "break": return Break(words[1], Number(words[2]));
                case "rest": return Rest();
                case "show": return Show();
                case "quit": return "";
                default: return "unknown command: " + words[0] + "\n";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            return "bad command: " + line + " (" + e.Message + ")\n";
        }
    }

    /// <summary>
    /// A tap, in the next frame, on the showing button that sends METHOD to the N-th live TYPE: a
    /// UIButtonMessage, or for OnMouseUpAsButton the TYPE's own collider (a prop slot).
    /// </summary>
    static string Call(string typeAndIndex, string methodName)
    {
        string[] parts = typeAndIndex.Split('#');
        Type type = typeof(Func).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0] && typeof(Component).IsAssignableFrom(t));
        if (type == null) return "unknown type: " + parts[0] + "\n";
        int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        Component target = Resources.FindObjectsOfTypeAll<Component>().Where(c => type.IsInstanceOfType(c) && !IsPrefab(c.transform)).ElementAtOrDefault(index);
        if (target == null) return "no live " + typeAndIndex + "\n";
        Action tap = null;
        if (methodName == "OnMouseUpAsButton")
        {
            Collider collider = target.GetComponent<Collider>();
            if (collider != null && collider.enabled && Shows(target.transform)) tap = () => target.gameObject.SendMessage(methodName);
        }
        else
        {
            UIButtonMessage button = Resources.FindObjectsOfTypeAll<UIButtonMessage>().FirstOrDefault(b => b.functionName == methodName
                && (b.target != null ? b.target : b.gameObject) == target.gameObject && b.isActiveAndEnabled && Shows(b.transform));
            if (button != null) tap = button.OnClick;
        }
        if (tap == null) return "no button shows that sends " + methodName + " to " + typeAndIndex + "\n";
        TapInput input = Resources.FindObjectsOfTypeAll<TapInput>().FirstOrDefault() ?? new GameObject("Input").AddComponent<TapInput>();
        input.tap = tap;
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// Whether a tap reaches the active object at t: no object on the way up is scaled to nothing,
    /// and no showing "Lock" lies over it (a later sibling of it or of one of its parents).
    /// </summary>
    static bool Shows(Transform t)
    {
        if (!t.gameObject.activeInHierarchy) return false;
        for (; t != null; t = t.parent)
        {
            if (t.localScale.x == 0 || t.localScale.y == 0) return false;
            if (t.parent == null) continue;
            for (int i = t.parent.childCount - 1; t.parent.GetChild(i) != t; i--)
            {
                if (t.parent.GetChild(i).name == "Lock" && t.parent.GetChild(i).gameObject.activeSelf) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Delivers a tap in a frame's Update, as Unity's input does: after the frame's physics step,
    /// and before the end of the frame, when what the tap destroyed goes.
    /// </summary>
    sealed class TapInput : MonoBehaviour
    {
        internal Action tap;

        void Update()
        {
            Action pending = tap;
            tap = null;
            if (pending != null) pending();
        }
    }

    /// <summary>Each of A and B gets OnCollisionEnter, then OnCollisionStay, with the other, at the midpoint, at that relative speed.</summary>
    static string Hit(string nameA, string nameB, float speed)
    {
        GameObject a = Find(nameA), b = Find(nameB);
        Collider colliderA = ColliderOf(a), colliderB = ColliderOf(b);
        if (colliderA == null || colliderB == null) return Missing(nameA, a, colliderA) + Missing(nameB, b, colliderB);
        Vector3 point = (a.transform.position + b.transform.position) / 2;
        Vector3 normal = (a.transform.position - b.transform.position).normalized;
        if (normal == Vector3.zero) normal = Vector3.up;
        foreach (string message in new[] { "OnCollisionEnter", "OnCollisionStay" })
        {
            a.SendMessage(message, Contact(colliderB, normal * speed, point, normal));
            b.SendMessage(message, Contact(colliderA, -normal * speed, point, -normal));
        }
        return "";
    }

    static Collision Contact(Collider other, Vector3 relativeVelocity, Vector3 point, Vector3 normal)
    {
        return new Collision
        {
            collider = other,
            rigidbody = other.attachedRigidbody,
            relativeVelocity = relativeVelocity,
            contacts = new[] { new ContactPoint { point = point, normal = normal } }
        };
    }

    /// <summary>A is inside trigger B: OnTriggerEnter, then OnTriggerStay, to both.</summary>
    static string Trigger(string nameA, string nameB)
    {
        GameObject a = Find(nameA), b = Find(nameB);
        Collider colliderA = ColliderOf(a), colliderB = ColliderOf(b);
        if (colliderA == null || colliderB == null) return Missing(nameA, a, colliderA) + Missing(nameB, b, colliderB);
        foreach (string message in new[] { "OnTriggerEnter", "OnTriggerStay" })
        {
            a.SendMessage(message, colliderB);
            b.SendMessage(message, colliderA);
        }
        return "";
    }

    static string Break(string name, float force)
    {
        GameObject go = Find(name);
        Joint joint = go != null ? go.GetComponent<Joint>() : null;
        if (joint == null) return go == null ? "no active object named " + name + "\n" : name + " has no joint\n";
        go.SendMessage("OnJointBreak", force);
        Object.Destroy(joint);
        return "";
    }

    static string Rest()
    {
        foreach (Rigidbody body in Resources.FindObjectsOfTypeAll<Rigidbody>())
        {
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }
        return "";
    }

    /// <summary>The active panels, then every active label's object name and text.</summary>
    static string Show()
    {
        var screen = new StringBuilder();
        var panels = Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.activeInHierarchy && g.name.Contains("Pnl")).Select(g => g.name);
        screen.AppendLine("panels: " + string.Join(", ", panels));
        foreach (UILabel label in Resources.FindObjectsOfTypeAll<UILabel>().Where(l => l.isActiveAndEnabled))
        {
            screen.AppendLine(label.name + ": " + label.text);
        }
        return screen.ToString();
    }

    /// <summary>The newest active object of that name.</summary>
    static GameObject Find(string name)
    {
        return Resources.FindObjectsOfTypeAll<GameObject>().LastOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    static Collider ColliderOf(GameObject go)
    {
        return go == null ? null : go.GetComponent<Collider>() ?? go.GetComponentsInChildren<Collider>().FirstOrDefault();
    }

    static string Missing(string name, GameObject go, Collider collider)
    {
        if (go == null) return "no active object named " + name + "\n";
        return collider == null ? name + " has no collider\n" : "";
    }

    static bool IsPrefab(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if (t == GameScene.Prefabs) return true;
        }
        return false;
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
