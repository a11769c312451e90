/*
 * One day's tile in the daily reward row. SetDaily sets it up from a DailyType and a coin amount
 * or gift id, and starts an alpha tween when its ID equals Func.DailyCount. GetDaily passes a tap
 * on today's tile to LevelCTL.Recieve. GetGiftDaily grants either coins, optionally doubled, or an
 * unlock through LevelCTL, then plays an effect and asks LevelCTL to hide the panel after a delay.
 * Non-coin gifts are revealed by the UnlockAnotherGift coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyBonus : MonoBehaviour {
    [SerializeField]
    public int ID;
    [SerializeField]
    public DailyType _type;
    [SerializeField]
    private int CoinGet;
    int IdGift;
    [SerializeField] private UILabel _TxtDay;
    [SerializeField] private UILabel _TxtNameGift;
    [SerializeField] private UI2DSprite _ImgCoin;
    [SerializeField] private UI2DSprite _ImgGiftKhac;
    [SerializeField] private GameObject _Lock;
    [SerializeField]
    private TweenAlpha _TweenAlPhaIfDaily;

    string _nameGift;
    Sprite SpriteGiftKhac;
    
    public void SetDaily(int id, DailyType type, int coin, int idgift, string nameGift = "", Sprite spriteGift = null)
    {
        this.ID = id;
        _type = type;
        CoinGet = coin;
        IdGift = idgift;
        if (Func._instance.DailyCount == this.ID) _TweenAlPhaIfDaily.enabled = true;
        if (type == DailyType.Coin)
        {
            _ImgCoin.gameObject.SetActive(true);
            _ImgGiftKhac.gameObject.SetActive(false);
            // Only today's coin tile shows its amount; other coin tiles read "Day" followed by
            // their ID.
            if (id == Func._instance.DailyCount) _TxtNameGift.text = CoinGet.ToString() + " " + GameLanguage.gameTexts.getText("Coin");
            else _TxtNameGift.text = GameLanguage.gameTexts.getText("Day") + " " + id;
        }
        else
        {
            _ImgCoin.gameObject.SetActive(false);
            _ImgGiftKhac.gameObject.SetActive(true);
            // Here only the "Random ?" gift gets a localized label; other gift names are shown
            // later by UnlockAnotherGift.
            if (nameGift == "Random ?") _TxtNameGift.text = GameLanguage.gameTexts.getText("Random") + " ?";
            _nameGift = nameGift;
            SpriteGiftKhac = spriteGift;
            // While DailyCount is not 7, the gift sprite is set, its parent is scaled 1.5 times,
            // the parent's first child is shown and a scale tween runs. At DailyCount 7 none of
            // this is done.
            if (Func._instance.DailyCount != 7)
            {
                _ImgGiftKhac.sprite2D = spriteGift;
                _ImgGiftKhac.MakePixelPerfect();
                _ImgGiftKhac.transform.parent.transform.localScale = Vector3.one * 1.5f;
                if (_ImgGiftKhac.transform.parent.transform.GetChild(0).gameObject != null)
                {
                    _ImgGiftKhac.transform.parent.transform.GetChild(0).gameObject.SetActive(true);
                    _ImgGiftKhac.GetComponent<TweenScale>().enabled = true;
                }
            }
        }
    }
    
    /// <summary>
    /// Spins the gift for 0.3 s, then hides the parent's first child, stops both tweens, resets
    /// rotation and sets scale to 0.65. Finally it shows the stored name and sprite.
    /// </summary>
    IEnumerator UnlockAnotherGift()
    {
        if (_ImgGiftKhac.transform.parent.transform.GetChild(0).gameObject != null)
        {
            _ImgGiftKhac.GetComponent<TweenRotation>().enabled = true;
        }
        yield return new WaitForSeconds(0.3f);
        if (_ImgGiftKhac.transform.parent.transform.GetChild(0).gameObject != null)
        {
            _ImgGiftKhac.transform.parent.transform.GetChild(0).gameObject.SetActive(false);
            TweenScale tween = _ImgGiftKhac.GetComponent<TweenScale>();
            if (tween != null) tween.enabled = false;
            _ImgGiftKhac.transform.localScale = Vector3.one * 0.65f;
            TweenRotation tweenRot = _ImgGiftKhac.GetComponent<TweenRotation>();
            if(tweenRot != null) tweenRot.enabled = false;
            _ImgGiftKhac.transform.localEulerAngles = Vector3.zero;
        }
        _ImgGiftKhac.gameObject.SetActive(true);
        _ImgGiftKhac.transform.localScale = Vector3.one * 0.65f;
        _TxtNameGift.text = _nameGift;
        _ImgGiftKhac.sprite2D = SpriteGiftKhac;
        _ImgGiftKhac.MakePixelPerfect();
    }
    public void GetDaily()
    {
        // Taps on tiles other than today's are ignored.
        if(Func._instance.DailyCount != this.ID) { return; }
        LevelCTL._instance.Recieve();
    }

  
    
    public void GetGiftDaily(bool x2 = false)
    {
        switch (_type)
        {
            case DailyType.Coin:
                int get = CoinGet;
                // With CoinGet 50 and x2 set, 100 coins are granted, passed to SetCoin as -100.
                if (x2) get *= 2;
                MainMenuCTL._instance.SetCoin(-get, 0.3f);
                break;
            case DailyType.Map:
                LevelCTL._instance.UnLockMapWithID(IdGift);
                break;
            case DailyType.Prop:
                LevelCTL._instance.UnLockPropWithID(IdGift);
                break;
            case DailyType.Vehicle:
                LevelCTL._instance.UnLockVehicleWithID(IdGift);
                break;
            case DailyType.StickMan:
                LevelCTL._instance.UnLockStickShopWithID(IdGift);
                break;
            default:
                break;
        }
        // The panel is hidden after 2 s for coins and 3 s for other gifts, which leaves time for
        // the 0.3 s reveal.
        float powerDelay = 1.0f;
        if (_type == DailyType.Coin)
        {
            MainMenuCTL._instance.StartAnimCoin(transform.position, true, new Vector2(0.15f, 0.15f));
            LevelCTL._instance.PlayParticleEffectCoin();
            powerDelay = 2f;
        }
        else
        {
            StartCoroutine(UnlockAnotherGift());
            powerDelay = 3f;
        }
        LevelCTL._instance.DelayUnactiveDaily(powerDelay);
    }
}
