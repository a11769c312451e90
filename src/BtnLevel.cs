/*
 * Drives one level button in the level-select menu. SetLevel loads the level prefab from Resources
 * by name, fills in the name and price labels, and shows the level as unlocked or dimmed based on
 * Func._instance.MapUnLock. ClickShowMap opens or closes the start panel and briefly centres the
 * scroll view on this button. A level can be unlocked by paying coins or by a purchase through
 * BridgeController, and both paths add ID to MapUnLock. PlayTest starts the map in test mode after
 * a rewarded ad succeeds.
 */
using LormeTix.Bridge;
using UnityEngine;
using UnityEngine.Events;

public class BtnLevel : MonoBehaviour
{
    [SerializeField] private UILabel _TxtNameLevel;
    [SerializeField] private UILabel _TxtNameLevel2;
    [SerializeField] private UILabel _TxtCost;
    [SerializeField] private UILabel _TxtCostDollar;

    public int ID;
    [SerializeField] private GameObject _ThisMap;
    [SerializeField] private GameObject Lock;

    [SerializeField] private TweenScale _BtnStartMap;
    [SerializeField] private TweenScale _tweenScale;

    [SerializeField] private UI2DSprite _ImgMap;
    [SerializeField] private UIGrid _GridBtnBuy;

    private int _Cost;

    [SerializeField] UISprite _SpriteDot;
    /// <summary>
    /// The level name also serves as the product id that BuyDollar sends.
    /// </summary>
    private string idproduct;

    public void SetLevel(int id, string nameLevel, int cost, float dollar, Sprite sprite, Vector3 posi)
    {
        this.ID = id;
        // The prefab is loaded from the path "Level/" plus the level name.
        _ThisMap = Resources.Load("Level/" + nameLevel) as GameObject;
        if (_ThisMap == null || sprite == null)
        {
            Debug.Log(nameLevel);
        }
        // Writes this button's id into the loaded prefab's Map, which Click and PlayTest later
        // pass to _CreMap.
        _ThisMap.GetComponent<Map>().ID = id;
        _TxtNameLevel.text = _TxtNameLevel2.text = idproduct = nameLevel;
        _TxtCost.text = "" + cost;
        // The amount is divided by 100 for display, so 199 shows as "$1.99".
        _TxtCostDollar.text = "$" + (dollar / 100f);
        // A dollar price of 0 hides the whole dollar-price group.
        if (dollar == 0)
        {
            _TxtCostDollar.transform.parent.gameObject.SetActive(false);
        }
        _Cost = cost;
        if (sprite != null)
        {
            _ImgMap.sprite2D = sprite;
            _ImgMap.MakePixelPerfect();
        }
        if (Func._instance.MapUnLock.Contains(id))
        {
            Unlock();
        }
        else
        {
            // Locked maps are tinted black with alpha 80 of 255.
            _ImgMap.color = new Color32(0, 0, 0, 80);
        }
        _ImgMap.transform.localPosition = posi;
        _GridBtnBuy.enabled = true;
    }

    public void Click()
    {
        MainMenuCTL._instance.ShowGamePlay();
        GamePlayCTL._instance._CreMap(_ThisMap.GetComponent<Map>(), false);
        MainMenuCTL._instance.ClickButton();
    }

    public void ClickShowMap()
    {
        // A scale of zero means the start panel is hidden, so the click opens it; otherwise the
        // click closes it and clears the current level button.
        if (_BtnStartMap.transform.localScale == Vector3.zero)
        {
            _BtnStartMap.PlayForward();
            _BtnStartMap.ResetToBeginning();

            _TxtNameLevel2.gameObject.SetActive(false);
            LevelCTL._instance.ClickShowLevel(this);
        }
        else
        {
            _BtnStartMap.PlayReverse();
            _BtnStartMap.ResetToBeginning();

            _TxtNameLevel2.gameObject.SetActive(true);
            LevelCTL._instance._BtnCurrentLevel = null;
        }

        MainMenuCTL._instance.ClickButton();
        UICenterOnChild child = NGUITools.FindInParents<UICenterOnChild>(gameObject);
        child.enabled = true;
        child.CenterOn(gameObject.transform);
        // Centring stays on for 0.1 s, then Asdasdaasd turns UICenterOnChild off again.
        Invoke("Asdasdaasd", 0.1f);
    }

    void Asdasdaasd()
    {
        UICenterOnChild child = NGUITools.FindInParents<UICenterOnChild>(gameObject);
        if (child != null)
        {
            child.enabled = false;
        }
    }

    public void BuyUnLock()
    {
        if (Func._instance.Coin >= _Cost)
        {
            // Reached only when the coin balance covers _Cost; the cost is passed to SetCoin.
            MainMenuCTL._instance.SetCoin(_Cost);
            Unlock();
            var unLockMap = Func._instance.MapUnLock;
            unLockMap.Add(ID);
            Func._instance.MapUnLock = unLockMap;
            MainMenuCTL._instance.ClickButton();
        }
        else
        {
            MainMenuCTL._instance.ActiveShopCoin();
        }
    }

    public void BuyDollar()
    {
        UnityStringEvent callback = new UnityStringEvent();
        // The result string is ignored; the level unlocks whenever the purchase callback is
        // invoked.
        callback.AddListener((result) =>
        {
            Unlock();
            var unLockMap = Func._instance.MapUnLock;
            unLockMap.Add(ID);
            Func._instance.MapUnLock = unLockMap;
        });
        BridgeController.instance.PurchaseProduct(idproduct, callback);
        MainMenuCTL._instance.ClickButton();
    }


    public void PlayTest()
    {
        UnityEvent successCallback = new UnityEvent();
        // Runs only when the ad's success event fires, and it opens the map with true, where Click
        // passes false.
        successCallback.AddListener(() =>
        {
            MainMenuCTL._instance.ShowGamePlay();
            GamePlayCTL._instance._CreMap(_ThisMap.GetComponent<Map>(), true);
        });
        BridgeController.instance.ShowRewardedAd(successCallback);
        MainMenuCTL._instance.ClickButton();
    }

    public void Unlock()
    {
        Lock.SetActive(false);
        _ImgMap.color = Color.white;
        _SpriteDot.spriteName = "zc";
    }

    public void AnimShowMap(float delay = 0.1f)
    {
        // The button pops in from zero scale to full size over 0.1 s, starting after the given
        // delay.
        _tweenScale.transform.localScale = Vector3.zero;
        _tweenScale.from = Vector3.zero;
        _tweenScale.to = Vector3.one;
        _tweenScale.duration = 0.1f;
        _tweenScale.delay = delay;
        _tweenScale.ResetToBeginning();
        _tweenScale.PlayForward();
    }
}
