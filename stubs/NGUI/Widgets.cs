// Replaces NGUI's widgets for this game: labels and sprites only keep what the game sets on them
// (text, colour, alpha, sprite, size, fill amount); nothing is drawn.
using System;
using UnityEngine;

/// <summary>What every widget keeps: its colour (alpha included).</summary>
public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] private Color _color = Color.white;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}
}

public class UILabel : UIWidget
{
	[SerializeField] private string _text = "";

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}
}

/// <summary>A sprite from an atlas, named by spriteName.</summary>
public class UISprite : UIWidget
{
	[SerializeField] private string _spriteName;
	[SerializeField] private float _fillAmount = 1f;

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}

	/// <summary>How much of the sprite shows, 0 to 1.</summary>
	public float fillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = Mathf.Clamp01(value); }
	}
}

/// <summary>A widget showing a Unity Sprite at a size of its own.</summary>
public class UI2DSprite : UIWidget
{
	[SerializeField] private Sprite _sprite2D;
	[SerializeField] private int _width = 100;
	[SerializeField] private int _height = 100;
	[SerializeField] private float _fillAmount = 1f;

	public Sprite sprite2D
	{
		get { return _sprite2D; }
		set { _sprite2D = value; }
	}

	public int width
	{
		get { return _width; }
		set { _width = value; }
	}

	public int height
	{
		get { return _height; }
		set { _height = value; }
	}

	/// <summary>How much of the sprite shows, 0 to 1.</summary>
	public float fillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>Sizes the widget to its sprite's rectangle, one unit a pixel; no sprite, no change.</summary>
	public void MakePixelPerfect()
	{
		if (_sprite2D == null) return;
		Rect rect = _sprite2D.rect;
		_width = (int)Math.Round(rect.width);
		_height = (int)Math.Round(rect.height);
	}
}
