/*
 * Power bar. While the button is held, a coroutine swings Value between 0 and 1 in steps of 0.04
 * every 0.015 s, and the setter grows and recolors the bar to match. UnClick stops the swing and
 * changes the label to "Reset"; ResetBar empties the bar and restores the "Start" prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ForceBar : MonoBehaviour
{
    [SerializeField]
    private UISprite _BarSprite;
    [SerializeField] private UILabel _TxtStart;
    [SerializeField] private UILabel _TxtTapAndHold;

    Coroutine _CoroClick;

    [SerializeField]
    private Color
    _MinColor = new Color32(75, 150, 75, 255),
    _MaxColor = new Color32(200, 100, 50, 255);

    [SerializeField]
    private float
    _MaxScale = 1.25f;
    float _amount = 0.04f;
    public float Value
    {
        get
        {
            return _BarSprite.fillAmount;
        }
        set
        {
            // Clamp01 pins any overshoot to exactly 0 or 1, and ClickDelay's equality checks rely
            // on that to reverse direction.
            _BarSprite.fillAmount = Mathf.Clamp01(value);
            // At full charge the bar is scaled to _MaxScale and colored _MaxColor.
            _BarSprite.transform.localScale = Vector3.one * Mathf.Lerp(1f, _MaxScale, Value);
            _BarSprite.color = Color.Lerp(_MinColor, _MaxColor, Value);
        }
    }

    public void Click()
    {
        _CoroClick = StartCoroutine(ClickDelay());
    }
    IEnumerator ClickDelay()
    {
        while (true)
        {
            // WaitForSeconds counts scaled time, so forcing timeScale to 1 keeps each step at
            // 0.015 real seconds.
            if (Time.timeScale != 1)
                Time.timeScale = 1f;
            yield return new WaitForSeconds(0.015f);
            Value += _amount;
            if (Value == 1)
            {
                _amount = -0.04f;
            }
            else if (Value == 0)
            {
                _amount = 0.04f;
            }
        }
    }

    public void UnClick()
    {
        // Stopping the coroutine leaves Value where it was when the button was released.
        StopCoroutine(_CoroClick);
        _TxtStart.text = GameLanguage.gameTexts.getText("Reset");
        _TxtTapAndHold.gameObject.SetActive(false);
    }
    public void ResetBar()
    {
        Value = 0f;
        _TxtStart.text = GameLanguage.gameTexts.getText("Start");
        _TxtTapAndHold.gameObject.SetActive(true);
    }
}
