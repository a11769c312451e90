// Replaces NGUI's tweens for this game: each moves one value of its own object from `from` to `to`
// over `duration` seconds of scaled time after `delay`, then switches itself off and runs its
// onFinished callbacks.
using System;
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

/// <summary>A finished callback: the named method of the target, whatever its access, no arguments.</summary>
[Serializable]
public class EventDelegate
{
	[SerializeField] private MonoBehaviour target;
	[SerializeField] private string methodName;

	// For Instantiate, which copies a tween's callbacks into new instances.
	private EventDelegate()
	{
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	/// <summary>Calls the method, as the engine sends a message, unless the target is gone.</summary>
	internal void Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		Engine.Call(target, methodName, null);
	}
}

/// <summary>
/// The tween's place runs from 0 (at `from`) to 1 (at `to`); playing forward heads for 1, in reverse
/// for 0. Enabling plays in the current direction from where it stands; a tween that has finished
/// starts over from the beginning of its direction.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private Direction _direction = Direction.Forward;
	private float _factor;
	private bool _started;    // the delay has begun counting
	private float _waitLeft;  // delay still to wait
	private bool _finished;

	public void PlayForward()
	{
		Play(Direction.Forward);
	}

	public void PlayReverse()
	{
		Play(Direction.Reverse);
	}

	/// <summary>Back to the start of the current direction, applied at once; the delay waits again.</summary>
	public void ResetToBeginning()
	{
		_factor = _direction == Direction.Reverse ? 1f : 0f;
		_started = false;
		_finished = false;
		Apply(_factor);
	}

	private void Play(Direction direction)
	{
		_direction = direction;
		enabled = true;
	}

	protected void OnEnable()
	{
		if (_finished) ResetToBeginning();
	}

	protected void Update()
	{
		float dt = Time.deltaTime;
		if (!_started)
		{
			_started = true;
			_waitLeft = delay;
		}
		if (_waitLeft > 0f)
		{
			_waitLeft -= dt;
			if (_waitLeft > 0f) return;
			dt = -_waitLeft;
			_waitLeft = 0f;
		}

		float step = duration > 0f ? dt / duration : 1f;
		float end = _direction == Direction.Reverse ? 0f : 1f;
		_factor = end > _factor ? Math.Min(_factor + step, end) : Math.Max(_factor - step, end);
		Apply(_factor);
		if (_factor != end) return;

		_finished = true;
		enabled = false;
		if (onFinished == null) return;
		foreach (EventDelegate callback in onFinished.ToArray())
		{
			if (callback != null) callback.Execute();
		}
	}

	/// <summary>Sets the value at this place (0 = from, 1 = to) on the object.</summary>
	protected abstract void Apply(float factor);

	/// <summary>Changes the colour of the widget here, else of the SpriteRenderer here.</summary>
	protected void Tint(Func<Color, Color> change)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.color = change(widget.color);
			return;
		}
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) spriteRenderer.color = change(spriteRenderer.color);
	}
}

/// <summary>Tweens the local position.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Apply(float factor)
	{
		transform.localScale = from + (to - from) * factor;
	}
}

/// <summary>Tweens the local Euler angles, degree by degree (so 0 to 360 is a full turn).</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float factor)
	{
		transform.localEulerAngles = from + (to - from) * factor;
	}
}

/// <summary>Tweens the alpha of the widget here, else of the SpriteRenderer here.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Apply(float factor)
	{
		float value = from + (to - from) * factor;
		Tint(color => new Color(color.r, color.g, color.b, value));
	}
}

/// <summary>Tweens the colour of the widget here, else of the SpriteRenderer here.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Apply(float factor)
	{
		Color value = Color.Lerp(from, to, factor);
		Tint(color => value);
	}
}
