// Replaces NGUI's layout and input pieces for this game: the grid, the scroll view and centring on
// a child, the button that sends a message, and NGUITools.FindInParents.
using UnityEngine;

/// <summary>
/// Lays its active children out when enabled, in a row (cellWidth apart, to the right), starting at
/// its own origin; then switches itself off, so the next enabled = true lays out again.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	private void OnEnable()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			Vector3 position = child.localPosition;
			position.x = index * cellWidth;
			position.y = 0f;
			child.localPosition = position;
			index++;
		}
		enabled = false;
	}
}

/// <summary>
/// The scrolled content moves with this object's transform; where it stood when first seen is the
/// rest position (the start of the list, and the centre of the view).
/// </summary>
public class UIScrollView : MonoBehaviour
{
	private Vector3 _rest;
	private bool _restKnown;

	private void Awake()
	{
		RestPosition();
	}

	/// <summary>Scrolls back to the start.</summary>
	public void ResetPosition()
	{
		transform.localPosition = RestPosition();
	}

	internal Vector3 RestPosition()
	{
		if (!_restKnown)
		{
			_rest = transform.localPosition;
			_restKnown = true;
		}
		return _rest;
	}
}

/// <summary>Scrolls the UIScrollView above it so that a child stands at the view's centre.</summary>
public class UICenterOnChild : MonoBehaviour
{
	/// <summary>Moves the view in x and y, at once, so that target sits where the view's origin rests.</summary>
	public void CenterOn(Transform target)
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view == null || target == null) return;
		Transform viewTransform = view.transform;
		Vector3 centre = viewTransform.position - viewTransform.localPosition + view.RestPosition();
		Vector3 shift = centre - target.position;
		shift.z = 0f;
		viewTransform.localPosition = viewTransform.localPosition + shift;
	}
}

/// <summary>A tap (OnClick) sends functionName to target, or to this object when target is empty.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	/// <summary>A tap; a hidden or disabled button does nothing.</summary>
	public void OnClick()
	{
		if (!isActiveAndEnabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName);
	}
}

public static class NGUITools
{
	/// <summary>The first T on the object or, going up, on one of its parents; null if none.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}
}
