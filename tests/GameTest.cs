// Shared start for the tests: each test loads the game from the start, as the example does, on
// fresh saved values (or on the values a test kept), and drives it through the example's commands.
using System.Linq;
using LormeTix.Bridge;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        BridgeController.PaidProducts.Clear();
        Restart();
    }

    /// <summary>Starts the game again on the values saved so far, as a player reopening it.</summary>
    protected static void Restart()
    {
        GameLanguage._gameTexts = null;
        Assert.True(GameScene.Load());
    }

    /// <summary>Runs a command line and fails on anything it reports as wrong.</summary>
    protected static string Run(string line)
    {
        string printed = Commands.Run(line);
        Assert.False(printed.StartsWith("no ") || printed.StartsWith("unknown") || printed.StartsWith("bad "), printed);
        return printed;
    }

    protected static void Runs(params string[] lines)
    {
        foreach (string line in lines) Run(line);
    }

    /// <summary>The tap reaches no showing button, and so does nothing.</summary>
    protected static void NoButton(string line)
    {
        Assert.StartsWith("no button shows", Commands.Run(line));
    }

    /// <summary>From the menu (the daily bonus closed first): the level select, its buttons grown in, map N shown with its Play and buy buttons.</summary>
    protected static void ShowMap(int n)
    {
        if (Active("_PnlDaiLyBonus")) Run("call LevelCTL BackDaily");
        Runs("call MainMenuCTL LevelSelectShow", "wait 0.5", "call BtnLevel#" + n + " ClickShowMap", "wait 0.3");
    }

    protected static void PlayFirstMap()
    {
        ShowMap(0);
        Run("call BtnLevel#0 Click");
    }

    /// <summary>The newest active object of that name, as the commands find it.</summary>
    protected static GameObject Find(string name)
    {
        return Resources.FindObjectsOfTypeAll<GameObject>().LastOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    /// <summary>The text of the newest label of that name in the scene, shown or not.</summary>
    protected static string Text(string labelName)
    {
        return Resources.FindObjectsOfTypeAll<UILabel>().Last(l => l.name == labelName && !InPrefabs(l.transform)).text;
    }

    /// <summary>What the action wrote to the console (links, ads, purchases).</summary>
    protected static string Printed(System.Action action)
    {
        System.IO.TextWriter old = System.Console.Out;
        var printed = new System.IO.StringWriter();
        System.Console.SetOut(printed);
        try { action(); }
        finally { System.Console.SetOut(old); }
        return printed.ToString();
    }

    protected static string Printed(string line)
    {
        return Printed(() => Run(line));
    }

    /// <summary>Whether the object is a prefab under the scene's inactive holder.</summary>
    protected static bool InPrefabs(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if (t == GameScene.Prefabs) return true;
        }
        return false;
    }

    protected static T Field<T>(object owner, string field)
    {
        return GameScene.Get<T>(owner, field);
    }

    protected static bool Active(string name)
    {
        return Find(name) != null;
    }
}
