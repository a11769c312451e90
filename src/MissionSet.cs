/*
 * Runs one saved mission at a time: it picks a random goal with a random target, keeps it in the
 * shared Func._instance save fields, shows its localized text and a progress bar, and pays the
 * coin reward. Start restores the saved mission or creates a new one. StartFillRun animates the
 * pre-run panel, and SetEndMission runs FillRun, which animates the menu bar and shows the Receive
 * button once the target is reached. Receive pays the reward, raises the next one, resets progress
 * and schedules CreateNewMission. ClickX2Coin offers a rewarded ad for a second payment.
 * SetTxtMission reads OneTimeMission and PartBreakBoneMission, so both must be set before it runs.
 */
using System.Linq;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine;
using LormeTix.Bridge;

public class MissionSet: MonoBehaviour
{
    /// <summary>
    /// Set in Start to the last instance that started.
    /// </summary>
    public static MissionSet _instance;
    /// <summary>
    /// The _TxtMission and _TxtCount labels belong to the menu panel, and the StartGame labels
    /// belong to the panel shown at the start of a run.
    /// </summary>
    [SerializeField] private UILabel _TxtMission, _TxtCount, _TxtRewardCoin, _TxtMissionStartGame, _TxtCountStartGame;
    [SerializeField] private UI2DSprite _ImgFill, _ImgFillStart;
    [SerializeField] private GameObject BtnX2CoinCompleteMission, BtnReceive;
    [SerializeField] private UILabel _TxtX2Coin;
    [SerializeField] private TweenScale _PnlMissionStart;
    [SerializeField] private UISprite _SpriteCoin;
    /// <summary>
    /// Resolved from the saved name. If no enum name matches, it keeps whatever value it already
    /// held.
    /// </summary>
    public GoalType _MissionType;

    private void Start()
    {
        _instance = this;
        // A non-empty saved name means a mission is already in progress, so it is restored instead
        // of replaced.
        if (Func._instance.MissionSaveName != string.Empty)
        {
            // Finds the enum value by comparing each member's ToString with the saved name, which
            // is the string CreateNewMission stores.
            List<GoalType> l = System.Enum.GetValues(typeof(GoalType)).Cast<GoalType>().ToList();
            foreach (var val in l)
            {
                if (val.ToString() == Func._instance.MissionSaveName)
                {
                    _MissionType = val;
                    break;
                }
            }
            SetTxtMission(_MissionType, (int)Func._instance.MissionSaveCurrentCount, (int)Func._instance.MissionSaveEndCount);
        }
        else
        {
            CreateNewMission();
        }

        _ImgFill.fillAmount = Func._instance.MissionSaveCurrentCount / Func._instance.MissionSaveEndCount;
        // A one-time mission must be finished within a single run, so the menu bar starts empty
        // whatever the stored progress is.
        if (Func._instance.OneTimeMission == 1)
        {
            _ImgFill.fillAmount = 0;
        }
    }

    public void SetTextLanguagleMission()
    {
        // Re-resolves the saved type and re-renders both labels with the current GameLanguage
        // strings. Unlike Start, it does not check for an empty saved name.
        List<GoalType> l = System.Enum.GetValues(typeof(GoalType)).Cast<GoalType>().ToList();
        foreach (var val in l)
        {
            if (val.ToString() == Func._instance.MissionSaveName)
            {
                _MissionType = val;
                break;
            }
        }
        SetTxtMission(_MissionType, (int)Func._instance.MissionSaveCurrentCount, (int)Func._instance.MissionSaveEndCount);
    }

    public void StartFillRun()
    {
        // Restarts the panel tween from its beginning so the panel slides in again even if it was
        // shown before.
        _PnlMissionStart.ResetToBeginning();
        _PnlMissionStart.PlayForward();
        StartCoroutine(FillRunStartGame());
    }

    /// <summary>
    /// Animates the pre-run bar from its current fill to the saved progress ratio, then hides the
    /// panel again after one second.
    /// </summary>
    IEnumerator FillRunStartGame()
    {
        if (Func._instance.OneTimeMission == 1)
        {
            _ImgFillStart.fillAmount = 0;
            _TxtCountStartGame.text = Func._instance.MissionSaveCurrentCount + "/" + Func._instance.MissionSaveEndCount;
        }

        // Target fill. The step below moves toward it from the fill the bar already shows.
        float amount = Func._instance.MissionSaveCurrentCount / Func._instance.MissionSaveEndCount;
        float amountDf = _ImgFillStart.fillAmount;

        float time = 1;
        _TxtCountStartGame.text = Func._instance.MissionSaveCurrentCount + "/" + Func._instance.MissionSaveEndCount;
        _TxtRewardCoin.text = Func._instance.CoinGetAfterCompleteMission.ToString();
        _ImgFillStart.color = Color.green;
        // Steps every 0.04 s for about one second, which is roughly 25 steps. Each step adds a
        // 25th of the gap, so a bar at 0.1 heading for 0.3 grows by 0.008 per step.
        while (time > 0)
        {
            yield return new WaitForSeconds(0.04f);
            time -= 0.04f;
            _ImgFillStart.fillAmount += (amount - amountDf) / 25;
        }
        // Snaps to the exact target, because float rounding can leave the stepped fill slightly
        // off.
        _ImgFillStart.fillAmount = amount;
        yield return new WaitForSeconds(1);
        _PnlMissionStart.ResetToBeginning();
        _PnlMissionStart.PlayReverse();
    }

    /// <summary>
    /// Runs after a game ends through SetEndMission. It hides both payout buttons while the menu
    /// bar animates exactly as in FillRunStartGame.
    /// </summary>
    IEnumerator FillRun()
    {
        BtnX2CoinCompleteMission.gameObject.SetActive(false);
        BtnReceive.gameObject.SetActive(false);

        if (Func._instance.OneTimeMission == 1)
        {
            _ImgFill.fillAmount = 0;
            _TxtCount.text = Func._instance.MissionSaveCurrentCount + "/" + Func._instance.MissionSaveEndCount;
        }

        float amount = Func._instance.MissionSaveCurrentCount / Func._instance.MissionSaveEndCount;
        float amountDf = _ImgFill.fillAmount;

        float time = 1;
        _TxtCount.text = Func._instance.MissionSaveCurrentCount + "/" + Func._instance.MissionSaveEndCount;
        _TxtRewardCoin.text = Func._instance.CoinGetAfterCompleteMission.ToString();
        _ImgFill.color = Color.green;
        while (time > 0)
        {
            yield return new WaitForSeconds(0.04f);
            time -= 0.04f;
            _ImgFill.fillAmount += (amount - amountDf) / 25;
        }
        _ImgFill.fillAmount = amount;
        // Target reached: show Receive and blink the bar four times, 0.3 s off and 0.3 s on each
        // time, about 2.4 s in all.
        if (Func._instance.MissionSaveCurrentCount >= Func._instance.MissionSaveEndCount)
        {
            BtnReceive.gameObject.SetActive(true);
            for (int i = 0; i < 4; i++)
            {
                yield return new WaitForSeconds(0.3f);
                _ImgFill.gameObject.SetActive(false);
                yield return new WaitForSeconds(0.3f);
                _ImgFill.gameObject.SetActive(true);
            }
        }
        else
        {
            // An unfinished one-time mission loses its progress, but only after the count text
            // above has already shown that progress.
            if (Func._instance.OneTimeMission == 1)
            {
                Func._instance.MissionSaveCurrentCount = 0;
            }
        }
    }

    /// <summary>
    /// Pays the current reward through SetCoin with a negated amount, then adds 10 to the reward
    /// for the next mission.
    /// </summary>
    public void Receive()
    {
        MainMenuCTL._instance.SetCoin(-Func._instance.CoinGetAfterCompleteMission, 0f);
        MainMenuCTL._instance.StartAnimCoin(_SpriteCoin.transform.position, false, Vector2.zero);
        Func._instance.CoinGetAfterCompleteMission += 10;
        Func._instance.MissionSaveCurrentCount = 0;
        // The reward has already been raised, so subtracting 10 shows the amount just paid, for
        // example 60 after a 50 reward becomes 60.
        _TxtX2Coin.text = (Func._instance.CoinGetAfterCompleteMission - 10).ToString();
        // Invoke calls the method by name one second later, so the string must match
        // CreateNewMission exactly.
        Invoke("CreateNewMission", 1);
        BtnReceive.gameObject.SetActive(false);
        // Swaps Receive for the double-coin button so the reward cannot be claimed twice from the
        // same button.
        BtnX2CoinCompleteMission.gameObject.SetActive(true);
    }

    public void SetEndMission()
    {
        StartCoroutine(FillRun());
    }

    /// <summary>
    /// Rolls a random target for every candidate, picks one entry, and writes its type, one-time
    /// flag, target and body part into the save fields. MissionSaveCurrentCount is not reset here.
    /// Receive does that before scheduling this method.
    /// </summary>
    private void CreateNewMission()
    {
        // Random.Range with int arguments excludes its upper bound, so Range(1,11)*2000 gives 2000
        // to 20000 in steps of 2000. The one-time Bones entry gives 1 + (1..9 − 1)·4, which is 1,
        // 5 and so on up to 33. The Velocity entry gives 20 to 110.
        var missionList = new List<MissionListCon>()
        {
            new MissionListCon(GoalType.Score, true, UnityEngine.Random.Range(1,11) * 2000),
            new MissionListCon(GoalType.Score, false, UnityEngine.Random.Range(1,11) * 10000),

            new MissionListCon(GoalType.ScoreWithoutVehicle, true, UnityEngine.Random.Range(1,11) * 2000),
            new MissionListCon(GoalType.ScoreWithoutVehicle, false, UnityEngine.Random.Range(1,11) * 10000),

            new MissionListCon(GoalType.Air, true, UnityEngine.Random.Range(2,7)),
            new MissionListCon(GoalType.Air, false, UnityEngine.Random.Range(1,6) * 5),

            new MissionListCon(GoalType.Flips, true, UnityEngine.Random.Range(1,6)),
            new MissionListCon(GoalType.Flips, false, UnityEngine.Random.Range(1,11) * 3),

            new MissionListCon(GoalType.VehicleParts, true, UnityEngine.Random.Range(1,9)),
            new MissionListCon(GoalType.VehicleParts, false, UnityEngine.Random.Range(1,10) * 10),

            new MissionListCon(GoalType.Velocity, true, (UnityEngine.Random.Range(1,11) + 1) * 10),

            new MissionListCon(GoalType.Bones, true, (1 + (UnityEngine.Random.Range(1,10) - 1) * 4) ),
            new MissionListCon(GoalType.Bones, false, UnityEngine.Random.Range(1,11) * 20),

            new MissionListCon(GoalType.Bones, true, UnityEngine.Random.Range(1,6) * 2, "Leg"),
            new MissionListCon(GoalType.Bones, false, UnityEngine.Random.Range(1,6) * 20, "Leg"),

            new MissionListCon(GoalType.Bones, true, UnityEngine.Random.Range(1,6) * 2, "Arm"),
            new MissionListCon(GoalType.Bones, false, UnityEngine.Random.Range(1,6) * 20, "Arm"),

            new MissionListCon(GoalType.Bones, true, UnityEngine.Random.Range(1,6) * 2, "Spine"),
            new MissionListCon(GoalType.Bones, false, UnityEngine.Random.Range(1,6) * 20, "Spine"),

            new MissionListCon(GoalType.Bones, true, UnityEngine.Random.Range(1,6) * 2, "Head"),
            new MissionListCon(GoalType.Bones, false, UnityEngine.Random.Range(1,6) * 20, "Head"),
        };

        MissionListCon item;
        // While one vehicle or none is unlocked, VehicleParts and Velocity entries are redrawn.
        // The other 18 entries can always be picked, so the loop ends.
        while (true)
        {
            item = missionList[UnityEngine.Random.Range(0, missionList.Count)];
            if (Func._instance.VehicleUnLock.Count <= 1 && (item.Type == GoalType.VehicleParts || item.Type == GoalType.Velocity))
            {
                continue;
            }
            break;
        }
        _MissionType = item.Type;
        Func._instance.MissionSaveName = _MissionType.ToString();
        // The one-time flag is stored as 1 or −1, and only the value 1 is tested elsewhere.
        Func._instance.OneTimeMission = item.IsOneTime ? 1 : -1;
        Func._instance.MissionSaveEndCount = item.EndMissionCount;
        // Must be set before SetTxtMission, because the Bones text reads it.
        Func._instance.PartBreakBoneMission = item.NameBreak;
        SetTxtMission(_MissionType, Func._instance.MissionSaveCurrentCount, Func._instance.MissionSaveEndCount);

        _ImgFill.fillAmount = 0;
    }

    /// <summary>
    /// Builds a format string from localized words with a {0} slot, appending "atonce" for one-time
    /// missions, and writes the result to both mission labels. A type not handled by the switch
    /// leaves both labels unchanged.
    /// </summary>
    private void SetTxtMission(GoalType type, float CountNow, float EndCount)
    {
        string str = string.Empty;
        switch (type)
        {
            case GoalType.Score:
                if (Func._instance.OneTimeMission == 1)
                {
                    str = GameLanguage.gameTexts.getText("Get") + " {0} " + GameLanguage.gameTexts.getText("Points") + " " + GameLanguage.gameTexts.getText("atonce");
                }
                else
                {
                    str = GameLanguage.gameTexts.getText("Get") + " {0} " + GameLanguage.gameTexts.getText("Points"); ;
                }
                _TxtMissionStartGame.text = _TxtMission.text = string.Format(str, EndCount);
                break;
            case GoalType.Bones:
                if (Func._instance.OneTimeMission == 1)
                {
                    str = GameLanguage.gameTexts.getText("Break") + " {0} " + GameLanguage.gameTexts.getText("bones") + " " + GameLanguage.gameTexts.getText("atonce");
                }
                else
                {
                    str = GameLanguage.gameTexts.getText("Break") + " {0} " + GameLanguage.gameTexts.getText("bones"); ;
                }
                // For bone missions the slot holds the count followed by the localized body part
                // name, for example "10 " plus the text for "Leg".
                _TxtMissionStartGame.text = _TxtMission.text = string.Format(str, EndCount + " " + GameLanguage.gameTexts.getText(Func._instance.PartBreakBoneMission));
                break;
            case GoalType.Flips:
                if (Func._instance.OneTimeMission == 1)
                {
                    str = GameLanguage.gameTexts.getText("Do") + " {0} " + GameLanguage.gameTexts.getText("flips") + " " + GameLanguage.gameTexts.getText("atonce");
                }
                else
                {
                    str = GameLanguage.gameTexts.getText("Do") + " {0} " + GameLanguage.gameTexts.getText("flips"); ;
                }
                _TxtMissionStartGame.text = _TxtMission.text = string.Format(str, EndCount);
                break;
            case GoalType.Air:
                if (Func._instance.OneTimeMission == 1)
                {
                    str = GameLanguage.gameTexts.getText("Hold") + " {0} " + GameLanguage.gameTexts.getText("seconds") + " " + GameLanguage.gameTexts.getText("atonce");
                }
                else
                {
                    str = GameLanguage.gameTexts.getText("Hold") + " {0} " + GameLanguage.gameTexts.getText("seconds"); ;
                }
                _TxtMissionStartGame.text = _TxtMission.text = string.Format(str, EndCount);
                break;
            case GoalType.VehicleParts:
                if (Func._instance.OneTimeMission == 1)
                {
                    str = GameLanguage.gameTexts.getText("Break") + " {0} " + GameLanguage.gameTexts.getText("vehicleparts") + " " + GameLanguage.gameTexts.getText("atonce");
                }
                else
                {
                    str = GameLanguage.gameTexts.getText("Break") + " {0} " + GameLanguage.gameTexts.getText("vehicleparts"); ;
                }
                _TxtMissionStartGame.text = _TxtMission.text = string.Format(str, EndCount);
                break;
            case GoalType.ScoreWithoutVehicle:
                if (Func._instance.OneTimeMission == 1)
                {
                    str = GameLanguage.gameTexts.getText("Get") + " {0} " + GameLanguage.gameTexts.getText("pointswithoutvehicle") + " " + GameLanguage.gameTexts.getText("atonce");
                }
                else
                {
                    str = GameLanguage.gameTexts.getText("Get") + " {0} " + GameLanguage.gameTexts.getText("pointswithoutvehicle"); ;
                }
                _TxtMissionStartGame.text = _TxtMission.text = string.Format(str, EndCount);
                break;
            case GoalType.Velocity:
                if (Func._instance.OneTimeMission == 1)
                {
                    str = GameLanguage.gameTexts.getText("Reach") + " {0} " + GameLanguage.gameTexts.getText("velocity") + " " + GameLanguage.gameTexts.getText("atonce");
                }
                else
                {
                    str = GameLanguage.gameTexts.getText("Reach") + " {0} " + GameLanguage.gameTexts.getText("velocity"); ;
                }
                _TxtMissionStartGame.text = _TxtMission.text = string.Format(str, EndCount);
                break;
            default:
                break;
        }

        // Only the menu count label is updated here. The pre-run count label is set by
        // FillRunStartGame.
        _TxtCount.text = CountNow + "/" + EndCount;
    }

    /// <summary>
    /// Offers a rewarded ad whose listener pays the same amount again and hides the button.
    /// </summary>
    public void ClickX2Coin()
    {
        UnityEvent _OnEvent = new UnityEvent();
        _OnEvent.AddListener(delegate
        {
            // The reward was raised by 10 in Receive, so subtracting 10 gives the amount that was
            // just paid.
            MainMenuCTL._instance.SetCoin(-(Func._instance.CoinGetAfterCompleteMission - 10), 0);

            BtnX2CoinCompleteMission.gameObject.SetActive(false);
        });

        // The listener is handed to BridgeController with a null second argument.
        BridgeController.instance.ShowRewardedAd(_OnEvent, null);
    }
}
/// <summary>
/// Holds one candidate mission for CreateNewMission. Its values are fixed once constructed.
/// </summary>
public class MissionListCon
{
    /// <summary>
    /// nameBreak names the body part for part-specific Bones missions and is stored as
    /// PartBreakBoneMission when the entry is picked.
    /// </summary>
    public MissionListCon(GoalType type, bool oneTime, int endMissionCount, string nameBreak = "")
    {
        Type = type;
        IsOneTime = oneTime;
        EndMissionCount = endMissionCount;
        NameBreak = nameBreak;
    }
    public GoalType Type { get; private set; }
    public bool IsOneTime { get; private set; }
    public int EndMissionCount { get; private set; }
    public string NameBreak { get; private set; }
}
