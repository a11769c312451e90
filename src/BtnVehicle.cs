/*
 * Shop button for one vehicle. SetBtnVehicle shows its icon, name and coin price, dims a locked
 * vehicle and seeds a watch-video counter stored in Func. SetPoseString has GamePlayCTL pose an
 * unlocked vehicle and always fills LevelCTL's buy panel. The coin, store and ad purchases each
 * end in UnLockClick, which adds ID to Func.VehicleUnLock and then calls SetPoseString.
 */
using System.Collections.Generic;
using UnityEngine;
using LormeTix.Bridge;
using UnityEngine.Events;
public class BtnVehicle : MonoBehaviour {
	public int ID;
	[SerializeField] private UILabel _TxtNameVehicle;
	[SerializeField] private UI2DSprite _ImgVehicle;
	[SerializeField] private GameObject _Lock;
	Sprite _Sprite;
	int _CostCoin, _CostDolla, _CostWatchVideo;
	string nameVehicle;
	[SerializeField] private UILabel _TxtCost;


	public void SetPoseString()
	{
		if (Func._instance.VehicleUnLock.Contains(this.ID)) 
		{
			GamePlayCTL._instance.SetPoseWhenSelectNewVehicle(this.ID, nameVehicle, false, true);
		}
        // The buy panel position is the icon's local position raised 4 units on y.
        LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _Sprite, new Vector2(_ImgVehicle.transform.localPosition.x, _ImgVehicle.transform.localPosition.y + 4.0f), nameVehicle);
        MainMenuCTL._instance.ClickButton();
	}
	public void SetBtnVehicle(int id, Sprite sprite, Vector3 posi, string name, int costcoin, int costdolla, int costWatchVideo)
	{
		this.ID = id;
		_Sprite = sprite;
		_ImgVehicle.sprite2D =  sprite;
		_ImgVehicle.MakePixelPerfect();
		_ImgVehicle.transform.localPosition = posi;
		// nameVehicle is reused as the store product id and in the pose call.
		_TxtNameVehicle.text = nameVehicle = name;
		_TxtCost.text = costcoin.ToString();
		if (Func._instance.VehicleUnLock.Contains(this.ID)) 
		{
			HideLock();
		}
		else 
        {
            _ImgVehicle.color = new Color32(0, 0, 0, 80);
            // Costs are stored only for a locked vehicle; an unlocked one keeps whatever values
            // the fields already hold.
            _CostCoin = costcoin; 
            _CostDolla = costdolla;
            // Seeding happens only when Func stores 0. A cost of 3 with one ad already watched
            // reads back as 2.
            if (costWatchVideo != 0 && Func._instance.GetWatchVideoVehicleShop(this.ID) == 0)
            {
                Func._instance.SetWatchVideoVehicleShop(this.ID, costWatchVideo);
            }
            _CostWatchVideo = Func._instance.GetWatchVideoVehicleShop(this.ID);
        }
		
	}

	public void HideLock()
	{
		_Lock.SetActive(false);
		_ImgVehicle.color = Color.white;
	}

 
    public void BuyDolla()
    {
        UnityStringEvent yourCallback = new UnityStringEvent();
		yourCallback.AddListener((string result) =>
		{
            UnLockClick();
            LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _Sprite, _ImgVehicle.transform.localPosition, nameVehicle);
		});
        // The vehicle name is the product id sent to the store.
        BridgeController.instance.PurchaseProduct(nameVehicle, yourCallback);
        MainMenuCTL._instance.ClickButton();
    }
    public void BuyWatchAds()
    {
        UnityEvent OnComplete = new UnityEvent();
        OnComplete.AddListener(() =>
        {
            // Each completed ad decrements and saves the counter, and the vehicle unlocks at 0 or
            // below.
            _CostWatchVideo--;
            Func._instance.SetWatchVideoVehicleShop(this.ID, _CostWatchVideo);
            if (_CostWatchVideo <= 0) UnLockClick();
            LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _Sprite, _ImgVehicle.transform.localPosition, nameVehicle);
        });
        BridgeController.instance.ShowRewardedAd(OnComplete, null);
        MainMenuCTL._instance.ClickButton();
    }
    public void BuyCoins()
    {
        // With too few coins, the coin shop opens instead.
        if (Func._instance.Coin >= _CostCoin)
        {
            MainMenuCTL._instance.SetCoin(_CostCoin, 0f);
            UnLockClick();
            LevelCTL._instance.SetBuy(this, _CostCoin, _CostDolla, _CostWatchVideo, _Sprite, _ImgVehicle.transform.localPosition, nameVehicle);
            MainMenuCTL._instance.ClickButton();
        }
        else
        {
            MainMenuCTL._instance.ActiveShopCoin();
        }
        
    }
    private void UnLockClick()
    {
        List<int> getListVehicle = Func._instance.VehicleUnLock;
        _Lock.SetActive(false);
        getListVehicle.Add(this.ID);
        // The updated list is written back to Func, then SetPoseString poses the vehicle and
        // refreshes the panel.
        Func._instance.VehicleUnLock = getListVehicle;
        _ImgVehicle.color = Color.white;
        SetPoseString();
    }

}
