/*
 * Shop button for one prop. SetBtnProp fills the icon, name and coin price, dims a locked prop and
 * seeds a watch-video counter stored in Func. Clicking an unlocked prop spawns its prefab through
 * GamePlayCTL, and every click sends this button's costs, sprite and name to LevelCTL.SetBuy. The
 * three Buy methods charge coins, a store purchase or rewarded ads. Each success ends in
 * UnLockClick, which adds Id to Func.PropUnLock and then runs Click again.
 */
using System.Collections.Generic;
using UnityEngine;
using LormeTix.Bridge;
using UnityEngine.Events;

public class BtnProp : MonoBehaviour {

    public int Id;
    int _CostCoin, _CostDolla, _CostWatchVideo;
    [SerializeField] private UILabel _TxtName;
    [SerializeField] private UI2DSprite _ImgProp;
    Prop _PropPrefabs;
    [SerializeField] private GameObject _Lock;
    Sprite _Sprite;
    [SerializeField] private UILabel _TxtCost;
    string idProduct;
    public void Click()
    {
        if (Func._instance.PropUnLock.Contains(Id))
        {
            // A missing prefab is only logged, and Id 0 is exempt from the log; _CrePop is still
            // called with the null reference.
            if (_PropPrefabs == null && Id != 0) 
            {
                Debug.Log("null Props");
            } 
            GamePlayCTL._instance._CrePop(_PropPrefabs);
        }
        // The preview position is the icon's local position raised 4 units on y.
        LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _Sprite, new Vector2(_ImgProp.transform.localPosition.x, _ImgProp.transform.localPosition.y + 4.0f), _TxtName.text);
        MainMenuCTL._instance.ClickButton();
    }
    public void SetBtnProp(int id, Sprite sprite, Vector3 posi, string name, int costcoin, int costdolla, int costWatchVideo)
    {
        Id = id;
        _Sprite = sprite;
        _ImgProp.sprite2D = sprite;
        _ImgProp.MakePixelPerfect();
        _ImgProp.transform.localPosition = posi;
        // The display name also serves as the store product id in BuyDolla and as the Resources
        // path under Props/.
        _TxtName.text = idProduct = name;
        _TxtCost.text = costcoin.ToString();
        if (Func._instance.PropUnLock.Contains(Id)) 
        {
            HideLock();
        }
        else
        {
            _CostCoin = costcoin;
            _CostDolla = costdolla;
            // The ad counter is seeded only while Func stores 0, so progress survives a rebuild.
            // With costWatchVideo 3 and two ads already watched, Func holds 1 and _CostWatchVideo
            // becomes 1, not 3.
            if (costWatchVideo != 0 && Func._instance.GetWatchVideoPropShop(Id) == 0)
            {
                Func._instance.SetWatchVideoPropShop(Id, costWatchVideo);
            }
            _CostWatchVideo = Func._instance.GetWatchVideoPropShop(Id);
            // A locked prop shows as a black silhouette at alpha 80 of 255.
            _ImgProp.color = new Color32(0, 0, 0, 80);
            
        }

        GameObject g = Resources.Load("Props/" + name) as GameObject;
        if (g != null) _PropPrefabs = g.GetComponent<Prop>();
        
    }
    public void HideLock()
    {
        _Lock.SetActive(false);
        _ImgProp.color = Color.white;
    }

    public void BuyDolla()
    {
        UnityStringEvent yourCallback = new UnityStringEvent();
		// Any call of this callback unlocks the prop; the result string is not inspected.
		yourCallback.AddListener((string result) =>
		{
            UnLockClick();
            LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _Sprite, _ImgProp.transform.localPosition, _TxtName.text);
		});
        BridgeController.instance.PurchaseProduct(idProduct, yourCallback);
        MainMenuCTL._instance.ClickButton();
    }
    public void BuyWatchAds()
    {
        UnityEvent OnComplete = new UnityEvent();
        OnComplete.AddListener(() =>
        {
            // Each completed ad lowers the counter and saves it, and the prop unlocks at 0 or
            // below. With 2 ads left, the count goes to 1 and then to 0, which unlocks it.
            _CostWatchVideo--;
            Func._instance.SetWatchVideoPropShop(Id, _CostWatchVideo);
            if (_CostWatchVideo <= 0) UnLockClick();
            LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _Sprite, _ImgProp.transform.localPosition, _TxtName.text);
        });
        BridgeController.instance.ShowRewardedAd(OnComplete, null);
        MainMenuCTL._instance.ClickButton();
    }
    public void BuyCoins()
    {
        if (Func._instance.Coin >= _CostCoin)
        {
            // SetCoin is given the positive cost here, while DailyBonus passes a negative amount
            // to grant coins.
            MainMenuCTL._instance.SetCoin(_CostCoin, 0f);
            UnLockClick();
            LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _Sprite, _ImgProp.transform.localPosition, _TxtName.text);
            MainMenuCTL._instance.ClickButton();
        }
        else
        {
            // With too few coins, the coin shop opens and nothing is charged.
            MainMenuCTL._instance.ActiveShopCoin();
        }
        
    }
    private void UnLockClick()
    {
        List<int> getListProp = Func._instance.PropUnLock;
        _Lock.SetActive(false);
        getListProp.Add(Id);
        // Writing the list back after Add hands the updated unlock list to Func. Click then takes
        // its unlocked branch, spawns the prop and refreshes the buy panel.
        Func._instance.PropUnLock = getListProp;
        _ImgProp.color = Color.white;
        Click();
    }
}
