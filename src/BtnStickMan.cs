/*
 * Shop button for one stick man. SetStick shows its name, sprite and coin price, dims it while
 * locked and seeds a watch-video counter stored in Func. If this stick is the current one,
 * SetStick also fills the buy panel through LevelCTL.SetBuy. SetClick makes an unlocked stick
 * current and has GamePlayCTL instantiate it. The three Buy methods unlock through UnLockClick,
 * which adds ID to Func.StickUnLock and then calls SetClick.
 */
using System.Collections.Generic;
using UnityEngine;
using LormeTix.Bridge;
using UnityEngine.Events;

public class BtnStickMan : MonoBehaviour {

    public int ID;
    [SerializeField] private UILabel _NameStick;
    [SerializeField] private UI2DSprite _SpriteStick;
    Sprite _sprite;
    [SerializeField] private GameObject _Lock;
    [SerializeField] private UILabel _TxtCost;
    int _CostCoin, _CostDolla, _CostWatchVideo;
    string idProduct;

    public void SetStick(int id, string nameStick,Sprite sprite,int costcoin, int costdolla, int costWatchVideo)
    {
    	this.ID = id;
    	// The name doubles as the store product id used by BuyDolla.
    	_NameStick.text = idProduct = nameStick;
        _SpriteStick.sprite2D = _sprite = sprite;
        _SpriteStick.MakePixelPerfect();
        // Coin and dollar costs are stored here whether or not the stick is already unlocked.
        _CostCoin = costcoin;
        _CostDolla = costdolla;
    	_TxtCost.text = costcoin.ToString();
    	if (Func._instance.StickUnLock.Contains(this.ID)) 
    	{
    		HideUnLock();
    	}
    	else
        {
            _SpriteStick.color = new Color32(0, 0, 0, 80);
            // The counter is seeded only when Func stores 0, so partial progress such as 1 of 3
            // ads left is kept across calls.
            if (costWatchVideo != 0 && Func._instance.GetWatchVideoStickShop(this.ID) == 0)
            {
                Func._instance.SetWatchVideoStickShop(this.ID, costWatchVideo);
            }
            _CostWatchVideo = Func._instance.GetWatchVideoStickShop(this.ID);
        }
        // During setup, only the currently selected stick fills the buy panel.
        if (Func._instance.StickManCurrent == this.ID)
        {
            LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, sprite, nameStick);
        }
    }

    public void HideUnLock()
    {
        _Lock.SetActive(false);
        _SpriteStick.color = Color.white;
    }

    public void SetClick()
    {
    	if (Func._instance.StickUnLock.Contains(this.ID))
    	{
    		// Only an unlocked stick becomes current; a locked one just shows its prices in the
    		// buy panel below.
    		Func._instance.StickManCurrent = this.ID;
			GamePlayCTL._instance.InstantiateStick();
			GamePlayCTL._instance.ShowStickShop();
    	}
        LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _sprite, _NameStick.text);
        MainMenuCTL._instance.ClickButton();
    }

    public void BuyDolla()
    {
        UnityStringEvent yourCallback = new UnityStringEvent();
		// The result string is ignored, and any call unlocks the stick.
		yourCallback.AddListener((string result) =>
		{
            UnLockClick();
            LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _sprite, _NameStick.text);
		});
        BridgeController.instance.PurchaseProduct(idProduct, yourCallback);
        MainMenuCTL._instance.ClickButton();
    }
    public void BuyWatchAds()
    {
        UnityEvent OnComplete = new UnityEvent();
        OnComplete.AddListener(() =>
        {
            // Each completed ad decrements the counter and saves it; at 0 or below the stick
            // unlocks, so with 1 left, one more ad unlocks it.
            _CostWatchVideo--;
            Func._instance.SetWatchVideoStickShop(this.ID, _CostWatchVideo);
            if (_CostWatchVideo <= 0) UnLockClick();
            LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _sprite, _NameStick.text);
        });
        BridgeController.instance.ShowRewardedAd(OnComplete, null);
        MainMenuCTL._instance.ClickButton();
    }
    public void BuyCoins()
    {
        // With too few coins, the coin shop opens instead of a charge being made.
        if (Func._instance.Coin >= _CostCoin)
        {
            MainMenuCTL._instance.SetCoin(_CostCoin, 0f);
            UnLockClick();
            LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _sprite, _NameStick.text);
            MainMenuCTL._instance.ClickButton();
        }
        else
        {
            MainMenuCTL._instance.ActiveShopCoin();
        }
        
    }
    private void UnLockClick()
    {
        List<int> getListStick = Func._instance.StickUnLock;
        _Lock.SetActive(false);
        getListStick.Add(this.ID);
        // After the unlock is recorded, SetClick selects the stick, spawns it and refreshes the
        // panel.
        Func._instance.StickUnLock = getListStick;
        _SpriteStick.color = Color.white;
        SetClick();
    }

}
