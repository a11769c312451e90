/*
 * Moves one reusable coin sprite. EffectCoinMove shows it and restarts its position and scale
 * tweens toward a target. EndTween plays the sound, hides the sprite and deactivates the object
 * about a second later.
 */
using UnityEngine;
public class EffectCoin : MonoBehaviour {
	[SerializeField] private TweenPosition TweenPosition;
	[SerializeField] private TweenScale tweenScale;
	[SerializeField] private AudioSource _AudioCoin;
	[SerializeField] private UISprite _SpriteCoin;
	public void EffectCoinMove(Vector2 EndPosi)
	{
		_SpriteCoin.enabled = true;

		gameObject.SetActive(true);
		TweenPosition.from = transform.localPosition;
		TweenPosition.to = EndPosi;
		TweenPosition.ResetToBeginning();
		TweenPosition.PlayForward();
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}
	public void EndTween()
	{
		if (Func._instance.Sound == 1.0f) _AudioCoin.Play();
		_SpriteCoin.enabled = false;
		// Invoke counts scaled time, so a delay of timeScale scaled seconds is about one real
		// second.
		Invoke("Recycle", 1f * Time.timeScale);
		MainMenuCTL._instance._EffectTakeCoin.Play();
	}
	private void Recycle()
	{
		gameObject.SetActive(false);
	}
}
