// Jobs 1 (start), 2 (settings), 3 (language), 12 (map suggestion), 13 (coin shop and packs) and
// 14 (cross-promotion), driven from the menu through the example's scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using CrossPromotion;
using LormeTix.Bridge;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// F and Gp are re-read from the singletons on every access, so after Restart they return
    /// whatever instances the reloaded scene has set, not the ones from before the reload.
    /// </summary>
    static Func F => Func._instance;
    static GamePlayCTL Gp => GamePlayCTL._instance;

    /// <summary>Reopens the game on a day already seen, so the main menu opens.</summary>
    static void ReopenToday()
    {
        // CurrentDay has to be written before Restart, because the reload decides then whether the
        // daily bonus panel or the main menu opens.
        F.CurrentDay = DateTime.Now.Day;
        Restart();
    }

    /// <summary>AdCheo's start path again, after a test changed the remote settings.</summary>
    static void ShowAllStart(AdCheo ad) => typeof(AdCheo).GetMethod("ShowAllStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ad, null);

    /// <summary>
    /// A field may hold a GameObject or a Component; for a Component its GameObject is used.
    /// activeSelf is read, so an object switched on under an inactive parent still counts as shown.
    /// A null field, or one holding anything else, throws instead of returning false.
    /// </summary>
    static bool Shown(object owner, string field)
    {
        object value = Field<object>(owner, field);
        return (value as GameObject ?? ((Component)value).gameObject).activeSelf;
    }

    /// <summary>
    /// Loads Resources/Language/&lt;language&gt; as a TextAsset, parses it as JSON and returns the
    /// value under id. The file is parsed again on every call, so inside Assert.All it is parsed
    /// once per label.
    /// </summary>
    static string Lang(string language, string id)
    {
        return JSONNode.Parse(((TextAsset)Resources.Load("Language/" + language)).text)[id].Value;
    }

    /// <summary>
    /// OneTimeMission is set to -1, the same value the RunTests Mission helper stores for a mission
    /// that is not one-time. For example, SaveMission("Flips", 4, 9) makes the menu show "Do 9
    /// flips" and "4/9".
    /// </summary>
    static void SaveMission(string name, int done, int target)
    {
        F.MissionSaveName = name;
        F.OneTimeMission = -1;
        F.MissionSaveCurrentCount = done;
        F.MissionSaveEndCount = target;
    }

    // Job 1
    [Fact]
    public void StartFillsTheBarThenOpensTheDailyBonusOrTheMenuWithItsDemoCrash()
    {
        // On the first launch of the scene the daily bonus covers the menu, the coin counter
        // starts at 0, and a mission has already been rolled and written into the label.
        Assert.True(Active("_PnlDaiLyBonus"));
        Assert.False(Active("_PnlMainMenu"));
        Assert.Equal("0", Text("CoinMenu"));
        Assert.False(string.IsNullOrEmpty(F.MissionSaveName));
        Assert.NotEqual("", Text("_TxtMission"));

        // The reopen is built by hand instead of with ReopenToday. Registering builders for scenes
        // 0 and 1 and loading 0 runs the loading scene, so its bar can be sampled frame by frame.
        F.CurrentDay = DateTime.Now.Day;
        F.Coin = 1234;
        F.StickManCurrent = 2;
        SaveMission("Flips", 4, 9);
        Engine.Reset();
        SceneManager.Register(0, GameScene.BuildLoading);
        SceneManager.Register(1, GameScene.Build);
        SceneManager.LoadScene(0);
        UISprite bar = Find("loadingImg").GetComponent<UISprite>();
        var fills = new List<float>();
        // Samples at most 30 frames and stops early once bar compares equal to null. At that point
        // the loading scene has been replaced.
        for (int i = 0; i < 30 && bar != null; i++)
        {
            Engine.Frame();
            fills.Add(bar.fillAmount); // the last one as the scene switch left it
        }
        // The fill must start below 1, never go down, and end at exactly 1. The list must equal
        // its own sorted copy, so any frame where the fill drops fails the test.
        Assert.True(fills[0] < 1);
        Assert.Equal(fills.OrderBy(f => f), fills);
        Assert.Equal(1f, fills.Last());
        Assert.Null(Find("Loading"));
        // Waits up to 30 frames for LevelCTL. Its buttons must carry IDs 1 to _AllMapCount in
        // order, one for each map.
        for (int i = 0; i < 30 && LevelCTL._instance == null; i++) Engine.Frame();
        Assert.Equal(Enumerable.Range(1, F._AllMapCount), Field<List<BtnLevel>>(LevelCTL._instance, "_AllLevels").Select(b => b.ID));

        Assert.False(Active("_PnlDaiLyBonus"));
        Assert.True(Active("_PnlMainMenu"));
        // The menu demo uses the saved StickManCurrent of 2 and one of the vehicles 13, 14, 15 or
        // 17, with exactly one map animation active. The figure only starts after a short wait,
        // and then its spine is moving.
        StickMan demo = Field<StickMan>(Gp, "_StickManMainMenu");
        Assert.Equal(2, demo.ID);
        Assert.Contains(Field<Vehicle>(Gp, "_CurrentVehicleMainMenu").ID, new[] { 13, 14, 15, 17 });
        Assert.Single(Field<List<GameObject>>(Gp, "_MapAnim"), m => m.activeSelf);
        Assert.True(Field<Prop>(Gp, "_PropNowAnimMainMenu") != null);
        Assert.False(demo._IsStart);
        Run("wait 0.15");
        Assert.True(demo._IsStart);
        Assert.True(demo.GetComponentsInChildren<Rigidbody>().First(r => r.name == "spine1").velocity.magnitude > 0);

        // Both coin labels show the saved 1234. The mission label and its counter are built from
        // the values SaveMission wrote.
        Assert.Equal("1234", Text("CoinMenu"));
        Assert.Equal("1234", Text("CoinLevels"));
        Assert.Equal("Do 9 flips", Text("_TxtMission"));
        Assert.Equal("4/9", Text("_TxtCount"));
    }

    // Job 2
    [Fact]
    public void SoundAndSlowMotionSwitchOffAndOnAndAreKept()
    {
        AudioSource music = Field<AudioSource>(Gp, "_AudioSourceGameNen");
        Assert.True(music.isPlaying);
        // The daily bonus panel is open on first launch, so BackDaily runs before the settings are
        // opened. Each switch is toggled once, which stops the menu music and swaps the On labels
        // for the Off labels.
        Runs("call LevelCTL BackDaily", "call MainMenuCTL ActiveSetting", "call MainMenuCTL ChangeSoundOnOff", "call MainMenuCTL ChangeSlowOnOff");
        Assert.False(music.isPlaying);
        Assert.True(Active("_TxtSoundOff") && Active("_TxtSlowOff"));
        Assert.False(Active("_TxtSoundOn") || Active("_TxtSlowOn"));

        // The switches must survive Restart. The music source is fetched again because the earlier
        // one belonged to the unloaded scene. LevelSelectShow must leave the click sound silent,
        // and the sound knob must rest at x = 25.
        Restart();
        Runs("call MainMenuCTL ActiveSetting", "call MainMenuCTL LevelSelectShow", "call MainMenuCTL LevelSelectShow");
        music = Field<AudioSource>(Gp, "_AudioSourceGameNen");
        Assert.False(music.isPlaying);
        Assert.False(Field<AudioSource>(MainMenuCTL._instance, "_AudioClick").isPlaying);
        Assert.True(Active("_TxtSoundOff") && Active("_TxtSlowOff"));
        Assert.False(Active("_TxtSoundOn") || Active("_TxtSlowOn"));
        Assert.Equal(new Vector3(25, 0), Find("_CircleMoveSound").transform.localPosition);

        // Toggling again restores playback and labels. On is stored as 1 in both F.Sound and
        // F.Slow.
        Runs("call MainMenuCTL ChangeSoundOnOff", "call MainMenuCTL ChangeSlowOnOff");
        Assert.True(music.isPlaying);
        Assert.True(Active("_TxtSoundOn") && Active("_TxtSlowOn"));
        Assert.Equal(1f, F.Sound);
        Assert.Equal(1f, F.Slow);
    }

    // Job 3
    [Fact]
    public void LanguageCyclesEveryLabelAndTheMissionAndIsKept()
    {
        SaveMission("Flips", 0, 9);
        ReopenToday();
        Run("call MainMenuCTL ActiveSetting");
        // The first ChangeLanguage moves from the starting English to Spanish, so three calls come
        // back to English. Each step checks every UITextLanguageUpdate label, including the one
        // with id Play, against the JSON file. The mission text is checked as Do, then the count,
        // then flips.
        string[] cycle = { "Spanish", "Russian", "English" };
        for (int i = 0; i < cycle.Length; i++)
        {
            Run("call LanguageCTL ChangeLanguage");
            string language = cycle[i];
            Assert.Equal(language, F.Language);
            Assert.Equal(language, Text("_TxtLanguageChange"));
            var labels = UnityEngine.Object.FindObjectsOfType<UITextLanguageUpdate>();
            Assert.Contains(labels, l => l.textID == "Play");
            Assert.All(labels, l => Assert.Equal(Lang(language, l.textID), l.GetComponent<UILabel>().text));
            Assert.Equal(Lang(language, "Do") + " 9 " + Lang(language, "flips"), Text("_TxtMission"));
            // Only after the first step, a restart checks that Spanish is kept. Here the texts are
            // fixed strings rather than lookups, so a wrong language file is caught as well.
            if (i == 0)
            {
                Restart();
                Run("call MainMenuCTL ActiveSetting");
                Assert.Equal("Spanish", Text("_TxtLanguageChange"));
                Assert.Equal("Jugar", Text("Play"));
                Assert.Equal("Haz 9 volteretas", Text("_TxtMission"));
            }
        }

        // A saved language the game doesn't know starts the cycle again at Spanish.
        F.Language = "French";
        // French is not in the cycle, so the next change gives Spanish. Two more changes go
        // through Russian to English, and the Play label reads "Play" again.
        Run("call LanguageCTL ChangeLanguage");
        Assert.Equal("Spanish", F.Language);
        Run("call LanguageCTL ChangeLanguage");
        Run("call LanguageCTL ChangeLanguage");
        Assert.Equal("Play", Text("Play"));
    }

    // Job 12
    [Fact]
    public void FiveReturnsToTheMenuSuggestALockedMapPlayedAfterAnAd()
    {
        PlayFirstMap();
        // Each round leaves the map through pause and BackToMenu, then BtnLevel#0 starts the first
        // map again. The panel must stay closed for four returns and open on the fifth.
        for (int i = 1; i <= 5; i++)
        {
            Assert.False(Active("_PnlSuggestMap"));
            Runs("call MainMenuCTL ActivePause", "call MainMenuCTL BackToMenu");
            if (i < 5) Run("call BtnLevel#0 Click");
        }
        Assert.True(Active("_PnlSuggestMap"));
        string name = Text("_TxtNameMapSuggest");
        // The suggested map is found by matching its LevelName to the label text. Single requires
        // exactly one map to have that name, and that map must still be locked.
        int id = Enumerable.Range(1, F._AllMapCount).Single(n => F.NodeMap(n)["LevelName"].Value == name);
        Assert.DoesNotContain(id, F.MapUnLock);

        // Playing the suggestion needs a rewarded ad and opens that map without unlocking it. A
        // replay of it asks for another ad, and the map stays locked.
        Assert.Contains("Rewarded ad watched", Printed("call LevelCTL PlayNowSuggest"));
        Assert.False(Active("_PnlSuggestMap"));
        Assert.True(Active("_PnlGamePlay"));
        Assert.Equal(id, Field<Map>(Gp, "MapCurrent").ID);
        Run("call MainMenuCTL ActivePause");
        Assert.Contains("Rewarded ad watched", Printed("call GamePlayCTL ReplayGame"));
        Assert.DoesNotContain(id, F.MapUnLock);

        // Later closes it and clears both counters; with it closed there is no Later to tap.
        Gp.countSuggestBackMenu = 4;
        Run("call MainMenuCTL BackToMenu");
        Assert.True(Active("_PnlSuggestMap"));
        Gp.countSuggestEndGame = 4;
        Run("call LevelCTL Later");
        Assert.Equal(0, Gp.countSuggestBackMenu + Gp.countSuggestEndGame);
        Assert.False(Active("_PnlSuggestMap"));
        NoButton("call LevelCTL Later");
    }

    // Job 12: five end screens; issue 8: the last map is suggested when only it is locked, none when all are open.
    [Fact]
    public void FiveEndScreensSuggestTheOnlyLockedMapEvenIfItIsTheLast()
    {
        int last = F._AllMapCount;
        // Unlocking 1 to last − 1 leaves only the last map locked. With 10 maps, for example, 1 to
        // 9 are open and map 10 must be the one suggested.
        F.MapUnLock = Enumerable.Range(1, last - 1).ToList();
        ReopenToday();
        PlayFirstMap();
        for (int i = 1; i <= 5; i++)
        {
            Assert.False(Active("_PnlSuggestMap"));
            // A quick launch, a rest and a 3.2 s wait bring up the end screen. Each of the five
            // end screens adds to the end-game counter until the fifth one opens the panel.
            Runs("call GamePlayCTL ClickForce", "call GamePlayCTL UnClick", "wait 0.1", "rest", "wait 3.2");
            Assert.True(Active("_PnlEndGame"));
            if (i < 5) Run("call GamePlayCTL ReplayGame");
        }
        Assert.True(Active("_PnlSuggestMap"));
        Assert.Equal(F.NodeMap(last)["LevelName"].Value, Text("_TxtNameMapSuggest"));
        Run("call LevelCTL Later");

        // With every map unlocked there is nothing to suggest, so five more returns to the menu
        // open no panel.
        F.MapUnLock = Enumerable.Range(1, last).ToList();
        for (int i = 0; i < 5; i++) Runs("call MainMenuCTL ActivePause", "call MainMenuCTL BackToMenu", "call BtnLevel#0 Click");
        Assert.False(Active("_PnlSuggestMap"));
    }

    // Job 13
    [Fact]
    public void CoinShopPacksAndRemoveAdsAnswerUnpaidAndGrantNothing()
    {
        Runs("call LevelCTL BackDaily", "call MainMenuCTL ActiveShopCoin");
        Assert.True(Active("_PnlShopCoin"));
        var packs = Field<List<ShopCoin>>(MainMenuCTL._instance, "_AllBtnShopCoin");
        // Prices and coin amounts are checked pack by pack in the order of _AllBtnShopCoin. Each
        // pack then prints "was not paid" when clicked.
        Assert.Equal(new[] { "$0.99", "$4.99", "$9.99", "$19.99", "$49.99" }, packs.Select(p => Field<UILabel>(p, "_TxtCost").text));
        Assert.Equal(new[] { "+4000", "+25000", "+55000", "+120000", "+310000" }, packs.Select(p => Field<UILabel>(p, "_TxtCoinCanGet").text));
        for (int i = 0; i < 5; i++) Assert.Contains("was not paid", Printed("call ShopCoin#" + i + " ClickNhanCoin"));
        Runs("call MainMenuCTL ActiveShopCoin", "call MainMenuCTL ActivePnlRemoveAds");
        Assert.Contains("was not paid", Printed("call MainMenuCTL RemoveAds"));
        Run("call MainMenuCTL UnActivePnlRemoveAds");
        Assert.Contains("was not paid", Printed("call MainMenuCTL BuyPack"));
        Runs("call MainMenuCTL ActiveSetting", "call MainMenuCTL RestorePurchase");
        Assert.Contains("Rate game", Printed("call MainMenuCTL Rate"));
        Assert.Contains("Share game", Printed("call MainMenuCTL Share"));
        // After a second for any delayed grant, nothing has changed: no coins, neither flag set,
        // only map 1 unlocked, and the pack offer still shown. Child 0 of the no-ads button being
        // active marks ads as not removed, as the paid test shows by contrast.
        Run("wait 1");
        Assert.Equal(0f, F.Coin);
        Assert.Equal("0", Text("CoinMenu"));
        Assert.False(F.RemoveAds || F.IsBuyPack);
        Assert.Equal(new[] { 1 }, F.MapUnLock);
        Assert.True(Shown(MainMenuCTL._instance, "Packet"));
        Assert.True(Field<GameObject>(MainMenuCTL._instance, "_BtnNoAds").transform.GetChild(0).gameObject.activeSelf);
    }

    // Issue 6: the same purchases marked paid grant; removing ads twice opens the rating instead.
    [Fact]
    public void PaidCoinPackAndRemoveAdsGrantAndAreKept()
    {
        // Only these two product IDs count as paid. ShopCoin#1 is still unpaid, so its click adds
        // nothing and the total stays at 4000.
        BridgeController.PaidProducts.Add("buy4000coins");
        BridgeController.PaidProducts.Add("removeads");
        Runs("call LevelCTL BackDaily", "call MainMenuCTL ActiveShopCoin", "call ShopCoin#0 ClickNhanCoin", "call ShopCoin#1 ClickNhanCoin", "wait 1");
        Assert.Equal(4000f, F.Coin);
        Assert.Equal("4000", Text("CoinMenu"));

        // A paid RemoveAds sets the flag and swaps NoAds for NoAdsBought. Once ads are removed, a
        // second call prints "Rate game" and ActivePnlRemoveAds no longer opens its panel.
        Runs("call MainMenuCTL ActiveShopCoin", "call MainMenuCTL ActiveSetting", "call MainMenuCTL RemoveAds");
        Assert.True(F.RemoveAds);
        Assert.True(Active("NoAdsBought"));
        Assert.False(Active("NoAds"));
        Assert.Contains("Rate game", Printed("call MainMenuCTL RemoveAds"));
        Run("call MainMenuCTL ActivePnlRemoveAds");
        Assert.False(Active("_PnlRemoveAds"));

        // After a reload the no-ads button shows its second child instead of its first, so the
        // purchase is kept.
        Restart();
        Transform noAds = Field<GameObject>(MainMenuCTL._instance, "_BtnNoAds").transform;
        Assert.False(noAds.GetChild(0).gameObject.activeSelf);
        Assert.True(noAds.GetChild(1).gameObject.activeSelf);
    }

    // Job 14
    [Fact]
    public void CrossPromotionShowsAtStartAndEndOpensTheLinkAndFollowsItsSwitches()
    {
        AdCheo ad = AdCheo._instance;
        UI2DSprite icon = Field<UI2DSprite>(ad, "_BtnIcon"), banner = Field<UI2DSprite>(ad, "_BtnBanner");
        VideoPlayer video = Field<VideoPlayer>(ad, "_Video");
        // At start the icon, the banner and the video all show, at 128x128 and 512x128. The video
        // plays from the configured URL, and a click prints the OpenURL line.
        Assert.True(icon.gameObject.activeSelf && banner.gameObject.activeSelf && Shown(ad, "VideoShow"));
        Assert.Equal((128, 128), (icon.width, icon.height));
        Assert.Equal((512, 128), (banner.width, banner.height));
        Assert.True(video.isPlaying);
        Assert.Equal("https://example.com/promo.mp4", video.url);
        Assert.Contains("OpenURL: https://example.com/app", Printed("call AdCheo ClickAds"));
        Run("call AdCheo CloseVideo");
        Assert.False(video.isPlaying || Shown(ad, "VideoShow"));

        Run("call LevelCTL BackDaily");
        PlayFirstMap();
        Runs("call GamePlayCTL ClickForce", "call GamePlayCTL UnClick", "wait 0.1", "rest", "wait 3.2");
        // The end screen shows its own icon, banner and video objects, separate from the ones used
        // at start.
        Assert.True(Active("_BtnIconEndGame") && Active("_BtnBannerEndGame") && Active("VideoShow"));
        Run("call AdCheo CloseVideo");

        // Only what the settings switch on shows, the icon at 128x128 whatever its art; with no
        // video address the video stays hidden.
        CrossPromotionController promo = CrossPromotionController.instance;
        // Everything is hidden first, so an object found active afterwards proves ShowAllStart
        // switched it on. A 256x256 appIcon checks that the size is set by the code and not taken
        // from the texture.
        icon.gameObject.SetActive(false);
        banner.gameObject.SetActive(false);
        promo.EnableBannerOnSetting = 0;
        promo.appIcon = new Texture2D(256, 256);
        promo.VideoURL = "";
        Assert.Contains("No Video", Printed(() => ShowAllStart(ad)));
        Assert.False(banner.gameObject.activeSelf || Shown(ad, "VideoShow"));
        Assert.True(icon.gameObject.activeSelf);
        Assert.Equal((128, 128), (icon.width, icon.height));

        icon.gameObject.SetActive(false);
        promo.EnableBannerOnSetting = 1;
        Field<UI2DSprite>(ad, "_BtnIconEndGame").gameObject.SetActive(false);
        Field<UI2DSprite>(ad, "_BtnBannerEndGame").gameObject.SetActive(false);
        // With EnableCrossPromotion false, neither the start path nor ShowVideoEndGame shows
        // anything. This holds even though the banner switch is on and a video URL is set.
        promo.EnableCrossPromotion = false;
        promo.VideoURL = "https://example.com/promo.mp4";
        ShowAllStart(ad);
        ad.ShowVideoEndGame();
        Assert.False(icon.gameObject.activeSelf || banner.gameObject.activeSelf || Shown(ad, "VideoShow"));
        Assert.False(Active("_BtnIconEndGame") || Active("_BtnBannerEndGame"));
    }
}
