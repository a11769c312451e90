/*
 * Drives runs of the first map through the scripted commands and checks scoring, coins, missions,
 * panels and the map's hazards. Begin opens the map, optionally after unlocking and picking a
 * vehicle. Launch, QuickRun, Play and Replay build on each other to reach the end screen with a
 * stronger or weaker launch. Scores are read from Gp.AllScores and from the _TxtScore label, and
 * private state is read through Field. PlayerPrefs and Func._instance carry state across Restart,
 * so values meant to shape a run must be written before the reload that reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    static GamePlayCTL Gp => GamePlayCTL._instance;
    /// <summary>
    /// Man is read anew on each access because a reset or replay swaps in a new figure, as the
    /// tests assert with NotSame.
    /// </summary>
    static StickMan Man => Gp._StickManCurrent;
    static int Scored(ScoreEnum type) => Gp.AllScores[type];
    /// <summary>
    /// Takes the second space-separated word of the label, so "Score: 1234" gives 1234. A label
    /// without a space throws.
    /// </summary>
    static int Score => int.Parse(Text("_TxtScore").Split(' ')[1]);
    static Rigidbody Body(string name) => Find(name).GetComponent<Rigidbody>();
    static T Of<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>
    /// With a vehicle, the VehicleUnLock string is written before Restart so the reloaded game
    /// reads it. BtnVehicle#1 is then chosen once the first map is open.
    /// </summary>
    static void Begin(bool vehicle = false)
    {
        if (vehicle)
        {
            PlayerPrefs.SetString("VehicleUnLock", "0-1");
            Restart();
        }
        PlayFirstMap();
        if (vehicle) Runs("call GamePlayCTL ShowPnlVehicle", "call BtnVehicle#1 SetPoseString");
    }

    /// <summary>
    /// Holds the force bar for 0.5 s before releasing. QuickRun releases at once, which gives a
    /// much weaker launch.
    /// </summary>
    static void Launch() => Runs("call GamePlayCTL ClickForce", "wait 0.5", "call GamePlayCTL UnClick");

    /// <summary>The README's session: launch, a head blow on the ground, rest, the end screen.</summary>
    static void Play()
    {
        Begin();
        Launch();
        Runs("wait 1.2", "hit head Ground 40", "rest", "wait 4");
    }

    /// <summary>A quick run to the end screen.</summary>
    static void QuickRun() => Runs("call GamePlayCTL ClickForce", "call GamePlayCTL UnClick", "rest", "wait 3.2");

    /// <summary>From the end screen, the replay button, then a quick run.</summary>
    static void Replay()
    {
        Run("call GamePlayCTL ReplayGame");
        QuickRun();
    }

    /// <summary>
    /// Advances frames until done() holds or max frames have run, and returns the count. If done()
    /// is already true it returns 0. If done() never holds it returns max + 1, so a result below
    /// 120 with max 120 means done() held within 119 frames.
    /// </summary>
    static int Frames(Func<bool> done, int max = 3000)
    {
        int n = 0;
        while (!done() && n++ < max) Engine.Frame();
        return n;
    }

    static IEnumerable<T> Live<T>() where T : Component
    {
        // FindObjectsOfTypeAll also returns inactive objects and prefab assets. Dropping anything
        // under the prefabs keeps the inactive pooled instances in the scene while leaving out the
        // templates.
        return Resources.FindObjectsOfTypeAll<T>().Where(c => !InPrefabs(c.transform));
    }

    [Fact]
    public void ARunEndsOnTheEndScreenWithEachScoreLineTwoPercentInCoinsAndTheBestScore()
    {
        Play();
        Assert.True(Active("_PnlEndGame"));
        int score = Score;
        Assert.True(score > 0);
        // The displayed score must equal the sum of every score line. Coins are two percent
        // truncated, so a score of 1234 gives 24.68 and 24 coins. Flips are the flip score divided
        // by 100 with integer division, so 250 means 2 flips. Air time is truncated to whole
        // seconds.
        Assert.Equal(score, Gp.AllScores.Values.Sum());
        Assert.Equal("Score: " + score, Text("_TxtTotalScore"));
        Assert.Equal(Scored(ScoreEnum.Regular).ToString(), Text("_TxtDmgScore"));
        Assert.StartsWith(Scored(ScoreEnum.Air) + " (~" + (int)Man._AirTime + " Seconds)", Text("_TxtAirTimeScore"));
        Assert.Equal(Scored(ScoreEnum.Flip) + " (" + Scored(ScoreEnum.Flip) / 100 + " Flips)", Text("_TxtFlipScore"));
        Assert.Equal(Scored(ScoreEnum.BoneBreak) + " (1 Times)", Text("_TxtBoneBreakingScore"));
        Assert.False(Active("VehicleBreakRow"));
        int coins = (int)(score * 0.02f);
        Assert.Equal(coins.ToString(), Text("_TxtCoinEarns"));
        Assert.Equal(coins, Func._instance.Coin);
        Assert.Equal(coins.ToString(), Text("CoinGame"));
        Assert.Equal(score, Func._instance.GetBestScore(1));
        Assert.Equal(score.ToString(), Text("_TxtBestScore"));
    }

    [Fact]
    public void PoseButtonsWrapAroundBothWays()
    {
        Begin();
        Animator animator = Field<Animator>(Man, "_Animator");
        // Poses count 1 to 4 and wrap both ways. From Neck (1), the previous pose is Crouch (4),
        // the next returns to 1, and two more reach Handstand (3).
        Assert.Equal("1_Stand_NoVehicleNeck", animator.state);
        Run("call GamePlayCTL _PrePos");
        Assert.Equal("4_Stand_NoVehicleCrouch", animator.state);
        Run("call GamePlayCTL _NextPos");
        Assert.Equal("1_Stand_NoVehicleNeck", animator.state);
        Runs("call GamePlayCTL _NextPos", "call GamePlayCTL _NextPos");
        Assert.Equal("3_Stand_NoVehicleHandstand", animator.state);
    }

    [Fact]
    public void TheForceBarGrowsWhileHeldTurnsAtFullAndStopsOnReleaseAndTheLaunchFollowsIt()
    {
        Begin();
        ForceBar bar = Field<ForceBar>(Gp, "_forceBar");
        UISprite sprite = Field<UISprite>(bar, "_BarSprite");
        Color min = Field<Color>(bar, "_MinColor"), max = Field<Color>(bar, "_MaxColor");
        Assert.Equal(0f, bar.Value);
        Runs("call GamePlayCTL ClickForce", "wait 0.2");
        float early = bar.Value;
        Run("wait 0.1");
        Assert.True(bar.Value > early && early > 0);
        // Bar scale follows Lerp(1, 1.25, Value), so a Value of 0.4 gives 1.1. The red channel
        // follows the lerp from the min color to the max color.
        Assert.Equal(Mathf.Lerp(1f, 1.25f, bar.Value), sprite.transform.localScale.x, 3);
        Assert.Equal(Color.Lerp(min, max, bar.Value).r, sprite.color.r, 3);
        float top = 0;
        // Twelve 0.02 s samples catch a peak of 1. The lower value at the end shows the bar turns
        // back after reaching full instead of holding there.
        for (int i = 0; i < 12; i++)
        {
            Run("wait 0.02");
            top = Math.Max(top, bar.Value);
        }
        Assert.Equal(1f, top, 3);
        Assert.True(bar.Value < 1f);
        // Releasing freezes Value and launches the spine up and forward with physics on. The
        // button then reads Reset, and half a second later the bar and its scale are unchanged.
        Run("call GamePlayCTL UnClick");
        float held = bar.Value;
        Rigidbody spine = Body("spine1");
        Assert.False(spine.isKinematic);
        Assert.True(spine.velocity.x > 0 && spine.velocity.y > 0);
        Assert.Equal("Reset", Text("_TxtStart"));
        Run("wait 0.5");
        Assert.Equal(held, bar.Value);
        Assert.Equal(Mathf.Lerp(1f, 1.25f, held), sprite.transform.localScale.x, 3);
    }

    [Fact]
    public void ReleasingTheBarAgainAfterLaunchResetsTheRunAndCancelsTheCountdown()
    {
        Begin();
        Launch();
        StickMan launched = Man;
        Runs("rest", "wait 1");
        Assert.True(Active("_TxtCountDown"));
        // A release after launch, while the countdown runs, resets the run. A new unstarted figure
        // appears, the bar returns to 0 and the button reads Start. Four seconds later neither the
        // countdown nor the end screen has shown, so the old countdown was cancelled.
        Run("call GamePlayCTL UnClick");
        Assert.NotSame(launched, Man);
        Assert.False(Man._IsStart);
        Assert.Equal(0f, Field<ForceBar>(Gp, "_forceBar").Value);
        Assert.Equal("Start", Text("_TxtStart"));
        Run("wait 4");
        Assert.False(Active("_TxtCountDown"));
        Assert.False(Active("_PnlEndGame"));
        Launch();
        Assert.True(Man._IsStart);
    }

    [Fact]
    public void InstantiatedFigureOwnsEveryPart()
    {
        Begin();
        var parts = Field<Dictionary<string, StickManPart>>(Man, "_AllStickPart");
        // The figure has 14 parts. Each points back to this figure and is the same component that
        // a scene search by its name finds.
        Assert.Equal(14, parts.Count);
        Assert.All(parts.Values, p => Assert.Same(Man, p._stickMan));
        Assert.All(parts.Values, p => Assert.Same(p, Of<StickManPart>(p.name)));
    }

    [Fact]
    public void TheCountdownReplaysItsTweensAndEndsAfterThreeSecondsOfGameTimeLaterUnderSlowMotion()
    {
        Begin();
        Launch();
        UILabel label = Field<UILabel>(Gp, "_TxtCountDown");
        TweenScale scale = label.GetComponent<TweenScale>();
        Run("rest");
        float start = Time.time;
        foreach (string count in new[] { "3", "2", "1" })
        {
            // Each of 3, 2 and 1 must show with both tweens enabled and the scale at 2, correct to
            // two decimals.
            Frames(() => label.gameObject.activeSelf && label.text == count);
            Assert.True(scale.enabled && label.GetComponent<TweenPosition>().enabled);
            Assert.Equal(2f, label.transform.localScale.x, 2);
        }
        Frames(() => Active("_PnlEndGame"));
        Assert.Equal(3f, Time.time - start, 1);
        Assert.False(label.gameObject.activeSelf);

        // At timeScale 0.2 the end screen still arrives after 3 s of game time. That is 3 / 0.2 =
        // 15 s unscaled, which the 880 to 920 frame range fits at 60 frames a second.
        Runs("call GamePlayCTL ReplayGame", "call GamePlayCTL ClickForce", "call GamePlayCTL UnClick", "rest");
        Time.timeScale = 0.2f;
        start = Time.time;
        int frames = Frames(() => Active("_PnlEndGame"));
        Assert.Equal(3f, Time.time - start, 1);
        Assert.InRange(frames, 880, 920);
    }

    [Fact]
    public void AHeadBreakSlowsTimeBrieflyOnlyWhenSlowMotionIsOn()
    {
        Begin();
        Launch();
        // A 60 hit on the arm counts a bone break without slowing time. A 40 hit on the head sets
        // timeScale to 0.2, which goes back to 1 after about 0.067 s of game time.
        Run("hit armLU Ground 60");
        Assert.Equal(1, Man._TotalBoneBreak);
        Assert.Equal(1f, Time.timeScale);
        Run("hit head Ground 40");
        Assert.Equal(2, Man._TotalBoneBreak);
        Assert.Equal(0.2f, Time.timeScale);
        float start = Time.time;
        Frames(() => Time.timeScale == 1f);
        Assert.Equal(0.067f, Time.time - start, 2);

        // Switched off in the settings, a head break keeps full speed.
        Restart();
        Runs("call MainMenuCTL ActiveSetting", "call MainMenuCTL ChangeSlowOnOff");
        PlayFirstMap();
        Launch();
        Run("hit head Ground 40");
        Assert.Equal(1, Man._TotalBoneBreak);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ATornLimbScoresMoreEachTimeAndStopsGuardingAgainstTunnelling()
    {
        Begin();
        Launch();
        // Each tear scores more than the last: 375 for the first and 450 for the second, 825 in
        // total. The torn limb stops guarding against tunnelling while its neighbour armLU keeps
        // guarding, and hits on the torn limb add no regular score.
        Runs("break armLL 50000", "wait 0.05");
        Assert.Equal(375, Scored(ScoreEnum.Dismembered));
        Assert.Contains("armLL", Man.TearedParts);
        Assert.False(Of<DontGoThroughThings>("armLL").enabled);
        Assert.True(Of<DontGoThroughThings>("armLU").enabled);
        int regular = Scored(ScoreEnum.Regular);
        Run("hit armLL Ground 60");
        Assert.Equal(regular, Scored(ScoreEnum.Regular));
        Runs("break legRL 50000", "wait 0.05");
        Assert.Equal(375 + 450, Scored(ScoreEnum.Dismembered));
    }

    [Fact]
    public void AVehicleRunLaunchesBothHoldsTheRidingPoseEjectsAndScoresItsBrokenParts()
    {
        Begin(true);
        // On the vehicle the figure sits in the bike pose. Launching pushes both the vehicle body
        // and the figure, and a FixedJoint holds the arm. The figure is marked OnVehicle and the
        // eject button shows.
        Assert.Equal("1_Bike_Sit", Field<Animator>(Man, "_Animator").state);
        Launch();
        Run("wait 0.1");
        Assert.True(Body("body").velocity.x > 0);
        Assert.True(Body("spine1").velocity.x > 0);
        Assert.NotNull(Find("armLL").GetComponent<FixedJoint>());
        Assert.Equal(StickMan.Type.OnVehicle, Field<StickMan.Type>(Man, "_AnimType"));
        Assert.True(Active("_ButtonEject"));

        float up = Body("spine1").velocity.y;
        // Eject removes the joint, adds upward speed to the spine, hides the button and leaves the
        // OnVehicle state.
        Runs("call GamePlayCTL Eject", "wait 0.05");
        Assert.Null(Find("armLL").GetComponent<FixedJoint>());
        Assert.True(Body("spine1").velocity.y > up);
        Assert.False(Active("_ButtonEject"));
        Assert.NotEqual(StickMan.Type.OnVehicle, Field<StickMan.Type>(Man, "_AnimType"));

        // A 2e9 break on the front wheel scores 18250 as one vehicle part and shows the
        // vehicle-break row.
        Runs("break wheelFront 2e9", "rest", "wait 3.2");
        Assert.Equal(18250, Scored(ScoreEnum.VehicleBreak));
        Assert.True(Active("VehicleBreakRow"));
        Assert.Equal("18250 (1 Parts)", Text("_TxtVehicleBreakingScore"));
    }

    [Fact]
    public void ReplayPauseAndBackToMenuKeepTheBestScore()
    {
        Play();
        int best = Score;
        float coins = Func._instance.Coin;
        StickMan first = Man;
        // A replay clears the score label and brings a new, unstarted figure. Two pause toggles
        // stop time at 0 and restore it to 1.
        Run("call GamePlayCTL ReplayGame");
        Assert.False(Active("_PnlEndGame"));
        Assert.Equal("Score: 0", Text("_TxtScore"));
        Assert.NotSame(first, Man);
        Assert.False(Man._IsStart);
        Assert.Equal("Start", Text("_TxtStart"));

        Run("call MainMenuCTL ActivePause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("_PnlPause"));
        Run("call MainMenuCTL ActivePause");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("_PnlPause"));

        // The weaker second run must score less, so the best score for map 1 stays at the first
        // run. Coins grow by two percent of the second score, truncated.
        Runs("call GamePlayCTL ClickForce", "call GamePlayCTL UnClick", "rest", "wait 3.5");
        int second = Score;
        Assert.True(second < best);
        Assert.Equal(best, Func._instance.GetBestScore(1));
        Assert.Equal(best.ToString(), Text("_TxtBestScore"));
        Assert.Equal(coins + (int)(second * 0.02f), Func._instance.Coin);

        Run("call MainMenuCTL BackToMenu");
        Assert.False(Active("_PnlGamePlay"));
        Assert.True(Active("_PnlSelectStage"));
    }

    [Fact]
    public void EndScreenDoublesCoinsAfterAnAdGives1000AndReusesTheCoinFlight()
    {
        // Before any run there is no Get100Coin button to press.
        NoButton("call GamePlayCTL Get100Coin");
        Play();
        int earned = (int)(Score * 0.02f);
        Run("wait 3");
        // Three seconds after the run, the coin flight has finished. Its 10 pooled EffectCoin
        // instances are all inactive.
        Assert.Equal(10, Live<EffectCoin>().Count());
        Assert.DoesNotContain(Live<EffectCoin>(), c => c.gameObject.activeSelf);
        EffectCoin[] first = Live<EffectCoin>().ToArray();
        // X2Coin makes the total twice the earned coins, so 24 earned gives 48. It replays the
        // coin flight with the same 10 objects, not new ones.
        Runs("call GamePlayCTL X2Coin", "wait 0.05");
        Assert.Equal(2 * earned, Func._instance.Coin);
        Assert.False(Active("_BtnX2CoinEndGame"));
        Assert.Contains(Live<EffectCoin>(), c => c.gameObject.activeSelf && c.GetComponent<TweenPosition>().enabled);
        Run("wait 1.5");
        Assert.Equal(first, Live<EffectCoin>().ToArray());

        // Get100Coin adds 1000. Afterwards both buttons are gone and a second later the total is
        // unchanged, so neither reward can be taken twice.
        Run("call GamePlayCTL Get100Coin");
        Assert.Equal(2 * earned + 1000, Func._instance.Coin);
        Assert.False(Active("_BtnGet1000Coin"));
        NoButton("call GamePlayCTL X2Coin");
        NoButton("call GamePlayCTL Get100Coin");
        Run("wait 1");
        Assert.Equal(2 * earned + 1000, Func._instance.Coin);
    }

    [Fact]
    public void TheSeventhRunOpensTheRatePanelLaterResetsTheCountRatingStopsIt()
    {
        Begin();
        // QuickRun plus five replays make six runs without the rate panel, and the seventh run
        // opens it. After LaterRate the count starts again, so runs 8 to 13 stay quiet and run 14
        // opens it. Rating sets IsRate, after which run 15 shows no panel.
        QuickRun();
        for (int run = 2; run <= 6; run++) Replay();
        Assert.False(Active("_Pnlrate"));
        Replay();
        Assert.True(Active("_Pnlrate"));
        Run("call GamePlayCTL LaterRate");
        Assert.False(Active("_Pnlrate"));
        for (int run = 8; run <= 13; run++) Replay();
        Assert.False(Active("_Pnlrate"));
        Replay();
        Assert.True(Active("_Pnlrate"));
        Run("call MainMenuCTL RateEndGame");
        Assert.True(Func._instance.IsRate);
        Assert.False(Active("_Pnlrate"));
        Replay();
        Assert.False(Active("_Pnlrate"));
    }

    static void Mission(string goal, float end, bool oneTime = false, string part = "")
    {
        // Writes the mission to PlayerPrefs and then restarts, so the reloaded game reads it. The
        // current count starts at 0, and -1 marks the mission as not one-time.
        PlayerPrefs.SetString("MissionSaveName", goal);
        PlayerPrefs.SetFloat("MissionSaveEndCount", end);
        PlayerPrefs.SetFloat("MissionSaveCurrentCount", 0);
        PlayerPrefs.SetInt("OneTimeMission", oneTime ? 1 : -1);
        PlayerPrefs.SetString("PartBreakBoneMission", part);
        Restart();
    }

    [Fact]
    public void EachMissionGoalCountsFromARun()
    {
        // A target of 100000 is not reached, so the count read after the end screen is the raw
        // progress from one run. Each run is a launch and a head hit, plus any extra commands.
        void Check(string goal, string part, bool vehicle, Func<int> expected, params string[] extra)
        {
            Mission(goal, 100000, false, part);
            Begin(vehicle);
            Launch();
            Runs("wait 1.2", "hit head Ground 40");
            Runs(extra);
            Runs("rest", "wait 3.5");
            Assert.True(Active("_PnlEndGame"));
            Assert.Equal(expected(), (int)Func._instance.MissionSaveCurrentCount);
        }
        // Score-based goals count the run's total, except that ScoreWithoutVehicle counts 0 on a
        // vehicle. Air counts 1 and Flips counts the flip score / 100. VehicleParts counts 2 for
        // the two broken wheels. Bones counts the head and the leg as 2, or 1 when the goal names
        // one body part.
        Check("Score", "", false, () => Score);
        Check("ScoreWithoutVehicle", "", false, () => Score);
        Check("ScoreWithoutVehicle", "", true, () => 0);
        Check("Air", "", false, () => 1);
        Check("Flips", "", false, () => Scored(ScoreEnum.Flip) / 100);
        Check("VehicleParts", "", true, () => 2, "break wheelFront 2e9", "break wheelBack 2e9");
        Check("Velocity", "", true, () => Gp._VehicleMisison);
        Assert.True(Gp._VehicleMisison > 0);
        Check("Bones", "", false, () => 2, "hit legLU Ground 60");
        Check("Bones", "Head", false, () => 1, "hit legLU Ground 60");
        Check("Bones", "Leg", false, () => 1, "hit legLU Ground 60");
    }

    [Fact]
    public void ReachingTheTargetShowsReceiveWhichPaysOnceRaisesTheRewardRollsANewMissionAndOffersTheDouble()
    {
        // A target of 7 is reached by any scoring run. The Receive button shows within 119 frames
        // and the fill hides within 59 frames, then comes back by 2.5 s.
        Mission("Score", 7);
        Play();
        MissionSet set = MissionSet._instance;
        GameObject receive = Field<GameObject>(set, "BtnReceive"), fill = Field<UI2DSprite>(set, "_ImgFill").gameObject;
        Assert.True(Frames(() => receive.activeSelf, 120) < 120);
        Assert.True(Frames(() => !fill.activeSelf, 60) < 60);
        Run("wait 2.5");
        Assert.True(fill.activeSelf);
        float coins = Func._instance.Coin;

        // Receive pays 10 coins, raises the next reward to 20 and clears the count. The target
        // stays 7 until about 1.1 s later, when a new mission replaces it.
        Run("call MissionSet Receive");
        Assert.Equal(coins + 10, Func._instance.Coin);
        Assert.Equal(20, Func._instance.CoinGetAfterCompleteMission);
        Assert.Equal(0, Func._instance.MissionSaveCurrentCount);
        Assert.False(receive.activeSelf);
        Assert.Equal(7, Func._instance.MissionSaveEndCount);
        Run("wait 1.1");
        Assert.NotEqual(7, Func._instance.MissionSaveEndCount);

        // The double button shows the 10 just paid. After a rewarded ad it adds another 10, for 20
        // in total, and then hides.
        GameObject x2 = Field<GameObject>(set, "BtnX2CoinCompleteMission");
        Assert.True(x2.activeSelf);
        Assert.Equal("10", Field<UILabel>(set, "_TxtX2Coin").text);
        Assert.Contains("Rewarded ad watched", Printed("call MissionSet ClickX2Coin"));
        Assert.Equal(coins + 20, Func._instance.Coin);
        Assert.False(x2.activeSelf);
    }

    [Fact]
    public void AOneTimeMissionFallingShortStartsAgainFromZero()
    {
        // One-time mission with a target out of reach. After the end screen the count briefly
        // equals the run's score, then resets to 0 within 1.2 s. No Receive button shows and no
        // coins are paid.
        Mission("Score", 100000, true);
        Begin();
        Launch();
        Runs("rest", "wait 3.1");
        Assert.Equal(Score, Func._instance.MissionSaveCurrentCount);
        Run("wait 1.2");
        Assert.Equal(0, Func._instance.MissionSaveCurrentCount);
        Assert.False(Field<GameObject>(MissionSet._instance, "BtnReceive").activeSelf);
        float coins = Func._instance.Coin;
        NoButton("call MissionSet Receive");
        Assert.Equal(coins, Func._instance.Coin);
    }

    [Fact]
    public void ArrowsFlyAtTheFigureAndWoundItAndThePoolReusesArrowsAndQuads()
    {
        Begin();
        // Counts Quad(Clone) objects, including inactive ones unless live is set. The count must
        // stay between 80 and 138 at start and again after the map reopens, so the pool does not
        // keep growing.
        int Quads(bool live) => Resources.FindObjectsOfTypeAll<GameObject>().Count(g => g.name == "Quad(Clone)" && (!live || g.activeInHierarchy));
        Assert.InRange(Quads(true), 80, 138);
        BowTurret bow = Of<BowTurret>("BowTurret");
        Run("wait 0.05");
        Assert.Equal(2, Field<int>(bow, "_NumArrowCanShot"));
        ArrowShotZone zone = Of<ArrowShotZone>("ArrowZone");
        List<Arrow> arrows = Field<List<Arrow>>(zone, "_AllArrow");
        Vector3 target = Field<Transform>(zone, "_TargetZone").position;
        // Before launch the bow holds 2 shots, and every arrow waits within 1 on x and 0.5 on y of
        // the target zone.
        Assert.All(arrows, a => Assert.True(Mathf.Abs(a.transform.position.x - target.x) <= 1 && Mathf.Abs(a.transform.position.y - target.y) <= 0.5f));
        Launch();
        Assert.DoesNotContain(arrows, a => Field<bool>(a, "_isFlying"));
        // Launching alone fires nothing. Once spine1 enters the zone, the zone's collider switches
        // off and every arrow flies.
        Runs("trigger spine1 ArrowZone", "wait 0.6");
        Assert.False(Of<Collider>("ArrowZone").enabled);
        Assert.All(arrows, a => Assert.True(Field<bool>(a, "_isFlying")));
        int regular = Scored(ScoreEnum.Regular);
        // An arrow hitting spine2 adds 300 regular score and attaches with a FixedJoint.
        Run("trigger Arrow(Clone) spine2");
        Assert.Equal(regular + 300, Scored(ScoreEnum.Regular));
        Assert.NotNull(Find("Arrow(Clone)").GetComponent<FixedJoint>());

        var shot = new HashSet<Arrow>(arrows);
        // The reset keeps the same 3 arrow objects. It takes off their joints, makes them
        // kinematic and leaves them where they are, while the bow stays at 0 shots.
        Run("call GamePlayCTL UnClick");
        Assert.Equal(3, arrows.Count);
        Assert.All(arrows, a => Assert.Contains(a, shot));
        Vector3[] placed = arrows.Select(a => a.transform.position).ToArray();
        Run("wait 1");
        Vector3[] later = arrows.Select(a => a.transform.position).ToArray();
        Assert.All(arrows, a => Assert.True(a.GetComponent<FixedJoint>() == null && a.GetComponent<Rigidbody>().isKinematic));

        Assert.Equal(0, Field<int>(bow, "_NumArrowCanShot"));
        Runs("call MainMenuCTL ActivePause", "call MainMenuCTL BackToMenu", "call BtnLevel#0 Click");
        Assert.InRange(Quads(true), 80, 138);
        Assert.InRange(Quads(false), 80, 138);
        Assert.Equal(placed, later);
    }

    [Fact]
    public void BombsGoOffOnAHardHitPushAndWoundTheFigureSetOffTheNextBombAndGo()
    {
        Begin();
        Launch();
        Bomb bomb = Of<Bomb>("Bomb"), bomb2 = Of<Bomb>("Bomb2");
        ParticleSystem Blast(Bomb b) => Field<ParticleSystem>(b, "_blowParticles");
        // A 5 hit leaves the bomb alone. A 20 hit sets it off after a delay, since the foot's hit
        // sound is still silent right after the hit.
        Runs("rest", "hit Bomb spine1 5", "wait 0.3");
        Assert.False(Blast(bomb).isPlaying);
        Run("hit Bomb spine1 20");
        AudioSource footHit = Field<RandomAudio>(Of<StickManPart>("footR"), "_SoundBodyHit").GetComponent<AudioSource>();
        Assert.Null(footHit.lastOneShot);
        Run("wait 0.3");
        // Once it goes off, the blast plays, the bomb's collider is disabled, the figure is pushed
        // and the foot sound plays. The second bomb follows 0.3 s later, and by 2 s both bombs
        // compare equal to null.
        Assert.True(Blast(bomb).isPlaying);
        Assert.False(Field<GameObject>(bomb, "_BombChild").GetComponent<Collider>().enabled);
        Assert.True(Body("spine1").velocity.magnitude > 0);
        Assert.NotNull(footHit.lastOneShot);
        Run("wait 0.3");
        Assert.True(Blast(bomb2).isPlaying);
        Run("wait 2");
        Assert.True(bomb == null && bomb2 == null);
        Vector3 pushed = Body("spine1").velocity;

        // Each bomb goes off once, whichever is hit first: the figure takes the same blasts.
        Restart();
        Begin();
        Launch();
        Runs("rest", "hit Bomb spine1 5", "hit Bomb2 spine1 20", "wait 2.6");
        Assert.Equal(pushed.x, Body("spine1").velocity.x, 1);
        Assert.Equal(pushed.y, Body("spine1").velocity.y, 1);
    }

    [Fact]
    public void SawLeverBouncySteamAndConveyorActOnThePartTheyTouch()
    {
        // Saw, lever, bouncy pad, steam and conveyor are each hit in turn, with a rest between
        // them so the checks on velocity start from a still figure.
        Begin();
        Launch();
        Rigidbody arm = Body("armLU"), spine = Body("spine1");
        int regular = Scored(ScoreEnum.Regular);
        Vector3 armBefore = arm.velocity;
        Run("hit armLU Saw 10");
        // A saw hit adds 2 * 35 = 70 regular score and changes the arm's speed and spin.
        Assert.Equal(regular + 2 * 35, Scored(ScoreEnum.Regular));
        Assert.NotEqual(armBefore, arm.velocity);
        Assert.NotEqual(0f, arm.angularVelocity.z);

        Run("rest");
        Runs("hit spine1 Lever 10", "wait 0.1");
        Vector3 pushed = spine.velocity;
        Assert.True(pushed.x > 0);
        Assert.True(Of<TweenRotation>("Lever").enabled);
        // A second lever hit adds no push, so the velocity stays as the first hit left it.
        Runs("hit spine1 Lever 10", "wait 0.1");
        Assert.Equal(pushed, spine.velocity);

        // The bouncy pad sets x to -400 at once. After 0.2 s the velocity reaches -1200 on x and
        // 150 on y.
        Runs("rest", "hit spine1 Bouncy 10");
        Assert.Equal(-400f, spine.velocity.x, 1);
        Run("wait 0.2");
        Assert.Equal(-1200f, spine.velocity.x, 1);
        Assert.Equal(150f, spine.velocity.y, 1);

        // Steam sets y to 150 and leaves x at 0. The conveyor then sets the velocity to exactly
        // (5, 0, 0).
        Runs("rest", "trigger spine1 Steam", "wait 0.2");
        Assert.Equal(150f, spine.velocity.y, 1);
        Assert.Equal(0f, spine.velocity.x, 3);

        Run("hit spine1 Conveyor 5");
        Assert.Equal(new Vector3(5, 0, 0), spine.velocity);
    }

    [Fact]
    public void WallsSpinnersBoostsAndGroundActOnTheVehicleAndFigure()
    {
        Begin(true);
        // Bricks stay unconstrained when hit by the ground. A hit from the figure freezes their X
        // and Y rotation.
        Rigidbody[] bricks = Find("BrickWall").GetComponentsInChildren<Rigidbody>();
        Run("hit Brick Ground 5");
        Assert.All(bricks, b => Assert.Equal(default(RigidbodyConstraints), b.constraints));
        Run("hit Brick spine1 5");
        Assert.All(bricks, b => Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY, b.constraints));
        // The spinner turns at 3 around z. The chain ball's x and y angles are cleared on the next
        // frame while z = 45 is kept.
        Assert.Equal(new Vector3(0, 0, 3), Body("SpinningBody").angularVelocity);
        Find("ChainBall").transform.eulerAngles = new Vector3(20, 10, 45);
        Run("wait 0.02");
        Assert.Equal(new Vector3(0, 0, 45), Find("ChainBall").transform.eulerAngles);

        Launch();
        Run("wait 0.3");
        Rigidbody body = Body("body");
        // Measures the change in the vehicle's x speed over 0.2 s. The unassisted drive is
        // subtracted, so a boost on the rear wheel must add 1000 × 5.5 / 40 / 60 ≈ 2.29 and a
        // ground hit 100 × 5.5 / 40 / 60 ≈ 0.229. A boost touched by the figure adds nothing.
        float Gain(params string[] lines)
        {
            float before = body.velocity.x;
            Runs(lines);
            Run("wait 0.2");
            return body.velocity.x - before;
        }
        float drive = Gain();
        Assert.Equal(1000 * 5.5f / 40 / 60, Gain("trigger wheelBack SpeedBoost") - drive, 2);
        Assert.Equal(drive, Gain("trigger spine1 SpeedBoost"), 3);
        Assert.Equal(100 * 5.5f / 40 / 60, Gain("hit body Ground 5") - drive, 2);
    }

    [Fact]
    public void GroundDustHitSoundsSpawnerAndSlowOnHit()
    {
        Begin();
        Run("wait 0.15");
        ParticleSystem dust = Of<ParticleSystem>("dust");
        int emitted = dust.emitted;
        // The dust emits only for a hit of 27, not 20, and a piston hit raises it too. The hit
        // sound plays its clip only for a 15 hit, not a 5 hit.
        Run("hit footL Ground 20");
        Assert.Equal(emitted, dust.emitted);
        Run("hit footL Ground 27");
        Assert.True(dust.emitted > emitted);
        emitted = dust.emitted;
        Run("hit footL Piston 27");
        Assert.True(dust.emitted > emitted);

        AudioSource sound = Of<AudioSource>("HitSound");
        Run("hit spine1 HitSound 5");
        Assert.Null(sound.lastOneShot);
        Run("hit spine1 HitSound 15");
        Assert.Equal("sound", sound.lastOneShot.name);

        // The spawner stays empty until launch. It holds three falling bodies 2.1 s later.
        Transform spawner = Find("Spawner").transform;
        Assert.Equal(0, spawner.childCount);
        Launch();
        Run("wait 2.1");
        Assert.Equal(3, spawner.childCount);
        Assert.All(Find("Spawner").GetComponentsInChildren<Rigidbody>(), b => Assert.True(b.velocity.y < 0));

        // SlowOnHit does not act at once: time runs at full speed for 0.2 s, then drops to 0.01 by
        // 0.3 s.
        Runs("hit footL SlowOnHit 5", "wait 0.2");
        Assert.Equal(1f, Time.timeScale);
        Run("wait 0.1");
        Assert.Equal(0.01f, Time.timeScale);
    }
}
