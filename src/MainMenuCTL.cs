/*
 * Drives the menu and in-game UI: it toggles panels, replays their entrance tweens, animates the
 * coin counter and the flying coin effect, and routes ads, purchases, rating and sharing through
 * BridgeController. Start stores the instance in the static _instance, so other scripts can reach
 * it only after that Start has run. Persistent values such as Coin, Sound, Slow, RemoveAds and the
 * purchase flags live on Func._instance, which this class reads and writes. Screen changes also
 * call GamePlayCTL._instance and LevelCTL._instance to start games, play music and animate level
 * buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LormeTix.Bridge;

public class MainMenuCTL : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so it is null for any caller that runs before this object's
    /// Start.
    /// </summary>
    public static MainMenuCTL _instance;

    [Header("MainMenu")]
    [SerializeField] private GameObject _PnlMainMenu;
    [SerializeField] private GameObject _PnlSelectStage;
    [SerializeField] private GameObject _PnlGamePlay;
    [SerializeField] private GameObject _PnlUiGamePlay;
    [SerializeField] private List<GameObject> _AnimMainMenu;
    [SerializeField] private List<GameObject> _AnimLevelSelect;
    [SerializeField] private List<GameObject> _AnimGamePlay;
    [SerializeField] private GameObject _BGTron;
    [SerializeField] private AudioSource _AudioClick;

    [Space(30)]
    [Header("Pause In Game Play")]
    [SerializeField] private GameObject _PnlPause;
    [SerializeField] private List<GameObject> _AnimGamePause;

    [Space(30)]
    [Header("Set Coin")]
    [SerializeField] private List<UILabel> _LabelListCoin;

    [Space(30)]
    [Header("Setting")]
    [SerializeField] private GameObject _PnlSetting;
    [SerializeField] private UILabel _TxtSoundOn;
    [SerializeField] private UILabel _TxtSoundOff;
    [SerializeField] private UILabel _TxtRemoveAds;
    [SerializeField] private TweenPosition _CircleMoveSound;
    [SerializeField] private List<GameObject> _AnimSetting;
    [SerializeField] private AudioSource _AudioNen;

    [SerializeField] private UILabel _TxtSlowOn;
    [SerializeField] private UILabel _TxtSlowOff;
    [SerializeField] private TweenPosition _CircleMoveSlow;

    [Space(30)]
    [Header("Shop Coin")]
    [SerializeField] private List<ShopCoin> _AllBtnShopCoin;
    [SerializeField] private GameObject _PnlShopCoin;
    [SerializeField] private List<GameObject> _AnimShopCoin;
    /// <summary>
    /// Set the first time the coin shop opens, so the shop buttons are filled only once.
    /// </summary>
    private bool _IsInstantiateShopCoin;
    /// <summary>
    /// Indexed together with DollaMustPay: pack i grants CoinGetShop[i] coins for DollaMustPay[i],
    /// so index 2 gives 55000 for 9.99.
    /// </summary>
    List<int> CoinGetShop = new List<int>() { 4000, 25000, 55000, 120000, 310000 };
    List<float> DollaMustPay = new List<float>() { 0.99f, 4.99f, 9.99f, 19.99f, 49.99f };
    List<int> PackStick = new List<int>() { 4};
    List<int> PackVehicle = new List<int>() { 10 };
    List<int> PackMap = new List<int>() { 12,21,26 };
    [SerializeField] GameObject Packet;

    [SerializeField] private GameObject _PnlAnimShowMainMenu;
    [Space(20)]
    [Header("Out Cn")]
    [SerializeField] private GameObject _Pnlrate;
    [SerializeField] private GameObject _TxtRate;
    [SerializeField] private GameObject _TxtLikeus;
    [SerializeField] private UIGrid _GridBottomButton;
    [SerializeField] private GameObject _BtnNoAds;
    [SerializeField] private List<GameObject> _AnimRate;
    [SerializeField] GameObject _PnlRemoveAds;
    [Space(30)]
    [Header("Anim Tween")]
    [SerializeField] private List<GameObject> _AllTweenEndGamePlay;
    [SerializeField] private List<GameObject> _AllTweenVehicleShop;
    [SerializeField] private List<GameObject> _AllTweenStickShop;
    [SerializeField] private List<GameObject> _AllTweenPropShop;
    [Space(30)]
    [Header("Anim Coin")]
    [SerializeField] EffectCoin _EffectCoinPrefabs;
    [SerializeField] Transform _ParentSinhCoinEffect;
    /// <summary>
    /// Pool of coin effects shared by every flight SpawnEffectCoin starts. The shown code only ever
    /// adds to it.
    /// </summary>
    List<EffectCoin> _ListEffectCoin = new List<EffectCoin>();
    [SerializeField] Transform _tranSpriteCoin;
    public ParticleSystem _EffectTakeCoin;
    private void Start()
    {
        _instance = this;
        // Restores normal speed, since pausing sets the scale to 0.
        Time.timeScale = 1;
        // A zero change leaves the stored coins as they are. _AnimCoin then skips its loop and
        // just writes the current total into every label.
        SetCoin(0);
        StartShowInSetting();
        if (Func._instance.IsBuyPack)
        {
            Packet.SetActive(false);
        }
    }

    /// <summary>
    /// Sound uses 1 for on and -1 for off. Any value other than 1 stays silent.
    /// </summary>
    public void ClickButton()
    {
        if (Func._instance.Sound == 1)
        {
            _AudioClick.Play();
        }
        else
        {
            return;
        }
    }
 

    /// <summary>
    /// With a pending daily bonus both menu panels are hidden. Otherwise they are shown and the
    /// menu intro animation runs.
    /// </summary>
    public void ShowPnlMainMenuIfHaveDaily(bool havedailybonus)
    {
        if(!havedailybonus)
        {
            _PnlMainMenu.gameObject.SetActive(true);
            _PnlAnimShowMainMenu.SetActive(true);
            GamePlayCTL._instance.AnimShowMainMenu();
        }
        else
        {
            _PnlMainMenu.gameObject.SetActive(false);
            _PnlAnimShowMainMenu.SetActive(false);
        }

    }

    /// <summary>
    /// Toggles between the main menu and the stage picker, choosing the branch by whether the stage
    /// panel is active in the hierarchy. _PnlMainMenu is flipped first whichever branch runs.
    /// </summary>
    public void LevelSelectShow()
    {
        _PnlMainMenu.SetActive(!_PnlMainMenu.activeSelf);
        if (_PnlSelectStage.activeInHierarchy)
        {
            _PnlSelectStage.SetActive(false);
            _PnlAnimShowMainMenu.SetActive(true);
            GamePlayCTL._instance.AnimShowMainMenu();
            PlayTween(_AnimMainMenu);
            _BGTron.SetActive(false);
        }
        else
        {
            _PnlSelectStage.SetActive(true);
            _PnlAnimShowMainMenu.SetActive(false);
            PlayTween(_AnimLevelSelect);
            // Unpauses in case the picker is reached from a paused game.
            Time.timeScale = 1;
            LevelCTL._instance.AnimShowBtnLevelMap();
            _BGTron.SetActive(true);
        }
        ClickButton();
    }

    /// <summary>
    /// Requests an interstitial ad with no callback, then opens the game panels and starts play
    /// without waiting for the ad.
    /// </summary>
    public void ShowGamePlay()
    {
        BridgeController.instance.ShowIntersitialAd(null);
        _PnlGamePlay.SetActive(true);
        _PnlUiGamePlay.SetActive(true);
        _PnlSelectStage.SetActive(false);
        _PnlAnimShowMainMenu.SetActive(false);
        _PnlMainMenu.gameObject.SetActive(false);
        PlayTween(_AnimGamePlay);
        GamePlayCTL._instance.StartGame();
        ClickButton();
    }
    /// <summary>
    /// Pausing sets the time scale to 0, which halts physics and scaled-time waits. Closing the
    /// panel restores 1.
    /// </summary>
    public void ActivePause()
    {
        if (!_PnlPause.activeSelf)
        {
            _PnlPause.SetActive(true);
            PlayTween(_AnimGamePause);
            Time.timeScale = 0;
        }
        else
        {
            _PnlPause.SetActive(false);
            Time.timeScale = 1;
        }
        ClickButton();
    }
    /// <summary>
    /// Every fifth return to the menu zeroes both suggestion counters on GamePlayCTL and asks
    /// LevelCTL for a map suggestion.
    /// </summary>
    public void BackToMenu()
    {
        _PnlGamePlay.SetActive(false);
        _PnlUiGamePlay.SetActive(false);
        _PnlSelectStage.SetActive(true);
        _PnlPause.SetActive(false);
        GamePlayCTL._instance.countSuggestBackMenu++;
        if (GamePlayCTL._instance.countSuggestBackMenu >= 5)
        {
            GamePlayCTL._instance.countSuggestBackMenu = 0;
            GamePlayCTL._instance.countSuggestEndGame = 0;
            LevelCTL._instance.SetSuggestMap();
        }
        GamePlayCTL._instance.PlaySoundNhacNen(true,false);
        Time.timeScale = 1;
        ClickButton();
    }

    /// <summary>
    /// coin is subtracted, so a negative value adds coins. The stored total changes at once, and
    /// only the labels are animated, starting from the old value.
    /// </summary>
    public void SetCoin(int coin,float delay=0)
    {
        float cointruoc = Func._instance.Coin;
        Func._instance.Coin -= coin;
        StartCoroutine(_AnimCoin(coin, (int)cointruoc,delay));
    }
    /// <summary>
    /// Labels move toward the new total in steps of |Coin|/10 (at least 1) every 0.05 s for about
    /// half a second, then snap to the stored total. For example, Coin = -5000 starts from the old
    /// total and climbs by 500 per step.
    /// </summary>
    IEnumerator _AnimCoin(int Coin, int coinhientai,float delay=0)
    {
        // Delays are multiplied by the time scale, so at scale 0 the requested wait length is
        // zero.
        yield return new WaitForSeconds(delay*Time.timeScale);
        float time = 0.5f;
        int tienccongthemtungdot = 1;
        if (Mathf.Abs(Coin)>10)
        {
            tienccongthemtungdot = Mathf.Abs(Coin) / 10;
        }
        while (time > 0)
        {
            if (Coin == 0)
            {
                break;
            }
            yield return new WaitForSeconds(0.05f * Time.timeScale);
            // Negative Coin means a gain, so the displayed value counts up. Positive Coin counts
            // down.
            if (Coin < 0)
            {
                coinhientai += tienccongthemtungdot;              
            }
            else if (Coin > 0)
            {
                coinhientai -= tienccongthemtungdot;
            }
            foreach (UILabel label in _LabelListCoin)
            {
                label.text = coinhientai.ToString();
            }             
            time -= 0.05f;
        }
        // The final write uses the real total. A change of 1234 moves in integer steps of 123, so
        // this write supplies the remainder.
        foreach (UILabel label in _LabelListCoin)
        {
            label.text = Func._instance.Coin.ToString();
        }
    }
    /// <summary>
    /// Opening replays the settings tweens, while closing just hides the panel.
    /// </summary>
    public void ActiveSetting()
    {
        ClickButton();
        if (!_PnlSetting.activeInHierarchy)
        {
            _PnlSetting.SetActive(true);
            PlayTween(_AnimSetting);
        }
        else
        {
            _PnlSetting.SetActive(false);
        }
    }

    /// <summary>
    /// Places each switch at the tween end that matches the stored value: -1 sits at 'to' (off) and
    /// 1 at 'from' (on). Later PlayForward and PlayReverse calls then start from the right side.
    /// </summary>
    private void StartShowInSetting()
    {      
        if (Func._instance.Sound == -1)
        {
            _TxtSoundOn.gameObject.SetActive(false);
            _TxtSoundOff.gameObject.SetActive(true);
            _CircleMoveSound.transform.localPosition = _CircleMoveSound.to;
        }
        else if (Func._instance.Sound == 1)
        {
            _TxtSoundOn.gameObject.SetActive(true);
            _TxtSoundOff.gameObject.SetActive(false);
            _CircleMoveSound.transform.localPosition = _CircleMoveSound.from;
        }
        if (Func._instance.Slow == -1)
        {
            _TxtSlowOn.gameObject.SetActive(false);
            _TxtSlowOff.gameObject.SetActive(true);
            _CircleMoveSlow.transform.localPosition = _CircleMoveSlow.to;
        }
        else if (Func._instance.Slow == 1)
        {
            _TxtSlowOn.gameObject.SetActive(true);
            _TxtSlowOff.gameObject.SetActive(false);
            _CircleMoveSlow.transform.localPosition = _CircleMoveSlow.from;
        }
        if(Func._instance.RemoveAds)
        {
            // Child 0 and child 1 of the no-ads button are swapped to show the bought state.
            _BtnNoAds.transform.GetChild(0).gameObject.SetActive(false);
            _BtnNoAds.transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The UI is switched for the current value before Sound flips sign, so each branch handles the
    /// state being left. Music stops when turning off and restarts when turning on. A value other
    /// than 1 or -1 skips both branches but still changes sign.
    /// </summary>
    public void ChangeSoundOnOff()
    {
        ClickButton();
        if (Func._instance.Sound == 1)
        {
            _TxtSoundOn.gameObject.SetActive(false);
            _TxtSoundOff.gameObject.SetActive(true);
            _CircleMoveSound.ResetToBeginning();
            _CircleMoveSound.PlayForward();
            GamePlayCTL._instance.PlaySoundNhacNen(false, false);
        }
        else if (Func._instance.Sound == -1)
        {
            _TxtSoundOn.gameObject.SetActive(true);
            _TxtSoundOff.gameObject.SetActive(false);
            _CircleMoveSound.ResetToBeginning();
            _CircleMoveSound.PlayReverse();
            GamePlayCTL._instance.PlaySoundNhacNen(true, true);
        }
        Func._instance.Sound *= -1;
    }

    /// <summary>
    /// Same toggle pattern as sound, but only the switch and the stored Slow value change.
    /// </summary>
    public void ChangeSlowOnOff()
    {
        ClickButton();
        if (Func._instance.Slow == 1)
        {
            _TxtSlowOn.gameObject.SetActive(false);
            _TxtSlowOff.gameObject.SetActive(true);
            _CircleMoveSlow.ResetToBeginning();
            _CircleMoveSlow.PlayForward();           
        }
        else if (Func._instance.Slow == -1)
        {
            _TxtSlowOn.gameObject.SetActive(true);
            _TxtSlowOff.gameObject.SetActive(false);
            _CircleMoveSlow.ResetToBeginning();
            _CircleMoveSlow.PlayReverse();   
        }
        Func._instance.Slow *= -1;
    }

    /// <summary>
    /// The listener runs when BridgeController reports the purchase. It unlocks IDs 0 to 99 in the
    /// stick, vehicle, map and prop lists and hides the pack offer, and Start hides the offer again
    /// whenever IsBuyPack is set.
    /// </summary>
    public void BuyPack()
    {
        string ID = "unlockallpack";
        UnityStringEvent tmpUnityEvent = new UnityStringEvent();
        tmpUnityEvent.AddListener((result) =>
        {
            for(int i =0;i<100;i++)
            {
                LevelCTL._instance.UnLockStickShopWithID(i);
                LevelCTL._instance.UnLockVehicleWithID(i);
                LevelCTL._instance.UnLockMapWithID(i);
                LevelCTL._instance.UnLockPropWithID(i);
                Packet.gameObject.SetActive(false);
                Func._instance.IsBuyPack = true;
            }
        });
        BridgeController.instance.PurchaseProduct(ID, tmpUnityEvent);
        _instance.ClickButton();
    }

    /// <summary>
    /// Button i is filled from entry i of the price and coin lists, so _AllBtnShopCoin must not
    /// hold more than five entries.
    /// </summary>
    public void ActiveShopCoin()
    {
        ClickButton();
        if (!_PnlShopCoin.activeInHierarchy)
        {
            _PnlShopCoin.SetActive(true);
            PlayTween(_AnimShopCoin);
            if (!_IsInstantiateShopCoin)
            {
                _IsInstantiateShopCoin = true;
                for (int i = 0; i < _AllBtnShopCoin.Count; i++)
                {
                    _AllBtnShopCoin[i].SetCoinShop(i, DollaMustPay[i], CoinGetShop[i]);
                }
            }
        }
        else
        {
            _PnlShopCoin.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing once ads are removed.
    /// </summary>
    public void ActivePnlRemoveAds()
    {
        if(Func._instance.RemoveAds)
        {
            return;
        }
        _PnlRemoveAds.gameObject.SetActive(true);
    }
    public void UnActivePnlRemoveAds()
    {
        _PnlRemoveAds.gameObject.SetActive(false);
    }

    /// <summary>
    /// After ads are removed, the same button opens the rating flow instead of a purchase.
    /// </summary>
    public void RemoveAds()
    {
        ClickButton();
        if(Func._instance.RemoveAds)
        {
            BridgeController.instance.RateGame(null);
            return;
        }
        string ID = "removeads";
        UnityStringEvent tmpUnityEvent = new UnityStringEvent();
        // Runs on the purchase result. It sets RemoveAds and shows child 1 of the button, the same
        // layout StartShowInSetting applies.
        tmpUnityEvent.AddListener((result) =>
        {
            Func._instance.RemoveAds = true;
            _BtnNoAds.transform.GetChild(0).gameObject.SetActive(false);
            _BtnNoAds.transform.GetChild(1).gameObject.SetActive(true);
        });
        BridgeController.instance.PurchaseProduct(ID, tmpUnityEvent);
    }
    public void RestorePurchase()
    {
        BridgeController.instance.RestorePurchase();
    }

    public void Rate()
    {
        ClickButton();
        BridgeController.instance.RateGame(null);
    }
    public void Share()
    {
        ClickButton();
        BridgeController.instance.ShareGame(null);
    }

    /// <summary>
    /// IsRate is set before the rating opens, so this path runs once. The callback grants 5000
    /// coins through SetCoin(-5000), and only when _IsRateForGift is set.
    /// </summary>
    public void RateEndGame()
    {
        if(!Func._instance.IsRate)
        {
            Func._instance.IsRate = true;
            UnityEngine.Events.UnityEvent action = new UnityEngine.Events.UnityEvent();
            action.AddListener(()=> {
                if(Func._instance._IsRateForGift)
                {
                    SetCoin(-5000);
                }
            });
            BridgeController.instance.RateGame(action);
        }
        
        ClickButton();
        _Pnlrate.SetActive(false);
    }

    /// <summary>
    /// Picks the gift text or the like-us text from _IsRateForGift, even when hiding the panel.
    /// </summary>
    public void ActivePnlRate(bool active)
    {
        _Pnlrate.SetActive(active);
        if (active)
        {
            PlayTween(_AnimRate);
        }
        _TxtRate.gameObject.SetActive(Func._instance._IsRateForGift);
        _TxtLikeus.gameObject.SetActive(!Func._instance._IsRateForGift);
    }


    /// <summary>
    /// Every UITweener on each object restarts from its beginning. TweenPosition and TweenScale are
    /// first snapped to their from value so no stale frame shows. The type test is exact, so
    /// subclasses of those two are not snapped.
    /// </summary>
    public void PlayTween(List<GameObject> ListTween)
    {
        foreach (GameObject gobj in ListTween)
        {
            UITweener[] Allit = gobj.GetComponents<UITweener>();
            for (int i = 0; i < Allit.Length; i++)
            {
                if (Allit[i].GetType() == typeof(TweenPosition))
                {
                    Allit[i].transform.localPosition = ((TweenPosition)Allit[i]).from;
                }
                else if (Allit[i].GetType() == typeof(TweenScale))
                {
                    Allit[i].transform.localScale = ((TweenScale)Allit[i]).from;
                }
                Allit[i].ResetToBeginning();
                Allit[i].PlayForward();
            }
        }
    }
    public void PlayTweenEndGame()
    {
        PlayTween(_AllTweenEndGamePlay);
    }

    /// <summary>
    /// 1 plays the vehicle tweens, 2 the stick tweens and 3 the prop tweens. Any other value plays
    /// nothing.
    /// </summary>
    public void PlayTweenShop(int shop)
    {
        if (shop == 1)
        {
            PlayTween(_AllTweenVehicleShop);
        }
        else if (shop == 2)
        {
            PlayTween(_AllTweenStickShop);
        }
        else if (shop == 3)
        {
            PlayTween(_AllTweenPropShop);
        }
    }

    /// <summary>
    /// Spawns ten coins, because count drops before each spawn and the loop ends when it reaches 0.
    /// Without a zone, each coin starts at PosiStart and flies to the coin icon at once, 0.1 s
    /// (scaled) apart. With a zone, all ten are placed first and then launched 0.05 s apart in
    /// placement order.
    /// </summary>
    IEnumerator SpawnEffectCoin(Vector2 PosiStart,bool havezone,Vector2 Zone)
    {
        int count = 10;
        List<EffectCoin> ListEffect = new List<EffectCoin>();
        while (true)
        {
            EffectCoin _effectCoin = null;
            Vector2 posi = PosiStart;
            count--;
            // Effects stay in _ListEffectCoin; an inactive one not yet placed in this flight is reused.
            foreach (EffectCoin effect in _ListEffectCoin)
            {
                if (!effect.gameObject.activeInHierarchy && !ListEffect.Contains(effect))
                {
                    _effectCoin = effect;
                    break;
                }
            }
            if (_effectCoin == null)
            {
                _effectCoin = Instantiate(_EffectCoinPrefabs, _ParentSinhCoinEffect);
                _ListEffectCoin.Add(_effectCoin);
            }
            if(havezone)
            {
                // Each coin lands at its own random point of the zone around PosiStart.
                posi = new Vector2(PosiStart.x + UnityEngine.Random.Range(-Zone.x / 2, Zone.x / 2), PosiStart.y + UnityEngine.Random.Range(-Zone.y / 2, Zone.y / 2));
                ListEffect.Add(_effectCoin);
            }
            _effectCoin.transform.position = posi;
            if (!havezone)
            {
                _effectCoin.EffectCoinMove(_tranSpriteCoin.transform.localPosition);
            }
            float time = 0.1f * Time.timeScale;
            if (havezone)
            {
                // A zero wait still yields, so zone coins are placed one per frame.
                time = 0 * Time.timeScale;
            }
            yield return new WaitForSeconds(time);
            if (count <= 0)
            {
                break;
            }
        }
        if (havezone)
        {
            foreach (EffectCoin coin in ListEffect)
            {
                yield return new WaitForSeconds(0.05f * Time.timeScale);
                coin.EffectCoinMove(_tranSpriteCoin.transform.localPosition);
            }
        }

    }
    /// <summary>
    /// Zone defaults to zero size and is read only when havezone is true.
    /// </summary>
    public void StartAnimCoin(Vector2 PosiStart, bool havezone = false, Vector2 Zone = default(Vector2))
    {
        StartCoroutine(SpawnEffectCoin(PosiStart, havezone, Zone));
    }

    
}
