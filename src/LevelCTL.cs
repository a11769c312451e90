/*
 * Builds the main menu's level grid, three shops (vehicle, prop, stick figure), the daily bonus
 * panel and a suggested-map popup. Start creates each button from JSON nodes read through
 * Func._instance and matches each entry's name to a sprite from the serialized lists. Clicked shop
 * buttons call back into the matching SetBuy overload, which points the shared buy buttons at that
 * button and fills in its prices. The UnLock...WithID methods append an ID to an unlock list on
 * Func._instance, assign the list back and hide that button's lock. Rewarded-ad callbacks deliver
 * doubled daily rewards and start the suggested map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LormeTix.Bridge;
using UnityEngine.Events;

public class LevelCTL : MonoBehaviour {
	/// <summary>
	/// Assigned in Start, so it stays null until this component's Start has run.
	/// </summary>
	public static LevelCTL _instance;
	[Header ("Level Stage")]
	[SerializeField] BtnLevel _btnLevelPrefabs;
	[SerializeField] UIGrid _GirdParent;
	[SerializeField] UIGrid _ParentPosi;
	/// <summary>
	/// Cleared and refilled by CreateMap in creation order; AnimShowBtnLevelMap uses each button's
	/// index in this list as its stagger.
	/// </summary>
	[SerializeField] List<BtnLevel> _AllLevels;
	[SerializeField] List<Sprite> _ImgMap;
	public BtnLevel _BtnCurrentLevel;

	// Level Shop
	[Space (30)]
	[Header ("Create Vehicle")]
	[SerializeField] UIGrid _GridParentVehicle;
	[SerializeField] BtnVehicle _BtnVehiclePrefabs;
	[SerializeField] List<Sprite> _SpriteVehicle;
	[SerializeField] UILabel _TxtNameVehicleInShop;
	List<BtnVehicle> _AllBtnVehicle = new List<BtnVehicle> ();
	//Buy 
	[SerializeField] UIButtonMessage _BtnBuyCoinVehicleShop, _BtnBuyDollarVehicleShop, _BtnBuyAdsVehicleShop;
	[SerializeField] UILabel _TxtCoinBuyVehicle, _TxtDollarBuyVehicle, _TxtWatchVideoBuyVehicle;
	[SerializeField] UI2DSprite _SpriteShowInShopVehicle;
	//End

	//Prop Shop	
	[Space (30)]
	[Header ("Prop")]
	[SerializeField] BtnProp _BtnPropPrefabs;
	/// <summary>
	/// The inspector sets this list's Count, which decides how many prop buttons CreateProp makes;
	/// each slot is overwritten with a new instance.
	/// </summary>
	[SerializeField] List<BtnProp> _AllBtnProps;
	[SerializeField] UIGrid _ParentProps;
	[SerializeField] List<Sprite> _ListSpritePropShop;
	[SerializeField] UILabel _TxtNameProp;
	[SerializeField] UIButtonMessage _BtnBuyCoinPropShop, _BtnBuyDollarPropShop, _BtnBuyAdsPropShop;
	[SerializeField] UILabel _TxtCoinBuyProp, _TxtDollarBuyProp, _TxtWatchVideoBuyProp;
	[SerializeField] UI2DSprite _SpriteShowInShopProp;

	// StickMan Shop
	[Space (30)]
	[Header ("Shop Stick")]
	[SerializeField] BtnStickMan _BtnStickManPrefabs;
	[SerializeField] UIGrid _GirdParentStickShop;
	List<BtnStickMan> _AllBtnStick = new List<BtnStickMan> ();
	[SerializeField] List<Sprite> _ListSpriteStickShop;
	//Buy 
	[SerializeField] UI2DSprite _SpriteShowInShop;
	[SerializeField] UILabel _TxtNameStickInShop;
	[SerializeField] UIButtonMessage _BtnBuyCoin, _BtnBuyDollar, _BtnBuyAds;
	[SerializeField] UILabel _TxtCoinBuy, _TxtDollarBuy, _TxtWatchVideoBuy;
	[SerializeField] UIGrid _GridParentBtnBuy;
	//End

	[Space (30)]
	[Header ("Daily Bonus")]
	[SerializeField] List<DailyBonus> _AllDailyBonus;
	/// <summary>
	/// Coin amount for each day slot. Index i pairs with _AllDailyBonus[i], so this list must be at
	/// least as long as _AllDailyBonus.
	/// </summary>
	List<int> CoinDaiLy = new List<int> () { 500, 1000, 2500, 3500, 5000, 10000, 25000 };
	[SerializeField] GameObject _PnlDaiLyBonus;
	[SerializeField] Sprite _SpriteGift;
	[SerializeField] UI2DSprite _SpriteShadowGift;
	[SerializeField] GameObject BtnRecieve, BtnX2Recieve;
	[SerializeField] UIGrid _ParentBtnRecieve;
	/// <summary>
	/// The DailyBonus whose ID equals today's DailyCount. CreateDaily sets it, and Recieve and
	/// x2Recieve use it.
	/// </summary>
	DailyBonus btnDailyCurrent;
	[SerializeField] List<GameObject> _ListAnimDaily;
	[SerializeField] ParticleSystem _EffectCoinDaily;
	// End
	//Suggest Map
	[Space (30)]
	[Header ("Suggest Map")]
	[SerializeField] GameObject _PnlSuggestMap;
	[SerializeField] UI2DSprite _ImgMapSuggest;
	[SerializeField] UILabel _TxtNameMapSuggest;
	/// <summary>
	/// Level prefab loaded in SetSuggestMap and handed to GamePlayCTL when the ad reward fires.
	/// </summary>
	GameObject ThisMapSuggest;

	void Start () {
		// The static reference is set before any button is built, so code run during creation can
		// already reach this controller.
		_instance = this;
		CreateMap ();
		CreateProp ();
		InstantiateStickShop ();
		CreateVehicle ();
		CreateDaily ();
	}
	//End

	#region MAP
	public void ClickShowLevel (BtnLevel btnLevel) {
		// Calls ClickShowMap on the button selected before, then records the new one. On the first
		// call nothing is selected yet, so only the assignment happens.
		if (_BtnCurrentLevel != null) {
			_BtnCurrentLevel.ClickShowMap ();
		}
		_BtnCurrentLevel = btnLevel;
	}

	public void AnimShowBtnLevelMap () {
		foreach (BtnLevel a in _AllLevels) {
			// Each button's delay grows by 0.05 s per index; for example, the button at index 3
			// starts 0.15 s after the first.
			a.AnimShowMap ((_AllLevels.IndexOf (a) * 0.05f));
		}
	}

	void CreateMap () {
		_AllLevels.Clear ();
		// Map IDs are 1-based (loop index i gives ID i + 1). Each button's position is copied from
		// child i of _ParentPosi, so that grid needs at least _AllMapCount children.
		for (int i = 0; i < Func._instance._AllMapCount; i++) {
			BtnLevel a = Instantiate (_btnLevelPrefabs, _GirdParent.transform);
			int id = i + 1;
			SimpleJSON.JSONNode b = Func._instance.NodeMap (id);
			if (b == null) {
				Debug.Log (id);
			}
			string levelName = b["LevelName"].Value;
			int CoinUnlock = b["Coin"].AsInt;
			float DollarUnlock = b["Dollar"].AsFloat;
			Vector3 posi = ConvertStringToVecTor3 (b["Posi"].Value);
			Sprite imgMap = null;
			// A sprite is chosen only by an exact match between its name and LevelName; with no
			// match, imgMap stays null.
			foreach (Sprite spri in _ImgMap) {
				if (spri.name == levelName) {
					imgMap = spri;
					break;
				}
			}
			a.SetLevel (id, levelName, CoinUnlock, DollarUnlock, imgMap, posi);
			_AllLevels.Add (a);
			a.transform.position = _ParentPosi.transform.GetChild (i).transform.position;
		}
	}

	public void UnLockMapWithID (int ID) {
		// The list is read, appended and assigned back so the Func property setter receives it. No
		// duplicate check is made, and only the first button with a matching ID is unlocked.
		List<int> alter = Func._instance.MapUnLock;
		alter.Add (ID);
		Func._instance.MapUnLock = alter;
		foreach (BtnLevel a in _AllLevels) {
			if (a.ID == ID) {
				a.Unlock ();
				break;
			}
		}
	}
	#endregion MAP

	#region VEHICLE
	/// <summary>
	/// Finds the first vehicle, in creation order, that is missing from VehicleUnLock and calls
	/// SetPoseString on it. When every vehicle is unlocked, nothing happens.
	/// </summary>
	public void CheckShowNextBuyVehicle () {
		foreach (BtnVehicle a in _AllBtnVehicle) {
			if (!Func._instance.VehicleUnLock.Contains (a.ID)) {
				a.SetPoseString ();
				break;
			}
		}
	}

	void CreateVehicle () {
		_AllBtnVehicle.Clear ();
		for (int i = 0; i < Func._instance._AllVehicleCount; i++) {
			BtnVehicle a = Instantiate (_BtnVehiclePrefabs, _GridParentVehicle.transform);
			// Vehicle IDs are 0-based, unlike map and stick-figure IDs, which start at 1.
			int id = i;
			SimpleJSON.JSONNode node = Func._instance.NodeVehicleShop (id);
			if (node == null) {
				Debug.Log (id);
			}
			Sprite imgPosi = null;
			string nameVehicle = node["NameVehicle"].Value;
			foreach (Sprite spri in _SpriteVehicle) {
				if (spri.name == nameVehicle) {
					imgPosi = spri;
					break;
				}
			}
			Vector3 posi = ConvertStringToVecTor3 (node["PosiInShop"].Value);
			int CoinBuy = node["Coin"].AsInt;
			// Read as a whole number of cents; SetBuy divides it by 100 for display.
			int DollarBuy = node["Dola"].AsInt;
			int WatchVideoBuy = node["Ads"].AsInt;
			a.SetBtnVehicle (id, imgPosi, posi, nameVehicle, CoinBuy, DollarBuy, WatchVideoBuy);
			_AllBtnVehicle.Add (a);
		}
		// Enabling the grid lets it lay out the new children. The scroll view is reset 0.1 s later
		// so that the reset happens after that layout.
		_GridParentVehicle.enabled = true;
		Invoke (nameof (ResetPosiScroll), 0.1f);
	}

	/// <summary>
	/// Resets both the vehicle and the prop scroll views. CreateVehicle and CreateProp each
	/// schedule this, so it runs twice after Start.
	/// </summary>
	void ResetPosiScroll () {
		_GridParentVehicle.transform.parent.GetComponent<UIScrollView> ().ResetPosition ();
		_ParentProps.transform.parent.GetComponent<UIScrollView> ().ResetPosition ();
	}

	/// <summary>
	/// Expects text in the form "x:y" and sets z to 0; for example, "12.5:-3" gives (12.5, -3, 0).
	/// Text without a colon throws IndexOutOfRangeException, and a non-number throws
	/// FormatException.
	/// </summary>
	Vector3 ConvertStringToVecTor3 (string stri) {
		return (new Vector3 (float.Parse (stri.Split (':') [0]), float.Parse (stri.Split (':') [1])));
	}

	/// <summary>
	/// For an owned vehicle, all three buy buttons are hidden and the preview is shown in full
	/// colour. Otherwise the buttons send their messages to the clicked button. The coin button is
	/// always shown, while the dollar and ad buttons appear only for a nonzero price, and the
	/// preview is tinted black at alpha 80.
	/// </summary>
	public void SetBuy (BtnVehicle btnVehicle, int CoinBuy, int DollarBuy, int WatchVideoBuy, Sprite sprite, Vector3 posi, string nameVehicle) {
		if (Func._instance.VehicleUnLock.Contains (btnVehicle.ID)) {
			_BtnBuyCoinVehicleShop.gameObject.SetActive (false);
			_BtnBuyDollarVehicleShop.gameObject.SetActive (false);
			_BtnBuyAdsVehicleShop.gameObject.SetActive (false);
			_SpriteShowInShopVehicle.color = Color.white;
		} else {
			_BtnBuyCoinVehicleShop.target = _BtnBuyDollarVehicleShop.target = _BtnBuyAdsVehicleShop.target = btnVehicle.gameObject;
			_BtnBuyCoinVehicleShop.gameObject.SetActive (true);
			_BtnBuyDollarVehicleShop.gameObject.SetActive (DollarBuy != 0);
			_BtnBuyAdsVehicleShop.gameObject.SetActive (WatchVideoBuy != 0);
			_TxtCoinBuyVehicle.text = CoinBuy + "";
			// Cents are converted to dollars; for example, DollarBuy 199 displays "$1.99".
			_TxtDollarBuyVehicle.text = "$" + (DollarBuy / 100f);
			_TxtWatchVideoBuyVehicle.text = WatchVideoBuy + " times";
			_SpriteShowInShopVehicle.color = new Color32 (0, 0, 0, 80);
		}
		_SpriteShowInShopVehicle.sprite2D = sprite;
		_SpriteShowInShopVehicle.MakePixelPerfect ();
		_SpriteShowInShopVehicle.transform.localPosition = posi;
		_TxtNameVehicleInShop.text = nameVehicle;
	}

	public void UnLockVehicleWithID (int ID) {
		List<int> alter = Func._instance.VehicleUnLock;
		alter.Add (ID);
		Func._instance.VehicleUnLock = alter;
		foreach (BtnVehicle a in _AllBtnVehicle) {
			if (a.ID == ID) {
				a.HideLock ();
				break;
			}
		}
	}
	#endregion VEHICLE

	#region PROP
	void CreateProp () {
		for (int i = 0; i < _AllBtnProps.Count; i++) {
			// Prop IDs are the 0-based slot index and are passed to NodeProp as is.
			_AllBtnProps[i] = Instantiate (_BtnPropPrefabs, _ParentProps.transform);
			int a = i;
			SimpleJSON.JSONNode node = Func._instance.NodeProp (a);
			// Uses SimpleJSON's implicit conversion from a node to int rather than AsInt.
			int Coin = node["Coin"];
			string nameProp = node["Name"].Value;
			Sprite PosiPropShop = null;
			Vector3 posi = ConvertStringToVecTor3 (node["PosiInShop"].Value);
			foreach (Sprite spri in _ListSpritePropShop) {
				if (nameProp == spri.name) {
					PosiPropShop = spri;
					break;
				}
			}
			int Dollar = node["Dola"].AsInt;
			int WatchVideo = node["Ads"].AsInt;
			_AllBtnProps[i].SetBtnProp (a, PosiPropShop, posi, nameProp, Coin, Dollar, WatchVideo);
		}
		_ParentProps.enabled = true;
		Invoke (nameof (ResetPosiScroll), 0.1f);
	}

	/// <summary>
	/// Calls Click on the first prop, in list order, whose Id is missing from PropUnLock. When
	/// every prop is unlocked, nothing happens.
	/// </summary>
	public void CheckShowNextBuyProp () {
		foreach (BtnProp a in _AllBtnProps) {
			if (!Func._instance.PropUnLock.Contains (a.Id)) {
				a.Click ();
				break;
			}
		}
	}

	/// <summary>
	/// Works the same way as the vehicle overload, but uses the prop shop's buttons, labels and
	/// preview sprite.
	/// </summary>
	public void SetBuy (BtnProp btnProp, int CoinBuy, int DollarBuy, int WatchVideoBuy, Sprite sprite, Vector3 posi, string nameProp) {
		if (Func._instance.PropUnLock.Contains (btnProp.Id)) {
			_BtnBuyCoinPropShop.gameObject.SetActive (false);
			_BtnBuyDollarPropShop.gameObject.SetActive (false);
			_BtnBuyAdsPropShop.gameObject.SetActive (false);
			_SpriteShowInShopProp.color = Color.white;
		} else {
			_BtnBuyCoinPropShop.target = _BtnBuyDollarPropShop.target = _BtnBuyAdsPropShop.target = btnProp.gameObject;
			_BtnBuyCoinPropShop.gameObject.SetActive (true);
			_BtnBuyDollarPropShop.gameObject.SetActive (DollarBuy != 0);
			_BtnBuyAdsPropShop.gameObject.SetActive (WatchVideoBuy != 0);
			_TxtCoinBuyProp.text = CoinBuy + "";
			_TxtDollarBuyProp.text = "$" + (DollarBuy / 100f);
			_TxtWatchVideoBuyProp.text = WatchVideoBuy + " times";
			_SpriteShowInShopProp.color = new Color32 (0, 0, 0, 80);
		}
		_SpriteShowInShopProp.sprite2D = sprite;
		_SpriteShowInShopProp.MakePixelPerfect ();
		_SpriteShowInShopProp.transform.localPosition = posi;
		_TxtNameProp.text = nameProp;
	}

	public void UnLockPropWithID (int ID) {
		List<int> alter = Func._instance.PropUnLock;
		alter.Add (ID);
		Func._instance.PropUnLock = alter;
		foreach (BtnProp a in _AllBtnProps) {
			// A slot can hold null (for example, before CreateProp has filled it), so null slots
			// are skipped.
			if (a != null && a.Id == ID) {
				a.HideLock ();
				break;
			}
		}
	}
	#endregion PROP

	#region STICK_SHOP
	void InstantiateStickShop () {
		// Stick-figure IDs are 1-based: loop index i gives ID i + 1.
		for (int i = 0; i < Func._instance._AllStickShopCount; i++) {
			BtnStickMan a = Instantiate (_BtnStickManPrefabs, _GirdParentStickShop.transform);
			int id = i + 1;
			SimpleJSON.JSONNode b = Func._instance.NodeStickShop (id);
			if (b == null) {
				Debug.Log (id);
			}
			string nameDoll = b["NameDoll"].Value;
			Sprite ImgStick = null;
			foreach (Sprite spri in _ListSpriteStickShop) {
				if (nameDoll == spri.name) {
					ImgStick = spri;
					break;
				}
			}
			int COIN = b["Coin"].AsInt;
			int DolaBuy = b["Dola"].AsInt;
			int WatchVideo = b["Ads"].AsInt;
			a.SetStick (id, nameDoll, ImgStick, COIN, DolaBuy, WatchVideo);
			_AllBtnStick.Add (a);
		}
		_GirdParentStickShop.enabled = true;
	}

	public void CheckShowNextBuyStick () {
		foreach (BtnStickMan a in _AllBtnStick) {
			// Calls SetClick on the first stick figure, in creation order, that is still locked.
			if (!Func._instance.StickUnLock.Contains (a.ID)) {
				a.SetClick ();
				break;
			}
		}
	}

	/// <summary>
	/// Unlike the other overloads, this one takes no position, so the preview keeps its place. It
	/// also re-enables the stick grid so the grid lays itself out again.
	/// </summary>
	public void SetBuy (BtnStickMan btnStickMan, int CoinBuy, int DollarBuy, int WatchVideoBuy, Sprite sprite, string nameStick) {
		if (Func._instance.StickUnLock.Contains (btnStickMan.ID)) {
			_BtnBuyCoin.gameObject.SetActive (false);
			_BtnBuyDollar.gameObject.SetActive (false);
			_BtnBuyAds.gameObject.SetActive (false);
			_SpriteShowInShop.color = Color.white;
		} else {
			_BtnBuyCoin.target = _BtnBuyDollar.target = _BtnBuyAds.target = btnStickMan.gameObject;
			_BtnBuyCoin.gameObject.SetActive (true);
			_BtnBuyDollar.gameObject.SetActive (DollarBuy != 0);
			_BtnBuyAds.gameObject.SetActive (WatchVideoBuy != 0);
			_TxtCoinBuy.text = CoinBuy + "";
			_TxtDollarBuy.text = "$" + (DollarBuy / 100f);
			_TxtWatchVideoBuy.text = WatchVideoBuy + " times";
			_SpriteShowInShop.color = new Color32 (0, 0, 0, 80);
		}
		_SpriteShowInShop.sprite2D = sprite;
		_TxtNameStickInShop.text = nameStick;
		_SpriteShowInShop.MakePixelPerfect ();
		_GirdParentStickShop.enabled = true;
	}

	public void UnLockStickShopWithID (int ID) {
		// Uses the same read–append–assign-back pattern as the other unlock methods, against
		// StickUnLock.
		List<int> alter = Func._instance.StickUnLock;
		alter.Add (ID);
		Func._instance.StickUnLock = alter;
		foreach (BtnStickMan a in _AllBtnStick) {
			if (a.ID == ID) {
				a.HideUnLock ();
				break;
			}
		}
	}
	#endregion STICK_SHOP

	#region DAILY
	public void Recieve () {
		// Passes false for a single reward; x2Recieve passes true from its ad callback.
		btnDailyCurrent.GetGiftDaily (false);
		MainMenuCTL._instance.ClickButton ();
		BtnRecieve.SetActive (false);
		BtnX2Recieve.SetActive (false);
	}

	public void PlayParticleEffectCoin () {
		_EffectCoinDaily.Play ();
	}

	/// <summary>
	/// Hides the panel after a delay, 1 s by default, and stops the coin particle effect.
	/// </summary>
	public void DelayUnactiveDaily (float time = 1) {
		Invoke (nameof (UnactivePnldaily), time);
	}

	private void UnactivePnldaily () {
		_PnlDaiLyBonus.SetActive (false);
		MainMenuCTL._instance.ShowPnlMainMenuIfHaveDaily (false);
		_EffectCoinDaily.Stop ();
	}

	public void BackDaily () {
		_PnlDaiLyBonus.SetActive (false);
		MainMenuCTL._instance.ShowPnlMainMenuIfHaveDaily (false);
		MainMenuCTL._instance.ClickButton ();
	}

	public void x2Recieve () {
		// The listener runs only if BridgeController invokes the reward event. ClickButton below
		// runs at once, whether or not the ad completes.
		UnityEvent reward = new UnityEvent ();
		reward.AddListener (() => {
			btnDailyCurrent.GetGiftDaily (true);
			BtnX2Recieve.gameObject.SetActive (false);
			BtnRecieve.SetActive (false);
			BtnX2Recieve.SetActive (false);
		});
		BridgeController.instance.ShowRewardedAd (reward, null);
		MainMenuCTL._instance.ClickButton ();
	}

	void PlayAnimDaily () {
		MainMenuCTL._instance.PlayTween (_ListAnimDaily);
	}

	public void CreateDaily () {
		// A bonus is shown only when today's day of month differs from the stored CurrentDay. The
		// counter then advances by one, and the panel animation is scheduled for 0.1 s later.
		DateTime time = DateTime.Now;
		bool showDailyBonus = false;

		if (time.Day != Func._instance.CurrentDay) {
			showDailyBonus = true;
			Func._instance.DailyCount++;
			Func._instance.CurrentDay = time.Day;
			_PnlDaiLyBonus.SetActive (true);
			Invoke (nameof (PlayAnimDaily), 0.1f);
			// Wraps after the seventh day: when DailyCount 7 advances to 8, it resets to 1 and the
			// DailyReward pref key is deleted.
			if (Func._instance.DailyCount >= 8) {
				Func._instance.DailyCount = 1;
				PlayerPrefs.DeleteKey ("DailyReward");
			}
			//Tao list thu nhat de Random
			if (Func._instance.DailyReward.Count == 1) {
				List<string> DailyReward = Func._instance.DailyReward;
				for (int i = 0; i < _AllDailyBonus.Count - 1; i++) {
					DailyReward.Add (DailyType.Coin.ToString ());
				}
				//List cua cac DailyType
				List<DailyType> ListTypeWithOutCoin = Enum.GetValues (typeof (DailyType)).Cast<DailyType> ().ToList ();
				ListTypeWithOutCoin.Remove (DailyType.Coin);
				DailyType _type;
				int ID;
				while (true) {
					_type = (ListTypeWithOutCoin.Count == 0) ? DailyType.Coin : ListTypeWithOutCoin[UnityEngine.Random.Range (0, ListTypeWithOutCoin.Count)];
					ID = 0;
					switch (_type) {
						//Random qua
						case DailyType.Map:
							if (Func._instance.MapUnLock.Count >= Func._instance._AllMapCount) {
								ListTypeWithOutCoin.Remove (_type);
								continue;
							}
							// Picks the lowest locked map ID. The Prop and Vehicle cases search
							// 0-based IDs, and the StickMan case searches 1-based ones, matching
							// how each shop numbers its items.
							for (int i = 0; i < Func._instance._AllMapCount; i++) {
								if (!Func._instance.MapUnLock.Contains (i + 1)) {
									ID = i + 1;
									break;
								}
							}
							break;
						case DailyType.Prop:
							if (Func._instance.PropUnLock.Count >= _AllBtnProps.Count) {
								ListTypeWithOutCoin.Remove (_type);
								continue;
							}
							for (int i = 0; i < _AllBtnProps.Count; i++) {
								if (!Func._instance.PropUnLock.Contains (i)) {
									ID = i;
									break;
								}
							}
							break;
						case DailyType.Vehicle:
							if (Func._instance.VehicleUnLock.Count >= Func._instance._AllVehicleCount) {
								ListTypeWithOutCoin.Remove (_type);
								continue;
							}
							for (int i = 0; i < Func._instance._AllVehicleCount; i++) {
								if (!Func._instance.VehicleUnLock.Contains (i)) {
									ID = i;
									break;
								}
							}
							break;
						case DailyType.StickMan:
							if (Func._instance.StickUnLock.Count >= Func._instance._AllStickShopCount) {
								ListTypeWithOutCoin.Remove (_type);
								continue;
							}
							for (int i = 0; i < Func._instance._AllStickShopCount; i++) {
								if (!Func._instance.StickUnLock.Contains (i + 1)) {
									ID = i + 1;
									break;
								}
							}
							break;
					}
					break;
				}

				// The picked type becomes the last list entry, and its item ID is stored in
				// DaillyIdGift for the day-7 display.
				DailyReward.Add (_type.ToString ());
				Func._instance.DaillyIdGift = ID;
				Func._instance.DailyReward = DailyReward;
			}
			//Tao List de chia cho tung ID
			List<DailyType> ListType2 = Enum.GetValues (typeof (DailyType)).Cast<DailyType> ().ToList ();
			for (int i = 0; i < _AllDailyBonus.Count; i++) {
				int ID = i + 1;
				DailyType _type = DailyType.Coin;
				int Id = 0;
				// A slot's type is found by comparing enum names with the stored strings. An
				// unmatched string leaves the slot as Coin.
				foreach (DailyType a in ListType2) {
					if (Func._instance.DailyReward[i + 1] == a.ToString ()) {
						_type = a;
						break;
					}
				}
				//Set Sprite Shadow Of Gift
				Sprite SpriteImgGift = null;
				string NameReward = string.Empty;
				// On every day except the seventh, each slot shows the generic gift sprite and
				// "Random ?". On day 7, a non-Coin slot shows the real item. A Coin slot on day 7
				// gets an empty name and a null sprite.
				if (Func._instance.DailyCount != 7) {
					NameReward = "Random ?";
					SpriteImgGift = _SpriteGift;
					_SpriteShadowGift.gameObject.SetActive (true);
				}
				//End
				if (_type != DailyType.Coin && Func._instance.DailyCount == 7) {
					// Every non-Coin slot reads the same stored DaillyIdGift, since the list holds
					// only one picked item.
					Id = Func._instance.DaillyIdGift;
					switch (_type) {
						case DailyType.Map:
							SimpleJSON.JSONNode mapNode = Func._instance.NodeMap (Id);
							NameReward = mapNode["LevelName"].Value;
							foreach (Sprite spri in _ImgMap) {
								if (NameReward == spri.name) {
									SpriteImgGift = spri;
									break;
								}
							}
							break;
						case DailyType.Prop:
							SimpleJSON.JSONNode propNode = Func._instance.NodeProp (Id);
							NameReward = propNode["Name"].Value;
							foreach (Sprite spri in _ListSpritePropShop) {
								if (NameReward == spri.name) {
									SpriteImgGift = spri;
									break;
								}
							}
							break;
						case DailyType.Vehicle:
							SimpleJSON.JSONNode vehicleNode = Func._instance.NodeVehicleShop (Id);
							NameReward = vehicleNode["NameVehicle"].Value;
							foreach (Sprite spri in _SpriteVehicle) {
								if (NameReward == spri.name) {
									SpriteImgGift = spri;
									break;
								}
							}
							break;
						case DailyType.StickMan:
							SimpleJSON.JSONNode stickNode = Func._instance.NodeStickShop (Id);
							NameReward = stickNode["NameDoll"].Value;
							foreach (Sprite spri in _ListSpriteStickShop) {
								if (NameReward == spri.name) {
									SpriteImgGift = spri;
									break;
								}
							}
							break;
					}
				}
				// ID is the 1-based day number of the slot, and Id is the item ID, which is 0 for
				// coin slots.
				_AllDailyBonus[i].SetDaily (ID, _type, CoinDaiLy[i], Id, NameReward, SpriteImgGift);
			}
			foreach (DailyBonus a in _AllDailyBonus) {
				// Selects the slot for today's DailyCount; the receive buttons act on this slot.
				if (a.ID == Func._instance.DailyCount) {
					btnDailyCurrent = a;
					break;
				}
			}
			// The doubled-reward button is offered only when today's slot is a coin reward.
			if (btnDailyCurrent._type == DailyType.Coin) {
				BtnX2Recieve.SetActive (true);
				_ParentBtnRecieve.enabled = true;
			} else {
				BtnX2Recieve.SetActive (false);
				_ParentBtnRecieve.enabled = true;
			}
		}
		// Runs on every call, telling the main menu whether a bonus panel was shown.
		MainMenuCTL._instance.ShowPnlMainMenuIfHaveDaily (showDailyBonus);
	}
	#endregion DAILY

	#region SUGGEST
	/// <summary>
	/// Candidates are the locked map IDs from 1 through _AllMapCount. When there are none, the
	/// panel stays hidden.
	/// </summary>
	public void SetSuggestMap () {
		List<int> listMapShow = new List<int> ();
		for (int i = 1; i <= Func._instance._AllMapCount; i++) {
			if (!Func._instance.MapUnLock.Contains (i)) {
				listMapShow.Add (i);
			}
		}
		if (listMapShow.Count <= 0) return;
		_PnlSuggestMap.gameObject.SetActive (true);
		// One of the locked maps is chosen uniformly at random, so repeated calls may suggest
		// different maps.
		int id = listMapShow[UnityEngine.Random.Range (0, listMapShow.Count)];
		SimpleJSON.JSONNode b = Func._instance.NodeMap (id);
		if (b == null) {
			Debug.Log (id);
		}
		string levelName = b["LevelName"].Value;
		Vector3 posi = ConvertStringToVecTor3 (b["Posi"].Value);
		Sprite imgMap = null;
		foreach (Sprite spri in _ImgMap) {
			if (spri.name == levelName) {
				imgMap = spri;
				break;
			}
		}
		_TxtNameMapSuggest.text = levelName;
		_ImgMapSuggest.sprite2D = imgMap;
		_ImgMapSuggest.MakePixelPerfect ();
		_ImgMapSuggest.transform.localPosition = posi;
		// Loads the level prefab from Resources at the path "Level/" followed by the level name.
		ThisMapSuggest = Resources.Load ("Level/" + levelName) as GameObject;
	}

	public void PlayNowSuggest () {
		UnityEvent reward = new UnityEvent ();
		// Only after the ad reward does this close the popup, switch to gameplay and build the
		// loaded map with the second argument set to true.
		reward.AddListener (() => {
			_PnlSuggestMap.gameObject.SetActive (false);
			MainMenuCTL._instance.ShowGamePlay ();
			GamePlayCTL._instance._CreMap (ThisMapSuggest.GetComponent<Map> (), true);
		});
		BridgeController.instance.ShowRewardedAd (reward, null);
		MainMenuCTL._instance.ClickButton ();
	}

	public void Later () {
		_PnlSuggestMap.gameObject.SetActive (false);
		// Closing the popup resets both of GamePlayCTL's suggestion counters to 0.
		GamePlayCTL._instance.countSuggestBackMenu = GamePlayCTL._instance.countSuggestEndGame = 0;
	}
	#endregion
}
