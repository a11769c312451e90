/*
 * Runs one launch round: it spawns the selected StickMan and an optional Vehicle under
 * _ParentInstantiate, launches them with the force bar's value, adds up points per ScoreEnum and,
 * after a countdown, shows an end panel that pays coins and advances the current mission. _CreMap
 * and StartGame set a round up, ClickForce and UnClick launch it, something outside this class
 * calls _End to begin the countdown, and ResetGame (through ReplayGame or a second UnClick) puts
 * everything back for another try. A props mode moves the camera to the map's prop view so
 * PropHolders can be filled, and DoneProp moves it back. AnimShowMainMenu reuses the same prefabs
 * and pose tables for a short menu scene. The methods share state through _isClick, _IsComplete,
 * Score, AllScores and numPose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LormeTix.Bridge;
using UnityEngine;
using UnityEngine.Events;

public class GamePlayCTL : MonoBehaviour
{
    #region Variable

    #region Public

    /// <summary>
    /// Assigned in Start, so other objects can reach this controller only after its Start has run.
    /// </summary>
    public static GamePlayCTL _instance;
    public Camera _CamUi;
    
    #endregion
    #region Inspector
    
    [Header("GamePlay")]
    [SerializeField] private List<StickMan> _StickManPrefabs;
    /// <summary>
    /// The stick figure in play, rebuilt from _StickManPrefabs by matching
    /// Func._instance.StickManCurrent against each prefab's ID.
    /// </summary>
    [HideInInspector] public StickMan _StickManCurrent;
    [SerializeField] private List<Vehicle> _VehiclesPrefabs;
    /// <summary>
    /// Null when no vehicle is chosen (id 0), and the end panel hides the vehicle-breaking row in
    /// that case.
    /// </summary>
    private Vehicle _CurrentVehicle;
    [SerializeField] private ForceBar _forceBar;
    [SerializeField] private CameraFl _CameraFl;

    [SerializeField] private Transform _ParentInstantiate;
    
    [SerializeField] private AudioSource _AudioSourceGameNen;
    [SerializeField] private List<AudioClip> _ListNhacNen;

    /// <summary>
    /// False while the player can still charge the bar and true once the launch has happened;
    /// UnClick uses it to tell a launch from a reset.
    /// </summary>
    private bool _isClick;

    [Header("SetPose")]
    private int _idStringPose;

    /// <summary>
    /// Key handed to Func._instance.StringNamePose to get the pose list; StartGame sets it to
    /// "None".
    /// </summary>
    private string _NameVehicle;
    private string[] _StringVehicle = { "NoVehicle", "Bike" };

    /// <summary>
    /// Index into the current pose list; _NextPos and _PrePos wrap it around both ends.
    /// </summary>
    private int numPose;

    [Space(30)] [Header("UI")] [SerializeField] private GameObject _PnlVehicle;

    [SerializeField] private GameObject _ButtonLeft;
    [SerializeField] private GameObject _ButtonEject;
    [SerializeField] private GameObject _ButtonStart;
    [SerializeField] private GameObject _ButtonProp;
    [SerializeField] private GameObject _ButtonPropDone;

    [SerializeField] private GameObject _PnlEndGame;
    [SerializeField] private GameObject _PnlProp;
    [SerializeField] private GameObject _PnlStickShop;

    [SerializeField] private UILabel _TxtCoinEarns;
    [SerializeField] private UILabel _TxtDmgScore;
    [SerializeField] private UILabel _TxtAirTimeScore;
    [SerializeField] private UILabel _TxtFlipScore;
    [SerializeField] private UILabel _TxtBoneBreakingScore;
    [SerializeField] private UILabel _TxtVehicleBreakingScore;
    [SerializeField] private UILabel _TxtTotalScore;

    [SerializeField] private GameObject _BtnGet1000Coin;
    [SerializeField] private GameObject _BtnX2CoinEndGame;

    private Map MapCurrent;
    private bool _isTestMap;

    // Score
    [Space(30)] [Header("Score")] [SerializeField]
    private UILabel _TxtBestScore;

    [SerializeField] private UILabel _TxtScore;
    /// <summary>
    /// Running total for the round, shown live and compared with the map's stored best score on
    /// every AddScore.
    /// </summary>
    private int Score;

    // StopGame
    [Space(30)] [Header("StopGame")] [SerializeField]
    private UILabel _TxtCountDown;

    private TweenScale _tweenScaleCountDown;
    private TweenPosition _tweenPositionCountDown;
    /// <summary>
    /// Set once the countdown has finished and the end panel is up; after that _End and StopEnd do
    /// nothing until ResetGame clears it.
    /// </summary>
    private bool _IsComplete;
    private Coroutine _CoroCountDown;

    [SerializeField] private GameObject BtnReplay;
    [SerializeField] private UIGrid _GridButtonBottom;

    [SerializeField] private Transform _TranSinhTien;

    /// <summary>
    /// Set to zero by ResetGame and added to the mission count in SetScoreEndGame when the goal is
    /// Velocity; any other value comes from outside this class.
    /// </summary>
    public int _VehicleMisison = 0;

    // Props
    [Space(30)] [Header("Props")] private List<PropHolder> _PropHolder;
    private TweenPosition _tweenPositionCamera;
    private PropHolder _PropCurrent;
    /// <summary>
    /// Orthographic size captured by SetCamFlProps so that DoneProp can return to it.
    /// </summary>
    private float _CameraPropOrthoSizeOld;
    private float _CamFiedOfViewOld;

    [SerializeField] private Camera cameraUI;
    [SerializeField] private Camera _1, _2;
    [SerializeField] private GameObject _QuadPrefabs;
    [Space(30)] [Header("Anim In Menu")] [SerializeField] private Transform ParentAnim;
    [SerializeField] private StickMan _StickManMainMenu;
    private Vehicle _CurrentVehicleMainMenu;
    public bool _IsAnimMainMenuIsPlay;
    [SerializeField] private List<Prop> _PropAnimPrefabs;
    private Prop _PropNowAnimMainMenu;
    [SerializeField] private List<GameObject> _MapAnim;

    private List<GameObject> _AllQuad = new List<GameObject>();

    // Particle 
    [SerializeField] private GameObject _ParticleMng;

    // Dame
    private Coroutine _CoroSlowTime;

    //Rate
    private int _CountRate = 0;
    /// <summary>
    /// Counts finished rounds; on the fifth one it resets both counters and asks LevelCTL for a
    /// suggested map.
    /// </summary>
    [HideInInspector] public int countSuggestEndGame;
    [HideInInspector] public int countSuggestBackMenu;

    // Score
    public Dictionary<ScoreEnum, int> AllScores = new Dictionary<ScoreEnum, int>();

    #endregion
    #endregion
    #region Method
    #region Public
    
    /// <summary>
    /// Unless setting is true, does nothing when Func._instance.Sound is -1. Starting playback
    /// picks a random clip from _ListNhacNen each time, so the list must not be empty.
    /// </summary>
    public void PlaySoundNhacNen(bool active,bool setting = false)
    {
        if (Func._instance.Sound == -1 && !setting)
        { 
            return; 
        }

        if (active)
        {
            _AudioSourceGameNen.clip = _ListNhacNen[UnityEngine.Random.Range(0,_ListNhacNen.Count)];
            _AudioSourceGameNen.Play();
        }
        else
        {
            _AudioSourceGameNen.Stop();
        }
    }

    #endregion
    /// <summary>
    /// Fixes the physics step at 1/60 s and fills AllScores with a zero for each ScoreEnum name, so
    /// that AddScore and the end panel can index any type without checking first.
    /// </summary>
    void Start()
    {
        Time.fixedDeltaTime = 0.016666668f;
        _instance = this;

        string[] names = Enum.GetNames(typeof(ScoreEnum));
        foreach (string t in names)
        {
            AllScores.Add((ScoreEnum) Enum.Parse(typeof(ScoreEnum), t), 0);
        }

        PlaySoundNhacNen(true);
    }

    /// <summary>
    /// Stops a pending slow-motion coroutine before timeScale is restored, because otherwise it
    /// could set timeScale to 0.01 again after the round has started.
    /// </summary>
    public void StartGame()
    {
        Time.timeScale = 1;
        _ParentInstantiate.gameObject.SetActive(true);
        if (_CoroSlowTime != null) StopCoroutine(_CoroSlowTime);
         // Switches the particle root off for 0.1 s and back on.
         StartCoroutine(_UnActiveParitcle());

         PlaySoundNhacNen(false);
        
        // Clearing this lets AddScore count points again after the menu animation.
        _IsAnimMainMenuIsPlay = false;

        _NameVehicle = "None";

        Camera.main.orthographicSize = 8;
        _ButtonPropDone.SetActive(false);

        // Replaces any earlier figure with a new one from the prefab whose ID matches the selected
        // stick figure.
        if (_StickManCurrent != null) Destroy(_StickManCurrent.gameObject);

        foreach (var variable in _StickManPrefabs)
        {
            if (variable.ID == Func._instance.StickManCurrent)
            {
                _StickManCurrent = Instantiate(variable, _ParentInstantiate);
                break;
            }
        }

        // Every round starts from this standing pose, with the camera following the new figure's
        // follow target.
        _StickManCurrent.SetPose("1_Stand_NoVehicleNeck");
        _CameraFl.SetTarGet(_StickManCurrent._TargetFollowCam);
        MissionSet._instance.StartFillRun();
    }

    /// <summary>
    /// Charging only goes through before the launch; later presses are ignored.
    /// </summary>
    public void ClickForce()
    {
        if (_isClick) return;
        _forceBar.Click();
    }

    /// <summary>
    /// The first release launches: the bar's value goes into the figure and the vehicle, the eject
    /// button appears only when a vehicle exists, and the map's spawner starts. A release after the
    /// launch does what ReplayGame does, except that it does not restart the mission fill.
    /// </summary>
    public void UnClick()
    {
        if (_isClick)
        {
            ResetGame();
            _forceBar.ResetBar();
            StopEnd();
            return;
        }

        _isClick = true;
        _forceBar.UnClick();
        _StickManCurrent._AddArowForce(_forceBar.Value);
        if (_CurrentVehicle != null) _CurrentVehicle.AddForce(_forceBar.Value);
        _ButtonLeft.SetActive(false);
        if (_CurrentVehicle != null) _ButtonEject.SetActive(true);
        MapCurrent.Spawner();
    }

    public void Eject()
    {
        _StickManCurrent.Eject();
        _ButtonEject.SetActive(false);
        MainMenuCTL._instance.ClickButton();
    }

    public void EnableEject(bool enable)
    {
        _ButtonEject.SetActive(enable);
    }

    /// <summary>
    /// Moves to the next pose for the current vehicle and wraps to the start; with 4 poses, index 3
    /// becomes 4, then 0.
    /// </summary>
    public void _NextPos()
    {
        numPose++;
        var _StringPose = Func._instance.StringNamePose(_NameVehicle);
        if (numPose >= _StringPose.Count)
        {
            numPose = 0;
        }

        _StickManCurrent.SetPose(_StringPose[numPose]);
        MainMenuCTL._instance.ClickButton();
    }

    /// <summary>
    /// Moves to the previous pose and wraps to the end; with 4 poses, index 0 becomes -1, then 3.
    /// </summary>
    public void _PrePos()
    {
        numPose--;
        var _StringPose = Func._instance.StringNamePose(_NameVehicle);
        if (numPose < 0)
        {
            numPose = _StringPose.Count - 1;
        }

        _StickManCurrent.SetPose(_StringPose[numPose]);
        MainMenuCTL._instance.ClickButton();
    }

    /// <summary>
    /// _idStringPose has to be set before _InstanceVehicle runs, because the prefab is matched on
    /// that field rather than on id. With anim true the pose is not applied here, since
    /// AnimShowMainMenu sets it on the menu figure. reset false keeps the current pose index.
    /// </summary>
    public void SetPoseWhenSelectNewVehicle(int id, string nameVehicle, bool anim = false, bool reset = true)
    {
        if (reset) numPose = 0;
        _idStringPose = id;
        _NameVehicle = nameVehicle;
        _InstanceVehicle(id, anim);
        var _StringPose = Func._instance.StringNamePose(nameVehicle);
        if (anim)
        {
        }
        else
        {
            _StickManCurrent.SetPose(_StringPose[numPose]);
        }

        _PnlVehicle.SetActive(false);
    }

    /// <summary>
    /// Always destroys the gameplay vehicle first, even when anim is true, and id 0 means no
    /// vehicle. If no prefab ID matches, no vehicle is created and _CurrentVehicle stays null.
    /// </summary>
    private void _InstanceVehicle(int id, bool anim = false)
    {
        if (_CurrentVehicle != null) Destroy(_CurrentVehicle.gameObject);
        _CurrentVehicle = null;
        if (id == 0) return;
        foreach (var variable in _VehiclesPrefabs)
        {
            if (variable.ID == _idStringPose)
            {
                if (anim)
                {
                    _CurrentVehicleMainMenu = Instantiate(variable, variable.transform.position, Quaternion.identity);
                }
                else
                {
                    _CurrentVehicle = Instantiate(variable, variable.transform.position, Quaternion.identity);
                    _CurrentVehicle.transform.SetParent(_ParentInstantiate);
                    if (_StickManCurrent != null)
                    {
                        // The figure takes its foot-holder setting from the vehicle it rides.
                        _StickManCurrent._IsUseHolderFoot = _CurrentVehicle._IsUseHolderFoot;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// The reward callback runs only when the ad reports a reward, and it passes 2% of Score,
    /// truncated, to SetCoin as a negative number. Score 1234 gives 24.68, which becomes 24. The
    /// coin animation is skipped when that amount is 0, that is for any Score below 50.
    /// </summary>
    public void X2Coin()
    {
        UnityEvent _event = new UnityEvent();
        _event.AddListener(() =>
        {
            int _CoinSub = (int) (Score * 0.02f);
            MainMenuCTL._instance.SetCoin(-_CoinSub);
            _BtnX2CoinEndGame.SetActive(false);
            if ((int) (Score * 0.02f) != 0)
                MainMenuCTL._instance.StartAnimCoin(_TranSinhTien.position);
        });
        
        BridgeController.instance.ShowRewardedAd(_event);

        MainMenuCTL._instance.ClickButton();
    }


    /// <summary>
    /// Gives the reward through the ad callback, but the button is hidden straight away, before the
    /// ad has finished.
    /// </summary>
    public void Get100Coin()
    {
        UnityEvent _event = new UnityEvent();
        _event.AddListener(() => { MainMenuCTL._instance.SetCoin(-1000); });
        BridgeController.instance.ShowRewardedAd(_event);

        _BtnGet1000Coin.SetActive(false);
        MainMenuCTL._instance.ClickButton();
    }

    /// <summary>
    /// Toggles the vehicle shop; the buy check and the tween run only when the panel is being
    /// opened.
    /// </summary>
    public void ShowPnlVehicle()
    {
        _PnlVehicle.SetActive(!_PnlVehicle.activeInHierarchy);
        if (_PnlVehicle.activeInHierarchy)
        {
            LevelCTL._instance.CheckShowNextBuyVehicle();
            MainMenuCTL._instance.PlayTweenShop(1);
        }

        MainMenuCTL._instance.ClickButton();
    }

    public void ShowStickShop()
    {
        _PnlStickShop.SetActive(!_PnlStickShop.activeInHierarchy);
        if (_PnlStickShop.activeInHierarchy)
        {
            LevelCTL._instance.CheckShowNextBuyStick();
            MainMenuCTL._instance.PlayTweenShop(2);
        }

        MainMenuCTL._instance.ClickButton();
    }

    /// <summary>
    /// On a test map the replay waits for the rewarded-ad callback; on other maps it happens at
    /// once. Both branches reset the round, empty the bar, cancel the countdown and restart the
    /// mission fill.
    /// </summary>
    public void ReplayGame()
    {
        if (_isTestMap)
        {
            UnityEvent _event = new UnityEvent();
            _event.AddListener(() =>
            {
                ResetGame();
                _forceBar.ResetBar();
                StopEnd();
                MissionSet._instance.StartFillRun();
            });
            BridgeController.instance.ShowRewardedAd(_event);
        }
        else
        {
            ResetGame();
            _forceBar.ResetBar();
            StopEnd();
            MissionSet._instance.StartFillRun();
        }
    }

    /// <summary>
    /// Replaces the current map, loads its best score and props, and rebuilds the background quads.
    /// ResetGame(true) keeps the current figure instead of respawning it, and the vehicle is
    /// destroyed after the reset, so a new map starts without one.
    /// </summary>
    public void _CreMap(Map Map, bool istestmap = false)
    {
        _isTestMap = istestmap;
        if (MapCurrent != null) Destroy(MapCurrent.gameObject);

        MapCurrent = Instantiate(Map, _ParentInstantiate);
        _TxtBestScore.text = Func._instance.GetBestScore(MapCurrent.ID).ToString();
        _PropHolder = MapCurrent.PropPlace;

        InstantiateBGQuad(MapCurrent._PosiCenterToCreateBG.position, MapCurrent._ZoonBornQuadBG);

        // The props button is shown only if the map has at least one PropHolder.
        if (_PropHolder.Count == 0)
        {
            _ButtonProp.SetActive(false);
        }
        else
        {
            _ButtonProp.SetActive(true);
        }

        ResetGame(true);
        _forceBar.ResetBar();
        StopEnd();
        if (_CurrentVehicle != null) Destroy(_CurrentVehicle.gameObject);
    }

    #endregion

    #region Privae

    /// <summary>
    /// The figure is rebuilt only if one already exists, so calling this before StartGame spawns
    /// nothing, and the camera target is moved to the new figure.
    /// </summary>
    public void InstantiateStick()
    {
        if (_StickManCurrent != null)
        {
            Destroy(_StickManCurrent.gameObject);
            foreach (var variable in _StickManPrefabs)
            {
                if (variable.ID == Func._instance.StickManCurrent)
                {
                    _StickManCurrent = Instantiate(variable, _ParentInstantiate);
                    break;
                }
            }

            _CameraFl.SetTarGet(_StickManCurrent._TargetFollowCam);
        }

        if (_CurrentVehicle != null)
        {
            Destroy(_CurrentVehicle.gameObject);
            // Respawns the vehicle for the new figure and keeps the current
            // pose index, since reset is false.
            SetPoseWhenSelectNewVehicle(_idStringPose, _NameVehicle, false, false);
        }
    }

    /// <summary>
    /// Switches _ParentInstantiate back on, since the end of _CountDown turns it off. Pass reset
    /// true to keep the current figure; _CreMap does this.
    /// </summary>
    private void ResetGame(bool reset = false)
    {
        _ParentInstantiate.gameObject.SetActive(true);
        if (!reset) InstantiateStick();

        Time.timeScale = 1;
        _VehicleMisison = 0;
        ParticlesManager._instance.StopAllEffect();
        _isClick = false;
        _ButtonLeft.SetActive(true);
        // Puts every ScoreEnum total back to zero without removing keys, so the entries created in
        // Start stay in the dictionary.
        string[] names = Enum.GetNames(typeof(ScoreEnum));
        foreach (string t in names)
        {
            AllScores[(ScoreEnum) Enum.Parse(typeof(ScoreEnum), t)] = 0;
        }

        Score = 0;
        _TxtScore.text = GameLanguage.gameTexts.getText("Score") + ": 0";
        _ButtonEject.SetActive(false);
        _PnlEndGame.SetActive(false);
        _ButtonStart.SetActive(true);
        // Props and map state are reset only once a map has been created by _CreMap.
        if (MapCurrent != null)
        {
            foreach (PropHolder t in _PropHolder)
            {
                t.Reset(false);
            }

            MapCurrent.MapReset();
        }

        _IsComplete = false;
    }

    /// <summary>
    /// Ignored while the menu animation plays, so menu physics cannot change the score. MapCurrent
    /// must exist here, because the best score is looked up and saved for its ID on every call that
    /// sets a new record.
    /// </summary>
    public void AddScore(int amount, ScoreEnum type)
    {
        if (_IsAnimMainMenuIsPlay) return;

        Score += amount;
        _TxtScore.text = GameLanguage.gameTexts.getText("Score") + ": " + Score;

        if (Score > Func._instance.GetBestScore(MapCurrent.ID))
        {
            Func._instance.SetBestScore(MapCurrent.ID, Score);
            _TxtBestScore.text = Score.ToString();
        }

        AllScores[type] += amount;
    }

    /// <summary>
    /// Starts the countdown unless the round is already complete. Each call starts a new coroutine
    /// but keeps only the latest handle, which StopEnd can stop.
    /// </summary>
    public void _End()
    {
        if (_IsComplete) return;
        _CoroCountDown = StartCoroutine(_CountDown());
    }

    /// <summary>
    /// Cancels a running countdown and hides its label; once the round is complete it does nothing,
    /// so the end panel stays up.
    /// </summary>
    public void StopEnd()
    {
        if (_IsComplete) return;

        if (_CoroCountDown != null) StopCoroutine(_CoroCountDown);
        _TxtCountDown.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows 3, 2 and 1 with 0.75 s before each and another 0.75 s after the last, so the end panel
    /// comes up about 3 s after _End. WaitForSeconds uses scaled time, so a slow timeScale
    /// stretches the delay.
    /// </summary>
    private IEnumerator _CountDown()
    {
        for (int i = 3; i > 0; i--)
        {
            yield return new WaitForSeconds(.75f);
            _TxtCountDown.gameObject.SetActive(true);
            _TxtCountDown.text = i.ToString();

            // The tween components are looked up on the first tick and reused on later ones.
            if (_tweenScaleCountDown == null)
            {
                _tweenScaleCountDown = _TxtCountDown.GetComponent<TweenScale>();
                _tweenPositionCountDown = _TxtCountDown.GetComponent<TweenPosition>();
            }

            _tweenScaleCountDown.ResetToBeginning();
            _tweenScaleCountDown.enabled = true;
            _tweenPositionCountDown.ResetToBeginning();
            _tweenPositionCountDown.enabled = true;
        }

        yield return new WaitForSeconds(.75f);
        // Opens the rate panel on every finished round from the seventh on while
        // Func._instance.IsRate is false; LaterRate sets the count back to zero.
        _CountRate++;
        if (_CountRate >= 7 && !Func._instance.IsRate)
        {
            MainMenuCTL._instance.ActivePnlRate(true);
        }

        SetScoreEndGame();
        _TxtCountDown.gameObject.SetActive(false);

        _PnlEndGame.SetActive(true);
        countSuggestEndGame++;
        if (countSuggestEndGame >= 5)
        {
            countSuggestEndGame = 0;
            countSuggestBackMenu = 0;
            LevelCTL._instance.SetSuggestMap();
        }

        // Hides the spawned objects and marks the round complete before the coin payout, so a
        // StopEnd call made during the last 0.2 s no longer has any effect.
        _ParentInstantiate.gameObject.SetActive(false);
        _IsComplete = true;
        _ButtonStart.SetActive(false);
        if (AdCheo._instance != null)
        {
            AdCheo._instance.ShowVideoEndGame();
        }

        yield return new WaitForSeconds(.2f);
        // Pays the same truncated 2% of Score that SetScoreEndGame shows, for example 24 for a
        // Score of 1234.
        if ((int) (Score * 0.02f) != 0)
        {
            MainMenuCTL._instance.StartAnimCoin(_TranSinhTien.position);
            MainMenuCTL._instance.SetCoin(-(int) (Score * 0.02f));
        }
    }

    /// <summary>
    /// Fills the end panel from AllScores and the figure's counters, then adds this round's share
    /// to the saved mission count. SetEndMission is called last so it sees the updated count.
    /// </summary>
    private void SetScoreEndGame()
    {
        BridgeController.instance.ShowIntersitialAd();
        _BtnGet1000Coin.SetActive(true);
        _BtnX2CoinEndGame.SetActive(true);

        MainMenuCTL._instance.PlayTweenEndGame();
        BtnReplay.gameObject.SetActive(!_isTestMap);
        _GridButtonBottom.enabled = true;
        int _CoinEarns = (int) (Score * 0.02f);
        _BtnX2CoinEndGame.transform.GetChild(0).GetComponent<UILabel>().text = "+ " + _CoinEarns;
        _TxtCoinEarns.text = _CoinEarns.ToString();
        _TxtDmgScore.text = AllScores[ScoreEnum.Regular].ToString();
        // Air time under one second is set to zero, so 0.7 s shows as 0 s.
        if (_StickManCurrent._AirTime < 1)
        {
            _StickManCurrent._AirTime = 0;
        }

        _TxtAirTimeScore.text = AllScores[ScoreEnum.Air] + " (~" + (int) _StickManCurrent._AirTime + " " +
                                GameLanguage.gameTexts.getText("Seconds") + ")";

        // The flip count shown is the flip points divided by the figure's _FlipScore.
        _TxtFlipScore.text = AllScores[ScoreEnum.Flip] + " (" + (AllScores[ScoreEnum.Flip] / _StickManCurrent._FlipScore) + " " + GameLanguage.gameTexts.getText("Flips") + ")";

        _TxtBoneBreakingScore.text = AllScores[ScoreEnum.BoneBreak] + " (" + _StickManCurrent._TotalBoneBreak + " " +
                                     GameLanguage.gameTexts.getText("Times") + ")";

        _TxtTotalScore.text = GameLanguage.gameTexts.getText("Score") + ": " + Score;
        if (_CurrentVehicle == null)
        {
            _TxtVehicleBreakingScore.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _TxtVehicleBreakingScore.transform.parent.gameObject.SetActive(true);
            _TxtVehicleBreakingScore.text = AllScores[ScoreEnum.VehicleBreak] + " (" + _CurrentVehicle._TotalBreak +
                                            " " + GameLanguage.gameTexts.getText("Parts") + ")";
        }

        // Only the first matching goal adds to the count. ScoreWithoutVehicle counts only rounds
        // played without a vehicle, and VehicleParts counts only rounds with one.
        if (MissionSet._instance._MissionType == GoalType.Score ||
            (MissionSet._instance._MissionType == GoalType.ScoreWithoutVehicle && _CurrentVehicle == null))
        {
            Func._instance.MissionSaveCurrentCount += Score;
        }
        else if (MissionSet._instance._MissionType == GoalType.Air)
        {
            Func._instance.MissionSaveCurrentCount += (int) _StickManCurrent._AirTime;
        }
        else if (MissionSet._instance._MissionType == GoalType.Flips)
        {
            Func._instance.MissionSaveCurrentCount += (AllScores[ScoreEnum.Flip] / _StickManCurrent._FlipScore);
        }
        else if (MissionSet._instance._MissionType == GoalType.VehicleParts && _CurrentVehicle != null)
        {
            Func._instance.MissionSaveCurrentCount += _CurrentVehicle._TotalBreak;
        }
        else if (MissionSet._instance._MissionType == GoalType.Bones &&
                 Func._instance.PartBreakBoneMission == string.Empty)
        {
            Func._instance.MissionSaveCurrentCount += _StickManCurrent._TotalBoneBreak;
        }
        else if (MissionSet._instance._MissionType == GoalType.Velocity)
        {
            Func._instance.MissionSaveCurrentCount += _VehicleMisison;
        }

        MissionSet._instance.SetEndMission();
    }

    #region Props

    /// <summary>
    /// True when a ray from cameraUI through the mouse position hits, within 500 units, an object
    /// on layer 5, Unity's built-in UI layer.
    /// </summary>
    public bool CheckClickUi
    {
        get
        {
            Ray ray = cameraUI.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 500) && hit.transform != null)
            {
                if (hit.transform.gameObject.layer == 5)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Stops the camera following the figure and tweens it from where it is to the map's prop
    /// position. Zoom and field of view are saved first, so DoneProp can restore them, and then
    /// move over 0.75 s to the map's prop size and a random field of view from 15 to 40.
    /// </summary>
    private void SetCamFlProps()
    {
        if (_tweenPositionCamera == null)
        {
            _tweenPositionCamera = _CameraFl.GetComponent<TweenPosition>();
        }

        _CameraFl.SetTarGet(null);
        _tweenPositionCamera.from = _CameraFl.transform.position;
        _tweenPositionCamera.to = MapCurrent._CameraPropPosi;
        _tweenPositionCamera.ResetToBeginning();
        _tweenPositionCamera.enabled = true;
        _CameraPropOrthoSizeOld = Camera.main.orthographicSize;
        _CamFiedOfViewOld = _1.fieldOfView;
        StartCoroutine(LerpAtoB(Camera.main.orthographicSize, MapCurrent._CameraPropOrthoSize, .75f, _CamFiedOfViewOld,
            UnityEngine.Random.Range(15f, 40f)));
    }

    /// <summary>
    /// Enters props mode: the start and aim buttons are hidden and every PropHolder on the map is
    /// shown so it can be chosen.
    /// </summary>
    public void ClickPropBt()
    {
        SetCamFlProps();
        _ButtonStart.SetActive(false);
        _ButtonPropDone.SetActive(true);
        foreach (var variable in _PropHolder)
        {
            variable.gameObject.SetActive(true);
        }

        _ButtonLeft.SetActive(false);
    }

    /// <summary>
    /// i grows by deltaTime/duration each frame; with duration 0.75 at 60 fps that is about 0.022
    /// per frame, roughly 45 frames. Mathf.Lerp clamps i to 1, so the last frame lands exactly on b
    /// even when i goes past 1.
    /// </summary>
    private IEnumerator LerpAtoB(float a, float b, float duration, float fiedCamA = 1, float fiedCamB = 1)
    {
        float i = 0;
        float rate = 1 / duration;
        while (i < 1)
        {
            i += Time.deltaTime * rate;

            Camera.main.orthographicSize = Mathf.Lerp(a, b, i);
            _1.fieldOfView = _2.fieldOfView = Mathf.Lerp(fiedCamA, fiedCamB, i);
            yield return null;
        }
    }

    public void UnActivePnlProp()
    {
        _PnlProp.SetActive(false);
    }

    /// <summary>
    /// Gives the chosen prop to the holder stored by GetPosiSetProp, so that call has to come
    /// first.
    /// </summary>
    public void _CrePop(Prop prop)
    {
        _PnlProp.SetActive(!_PnlProp.activeSelf);
        _PropCurrent.GetProp(prop);
        MainMenuCTL._instance.ClickButton();
    }

    /// <summary>
    /// Ignored when the pointer is over UI, so that a click on a panel does not also select the
    /// holder behind it.
    /// </summary>
    public void GetPosiSetProp(PropHolder PropPlace)
    {
        if (CheckClickUi)
        {
            return;
        }

        _PnlProp.SetActive(true);
        LevelCTL._instance.CheckShowNextBuyProp();
        MainMenuCTL._instance.PlayTweenShop(3);
        _PropCurrent = PropPlace;
        MainMenuCTL._instance.ClickButton();
    }

    /// <summary>
    /// Leaves props mode by undoing ClickPropBt and restoring the zoom and field of view saved in
    /// SetCamFlProps over 1 s. Without a prior ClickPropBt those saved values are still zero.
    /// </summary>
    public void DoneProp()
    {
        _ButtonStart.SetActive(true);
        _ButtonPropDone.SetActive(false);
        _CameraFl.SetTarGet(_StickManCurrent._TargetFollowCam);
        StartCoroutine(LerpAtoB(Camera.main.orthographicSize, _CameraPropOrthoSizeOld, 1, _1.fieldOfView,
            _CamFiedOfViewOld));
        foreach (var variable in _PropHolder)
        {
            variable.gameObject.SetActive(false);
        }

        _ButtonLeft.SetActive(true);
        MainMenuCTL._instance.ClickButton();
    }

    #endregion

    #region  Quad

    /// <summary>
    /// Returns every pooled quad first, then spawns 40 to 69 quads at depth 0 to 25 on layer 30 and
    /// another 40 to 69 at depth 25 to 50 on layer 31, each with a random spin. Positions fall
    /// inside zone, centred on posi: a zone of (100, 20) gives x within ±50 and y within ±10.
    /// </summary>
    private void InstantiateBGQuad(Vector2 posi, Vector2 zone)
    {
        RecycleQuad();

        int minGO = UnityEngine.Random.Range(40, 70);
        for (int i = 0; i < minGO; i++)
        {
            var posiRandom = posi + new Vector2(UnityEngine.Random.Range(-zone.x / 2, zone.x / 2),
                                 UnityEngine.Random.Range(-zone.y / 2, zone.y / 2));
            var posiFinalSpawner = new Vector3(posiRandom.x, posiRandom.y, UnityEngine.Random.Range(0f, 25f));

            var go = _QuadPrefabs.Spawn(ObjectPool._instance.transform, posiFinalSpawner);
            go.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
            go.layer = 30;
        }

        int maxGO = UnityEngine.Random.Range(40, 70);
        for (int i = 0; i < maxGO; i++)
        {
            var posiRandom = posi + new Vector2(UnityEngine.Random.Range(-zone.x / 2, zone.x / 2),
                                 UnityEngine.Random.Range(-zone.y / 2, zone.y / 2));
            var posiFinalSpawner = new Vector3(posiRandom.x, posiRandom.y, UnityEngine.Random.Range(25f, 50f));

            var go = _QuadPrefabs.Spawn(ObjectPool._instance.transform, posiFinalSpawner);
            go.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
            go.layer = 31;
        }
    }

    private void RecycleQuad()
    {
        _QuadPrefabs.RecycleAll();
    }

    #endregion

    #region Particle

    /// <summary>
    /// Turns the particle root off, waits 0.1 s of scaled time, then turns it on again.
    /// </summary>
    private IEnumerator _UnActiveParitcle()
    {
        _ParticleMng.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        _ParticleMng.SetActive(true);
    }

    #endregion

    #region Dame

    /// <summary>
    /// Only the latest coroutine handle is kept, and that is the one StartGame stops.
    /// </summary>
    public void ChangeSlowTime()
    {
        _CoroSlowTime = StartCoroutine(TimeChange());
    }

    /// <summary>
    /// After 0.25 s time runs at 1% speed; StartGame, ResetGame and AnimShowMainMenu put it back to
    /// 1.
    /// </summary>
    private IEnumerator TimeChange()
    {
        yield return new WaitForSeconds(0.25f);
        Time.timeScale = 0.01f;
    }

    #endregion
    
    #region Aim InMain Menu

    /// <summary>
    /// Builds the menu scene: a random background from _MapAnim, the selected figure, a random
    /// vehicle and a random prop, then launches them after 0.1 s. Setting _IsAnimMainMenuIsPlay
    /// makes AddScore ignore the collisions. Because it goes through SetPoseWhenSelectNewVehicle,
    /// the gameplay vehicle is destroyed and numPose returns to 0.
    /// </summary>
    public void AnimShowMainMenu()
    {
        Time.timeScale = 1;
        _CameraFl.SetTarGet(null);
        _CameraFl.transform.position = new Vector3(0, 4.47f, -10);
        _CameraFl.OrthoSize = 8;
        _IsAnimMainMenuIsPlay = true;

        ParentAnim.transform.position = Vector3.zero;
        foreach (GameObject variable in _MapAnim)
        {
            variable.SetActive(false);
        }

        int _IntBg = UnityEngine.Random.Range(0, _MapAnim.Count);
        _MapAnim[_IntBg].SetActive(true);

        if (_StickManMainMenu != null)
        {
            Destroy(_StickManMainMenu.gameObject);
        }

        if (_CurrentVehicleMainMenu != null)
        {
            Destroy(_CurrentVehicleMainMenu.gameObject);
        }

        foreach (var variable in _StickManPrefabs)
        {
            if (variable.ID == Func._instance.StickManCurrent)
            {
                _StickManMainMenu = Instantiate(variable, _ParentInstantiate);
                break;
            }
        }

        // The IDs and names are paired by index, so both lists must stay the same length and in
        // the same order.
        var _ListIdVehicle = new List<int>() { 13, 14, 15, 17 };
        var _ListStringVehicle = new List<string>() { "Vespa", "Moto", "Moto 2", "Truck" };

        var _RandomVehicle = UnityEngine.Random.Range(0, _ListIdVehicle.Count);
        SetPoseWhenSelectNewVehicle(_ListIdVehicle[_RandomVehicle], _ListStringVehicle[_RandomVehicle], true);
        _StickManMainMenu.transform.SetParent(ParentAnim);
        _CurrentVehicleMainMenu.transform.SetParent(ParentAnim);
        // Only background indices 0 and 1 get an offset; for any other index the group stays at
        // the origin.
        if (_IntBg == 0)
        {
            ParentAnim.transform.position = new Vector3(-30, 0, 0);
        }
        else if (_IntBg == 1)
        {
            ParentAnim.transform.position = new Vector3(-30, 11.16f, 0);
        }

        var _StringPose = Func._instance.StringNamePose(_ListStringVehicle[_RandomVehicle]);
        // numPose is 0 here because SetPoseWhenSelectNewVehicle reset it, so the menu figure takes
        // the first pose for that vehicle.
        _StickManMainMenu.SetPose(_StringPose[numPose]);

        if (_PropNowAnimMainMenu)
        {
            Destroy(_PropNowAnimMainMenu.gameObject);
        }

        _PropNowAnimMainMenu = Instantiate(_PropAnimPrefabs[UnityEngine.Random.Range(0, _PropAnimPrefabs.Count)]);
        _PropNowAnimMainMenu.transform.SetParent(ParentAnim.transform.parent);
        _PropNowAnimMainMenu.transform.position = Vector2.zero;
        if (_IntBg == 0)
        {
            _PropNowAnimMainMenu.transform.position = Vector3.zero;
        }
        else if (_IntBg == 1)
        {
            _PropNowAnimMainMenu.transform.position = new Vector3(0, 0.42f, 0.0f);
        }

        StartCoroutine(abc(_IntBg));
    }

    /// <summary>
    /// Runs after the objects are placed: the figure gets a force of 0.85, and the vehicle gets 2
    /// on background 0 and 1 on any other.
    /// </summary>
    IEnumerator abc(int Force)
    {
        yield return new WaitForSeconds(.1f);
        _StickManMainMenu._AddArowForce(UnityEngine.Random.Range(0.85f, 0.85f));
        if (Force == 0)
        {
            Force = 1;
        }
        else
        {
            Force = 0;
        }

        _CurrentVehicleMainMenu.AddForce(UnityEngine.Random.Range(1f + Force, 1f + Force));
    }

    #endregion

    /// <summary>
    /// Hides the rate panel and sets the round count back to zero, so it comes back seven finished
    /// rounds later.
    /// </summary>
    public void LaterRate()
    {
        MainMenuCTL._instance.ActivePnlRate(false);
        _CountRate = 0;
    }

    #endregion
}
