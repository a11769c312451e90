// Level select, the vehicle, figure and prop shops, and the daily bonus, driven through the example's commands.
using System;
using System.Collections.Generic;
using System.Linq;
using LormeTix.Bridge;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests drive the game through text commands (`Run`, `Runs`, `Tap`) and then inspect the
/// controllers' private members, read by name through `Field`. The static list properties are
/// re-read from `LevelCTL._instance` on each access, so after `Restart` they return the rebuilt
/// buttons, not stale ones. `Restart` is used to check what survives a reload: unlocks, coins, ad
/// countdowns and the daily state kept in `PlayerPrefs`. In each list the index is the item ID
/// minus one for maps and figures, and equals the ID for vehicles and props, whose entry 0 is the
/// free "none" item. Each test begins from the fresh state the base class sets up.
/// </summary>
public class ShopTests : GameTest
{
    static Func F => Func._instance;
    static GamePlayCTL Gp => GamePlayCTL._instance;
    /// <summary>
    /// Reads a member of the level controller by name. Every list below is fetched through it at
    /// call time, because the properties are expression-bodied.
    /// </summary>
    static T Lv<T>(string field) => Field<T>(LevelCTL._instance, field);
    static List<BtnLevel> Levels => Lv<List<BtnLevel>>("_AllLevels");
    static List<BtnVehicle> Vehicles => Lv<List<BtnVehicle>>("_AllBtnVehicle");
    static List<BtnStickMan> Sticks => Lv<List<BtnStickMan>>("_AllBtnStick");
    static List<BtnProp> Props => Lv<List<BtnProp>>("_AllBtnProps");
    /// <summary>
    /// Tint compared against the image of a locked map or prop. Its alpha 80 becomes about 0.31
    /// once converted to `Color`.
    /// </summary>
    static readonly Color Dark = new Color32(0, 0, 0, 80);

    /// <summary>A tap on METHOD of that live component, through the call command (its index among the live ones of its type).</summary>
    static void Tap(Component target, string method)
    {
        // `FindObjectsOfTypeAll` also returns inactive objects and prefab assets, so prefabs are
        // filtered out. Only live instances of the target's runtime type, subclasses included, are
        // numbered. If the target is not among them, `IndexOf` gives -1.
        List<Component> live = Resources.FindObjectsOfTypeAll<Component>().Where(c => target.GetType().IsInstanceOfType(c) && !InPrefabs(c.transform)).ToList();
        // Builds a command such as `call BtnLevel#2 ClickShowMap`, where the number is the
        // target's position in that filtered list.
        Run("call " + target.GetType().Name + "#" + live.IndexOf(target) + " " + method);
    }

    /// <summary>
    /// The figure's animator. Tests compare its `state` with pose names such as `1_Bike_Sit`.
    /// </summary>
    static Animator Pose(StickMan man) => Field<Animator>(man, "_Animator");

    /// <summary>
    /// Makes the next `Restart` see a new day. The stored day is yesterday's day of the month,
    /// which always differs from today's (on the 1st it is 28 to 31). The count given is the day
    /// already reached, so `SetYesterday(1)` leads to day 2.
    /// </summary>
    static void SetYesterday(int dailyCount)
    {
        PlayerPrefs.SetInt("DailyCount", dailyCount);
        PlayerPrefs.SetInt("CurrentDay", DateTime.Now.AddDays(-1).Day);
    }

    // Job 4 and issue 4: the level list from Map.json, open/close, show (centre) a map, play it.
    [Fact]
    public void LevelSelectListsTheMapsFromTheTableShowsOneAndPlaysAnUnlockedMap()
    {
        // Stored for map 1 before anything opens, so the gameplay panel can show 321 once that map
        // is played at the end of the test.
        F.SetBestScore(1, 321);
        // Closes the daily bonus panel shown at start-up, so the main menu can open level select.
        Runs("call LevelCTL BackDaily", "call MainMenuCTL LevelSelectShow");
        Assert.True(Active("_PnlSelectStage"));
        Assert.False(Active("_PnlMainMenu"));
        Assert.Equal(F._AllMapCount, Levels.Count);
        foreach (BtnLevel level in Levels)
        {
            JSONNode row = F.NodeMap(level.ID);
            Assert.Equal(row["LevelName"].Value, Field<UILabel>(level, "_TxtNameLevel").text);
            Assert.Equal(row["Coin"].Value, Field<UILabel>(level, "_TxtCost").text);
            // The dollar price group is shown only for rows whose `Dollar` column is non-zero.
            Assert.Equal(row["Dollar"].AsInt != 0, Field<UILabel>(level, "_TxtCostDollar").transform.parent.gameObject.activeSelf);
            // On a fresh start only map 1 is open: every other map shows its lock and a dimmed
            // image.
            Assert.Equal(level.ID != 1, Field<GameObject>(level, "Lock").activeSelf);
            Assert.Equal(level.ID == 1 ? Color.white : Dark, Field<UI2DSprite>(level, "_ImgMap").color);
        }
        // `Levels[2]` is map 3, the map later sold as the paid product "City".
        Assert.Equal("$0.99", Field<UILabel>(Levels[2], "_TxtCostDollar").text);

        // The same command toggles the panel, so calling it a second time returns to the main
        // menu.
        Run("call MainMenuCTL LevelSelectShow");
        Assert.False(Active("_PnlSelectStage"));
        Assert.True(Active("_PnlMainMenu"));
        // The wait lets the panel settle before positions are compared.
        Runs("call MainMenuCTL LevelSelectShow", "wait 0.5");

        BtnLevel city = Levels[2], hill = Levels[0];
        Transform view = Find("LevelScroll").transform;
        // First checks, to 2 decimal places, that the city map is not already centred, so the
        // later equality shows the tap moved the scroll.
        Assert.NotEqual(view.parent.position.x, city.transform.position.x, 2);
        Tap(city, "ClickShowMap");
        Run("wait 0.5");
        // Centred means the map's x matches the x of the scroll view's parent.
        Assert.Equal(view.parent.position.x, city.transform.position.x, 2);
        Assert.Equal(Vector3.one, Field<TweenScale>(city, "_BtnStartMap").transform.localScale);
        Assert.False(Field<UILabel>(city, "_TxtNameLevel2").gameObject.activeSelf);

        // Showing another map hides the first one's start button again.
        Tap(hill, "ClickShowMap");
        Run("wait 0.5");
        // The previously shown map's start button goes back to zero scale.
        Assert.Equal(Vector3.zero, Field<TweenScale>(city, "_BtnStartMap").transform.localScale);
        Assert.Same(hill, LevelCTL._instance._BtnCurrentLevel);

        // Map 1 is unlocked, so `Click` starts play at once.
        Tap(hill, "Click");
        Assert.True(Active("_PnlGamePlay"));
        Assert.False(Active("_PnlSelectStage"));
        // The map prefab is instantiated under the gameplay controller's spawn parent.
        Assert.Same(Field<Transform>(Gp, "_ParentInstantiate"), Find("Hill(Clone)").transform.parent);
        Assert.Equal("321", Text("_TxtBestScore"));
    }

    [Fact]
    public void UnlockingAMapWithCoinsNeedsEnoughAndIsKept()
    {
        ShowMap(1);
        // `Levels[1]` is map 2, which is still locked and cannot be started.
        NoButton("call BtnLevel#1 Click");
        // With no coins the purchase only opens the coin shop.
        Tap(Levels[1], "BuyUnLock");
        Assert.True(Active("_PnlShopCoin"));
        Assert.DoesNotContain(2, F.MapUnLock);

        F.Coin = 2500;
        // Reloads so the scene starts with the new balance of 2500.
        Restart();
        ShowMap(1);
        Tap(Levels[1], "BuyUnLock");
        Run("wait 1");
        // 2500 minus the price leaves 500, so map 2 costs 2000.
        Assert.Equal(500, F.Coin);
        Assert.Equal("500", Text("CoinLevels"));
        Assert.Contains(2, F.MapUnLock);
        Assert.False(Field<GameObject>(Levels[1], "Lock").activeSelf);

        // After a reload the map is still unlocked, so the unlock is stored.
        Restart();
        Assert.False(Field<GameObject>(Levels[1], "Lock").activeSelf);
        Assert.Equal(Color.white, Field<UI2DSprite>(Levels[1], "_ImgMap").color);
    }

    [Fact]
    public void BuyingAMapWithDollarsUnlocksItOnlyWhenPaidAndKeepsIt()
    {
        ShowMap(2);
        // Without a paid product the dollar purchase changes nothing.
        Tap(Levels[2], "BuyDollar");
        Assert.DoesNotContain(3, F.MapUnLock);
        Assert.True(Field<GameObject>(Levels[2], "Lock").activeSelf);

        // Marks the product "City" as paid, so the next tap unlocks map 3.
        BridgeController.PaidProducts.Add("City");
        Tap(Levels[2], "BuyDollar");
        Assert.Contains(3, F.MapUnLock);
        Restart();
        Assert.False(Field<GameObject>(Levels[2], "Lock").activeSelf);
    }

    [Fact]
    public void ALockedMapIsPlayedAfterAnAdAndItsReplayNeedsAnotherAd()
    {
        // Map 5, which is still locked.
        ShowMap(4);
        NoButton("call BtnLevel#4 Click");
        // `PlayTest` plays the map after a rewarded ad, and `Printed` captures the ad message.
        Assert.Contains("Rewarded ad watched", Printed("call BtnLevel#4 PlayTest"));
        Assert.True(Active("_PnlGamePlay"));
        Assert.NotNull(Find("Volcano(Clone)"));
        // Charges the force, releases it, crashes the figure's head into the ground at 40, then
        // waits at rest until the round ends.
        Runs("call GamePlayCTL ClickForce", "wait 0.5", "call GamePlayCTL UnClick", "wait 1.2", "hit head Ground 40", "rest", "wait 4");
        Assert.True(Active("_PnlEndGame"));
        Assert.False(Field<GameObject>(Gp, "BtnReplay").activeSelf);
        NoButton("call GamePlayCTL ReplayGame");
        // Pausing brings back an input where replay asks for a second ad.
        Run("call MainMenuCTL ActivePause");
        Assert.Contains("Rewarded ad watched", Printed("call GamePlayCTL ReplayGame"));
        Assert.False(Active("_PnlEndGame"));
        // Playing a map through an ad never unlocks it.
        Assert.DoesNotContain(5, F.MapUnLock);
    }

    // Job 5 and issue 3: the coin button sends BuyCoins to the vehicle shown.
    [Fact]
    public void VehicleShopShowsTheFirstLockedVehicleAndBuildsAPickedOne()
    {
        PlayFirstMap();
        Run("call GamePlayCTL ShowPnlVehicle");
        Assert.True(Active("_PnlVehicle"));
        // The shop opens on the first locked vehicle (ID 1), priced only in coins.
        Assert.Equal("Bike", Text("_TxtNameVehicleInShop"));
        Assert.Equal("500", Text("_TxtCoinBuyVehicle"));
        Assert.True(Active("_BtnBuyCoinVehicleShop"));
        Assert.False(Active("_BtnBuyDollarVehicleShop"));
        Assert.False(Active("_BtnBuyAdsVehicleShop"));

        F.Coin = 600;
        Tap(Vehicles[1], "BuyCoins");
        // 600 minus the price of 500 leaves 100.
        Assert.Equal(100, F.Coin);
        Assert.Contains(1, F.VehicleUnLock);
        Assert.False(Active("_PnlVehicle"));
        Vehicle bike = Field<Vehicle>(Gp, "_CurrentVehicle");
        Assert.Equal(1, bike.ID);
        Assert.Same(Field<Transform>(Gp, "_ParentInstantiate"), bike.transform.parent);
        Assert.Equal("1_Bike_Sit", Pose(Gp._StickManCurrent).state);

        // No vehicle, then the bought one picked again in the shop.
        Run("call GamePlayCTL ShowPnlVehicle");
        // `Vehicles[0]` is ID 0, meaning no vehicle.
        Tap(Vehicles[0], "SetPoseString");
        // Unity destroys objects at the end of the frame. After the wait, the destroyed bike
        // compares as false.
        Run("wait 0.1");
        Assert.Null(Field<Vehicle>(Gp, "_CurrentVehicle"));
        Assert.False(bike);
        Assert.Equal("1_Stand_NoVehicleNeck", Pose(Gp._StickManCurrent).state);
        Run("call GamePlayCTL ShowPnlVehicle");
        Tap(Vehicles[1], "SetPoseString");
        Assert.Equal(1, Field<Vehicle>(Gp, "_CurrentVehicle").ID);
        Assert.Equal("1_Bike_Sit", Pose(Gp._StickManCurrent).state);
    }

    [Fact]
    public void VehicleAdsCountDownAcrossRestartsWhileUnpaidDollarsAndTooFewCoinsBuyNothing()
    {
        PlayFirstMap();
        Run("call GamePlayCTL ShowPnlVehicle");
        // The Scooter is sold for dollars, so its ad button stays hidden.
        Tap(Vehicles[3], "SetPoseString");
        Assert.Equal("Scooter", Text("_TxtNameVehicleInShop"));
        Assert.Equal("$0.99", Text("_TxtDollarBuyVehicle"));
        Assert.False(Active("_BtnBuyAdsVehicleShop"));
        NoButton("call BtnVehicle#3 BuyWatchAds");
        // An unpaid dollar purchase does nothing, and a coin purchase with no coins opens the coin
        // shop.
        Tap(Vehicles[3], "BuyDolla");
        Tap(Vehicles[3], "BuyCoins");
        Assert.True(Active("_PnlShopCoin"));
        Assert.DoesNotContain(3, F.VehicleUnLock);
        Assert.Null(Field<Vehicle>(Gp, "_CurrentVehicle"));

        Tap(Vehicles[2], "SetPoseString");
        // Vehicle 2 needs 2 ad views. Its `PlayerPrefs` key stores the views still needed.
        Assert.Equal("2 times", Text("_TxtWatchVideoBuyVehicle"));
        Tap(Vehicles[2], "BuyWatchAds");
        Assert.Equal("1 times", Text("_TxtWatchVideoBuyVehicle"));
        Assert.Equal(1, PlayerPrefs.GetInt("WatchVideoStickVehicleShop2"));
        Assert.DoesNotContain(2, F.VehicleUnLock);

        Restart();
        PlayFirstMap();
        Run("call GamePlayCTL ShowPnlVehicle");
        Tap(Vehicles[2], "SetPoseString");
        // The remaining count survives the reload, and the last view unlocks the vehicle and
        // equips it.
        Assert.Equal("1 times", Text("_TxtWatchVideoBuyVehicle"));
        Tap(Vehicles[2], "BuyWatchAds");
        Assert.Contains(2, F.VehicleUnLock);
        Assert.Equal(2, Field<Vehicle>(Gp, "_CurrentVehicle").ID);
    }

    // Job 6 and issue 3: the coin button buys the figure last shown, not the first locked one.
    [Fact]
    public void FigureShopBuysTheShownFigureAndRebuildsTheFigure()
    {
        PlayFirstMap();
        StickMan first = Gp._StickManCurrent;
        Run("call GamePlayCTL ShowStickShop");
        Assert.True(Active("_PnlStickShop"));
        // The shop opens on the first locked figure, Ninja, priced in coins.
        Assert.Equal("Ninja", Text("_TxtNameStickInShop"));
        Assert.Equal("1000", Text("_TxtCoinBuy"));
        Assert.False(Active("_BtnBuyDollar"));
        // `Sticks[2]` is figure 3. `SetClick` only shows it in the shop and does not switch the
        // figure in play.
        Tap(Sticks[2], "SetClick");
        Assert.Equal("Robot", Text("_TxtNameStickInShop"));
        Assert.Equal(1, Gp._StickManCurrent.ID);

        F.Coin = 3000;
        Tap(Sticks[2], "BuyCoins");
        Assert.Equal(new List<int> { 1, 3 }, F.StickUnLock);
        // 3000 minus the price leaves 0, so Robot costs 3000.
        Assert.Equal(0, F.Coin);
        Assert.Equal(3, F.StickManCurrent);
        Assert.Equal(3, Gp._StickManCurrent.ID);
        // The old figure object has been destroyed.
        Assert.False(first);
        Assert.False(Active("_PnlStickShop"));

        Restart();
        PlayFirstMap();
        // The chosen figure is stored and rebuilt after a reload.
        Assert.Equal(3, Gp._StickManCurrent.ID);
        Run("call GamePlayCTL ShowStickShop");
        Tap(Sticks[0], "SetClick");
        Assert.Equal(1, Gp._StickManCurrent.ID);
        Assert.Equal(1, F.StickManCurrent);
    }

    [Fact]
    public void FigureAdsCountDownWhileUnpaidDollarsAndTooFewCoinsBuyNothing()
    {
        PlayFirstMap();
        Run("call GamePlayCTL ShowStickShop");
        Tap(Sticks[2], "SetClick");
        Assert.Equal("$0.99", Text("_TxtDollarBuy"));
        Tap(Sticks[2], "BuyDolla");
        Tap(Sticks[2], "BuyCoins");
        Assert.True(Active("_PnlShopCoin"));
        Tap(Sticks[3], "SetClick");
        // Figure 4 needs 3 views. One view stores 2 remaining under its key and unlocks nothing.
        Assert.Equal("3 times", Text("_TxtWatchVideoBuy"));
        Tap(Sticks[3], "BuyWatchAds");
        Assert.Equal("2 times", Text("_TxtWatchVideoBuy"));
        Assert.Equal(2, PlayerPrefs.GetInt("WatchVideoStickShop4"));
        Assert.Equal(new List<int> { 1 }, F.StickUnLock);
        Assert.Equal(1, Gp._StickManCurrent.ID);
    }

    // Job 7: prop mode, tap the slot, buy the shown prop, it is placed; pick "no prop"; done.
    [Fact]
    public void PropModeMovesTheCameraAndPlacesABoughtPropInTheTappedSlot()
    {
        PlayFirstMap();
        Map map = Field<Map>(Gp, "MapCurrent");
        PropHolder slot = map.PropPlace[0];
        // Outside prop mode, tapping a slot is not available.
        NoButton("call PropHolder OnMouseUpAsButton");
        Run("call GamePlayCTL ClickPropBt");
        // The wait lets the camera reach the map's prop camera position.
        Run("wait 1.5");
        Assert.Equal(map._CameraPropPosi, Camera.main.transform.position);
        Assert.True(slot.gameObject.activeSelf);
        Assert.False(Active("_ButtonStart"));
        Assert.True(Active("_ButtonPropDone"));

        // Tapping a slot opens the prop panel on the first locked prop.
        Tap(slot, "OnMouseUpAsButton");
        Assert.True(Active("_PnlProp"));
        Assert.Equal("Barrel", Text("_TxtNameProp"));
        Assert.Equal("500", Text("_TxtCoinBuyProp"));
        F.Coin = 500;
        Tap(Props[1], "BuyCoins");
        Assert.Contains(1, F.PropUnLock);
        Assert.False(Active("_PnlProp"));
        GameObject barrel = Find("Barrel(Clone)");
        // The bought prop is placed as a sibling of the tapped slot.
        Assert.Same(slot.transform.parent, barrel.transform.parent);

        Tap(slot, "OnMouseUpAsButton");
        // Prop 0 is "no prop": it removes the placed barrel.
        Tap(Props[0], "Click");
        Run("wait 0.1");
        Assert.False(barrel);
        Assert.False(Active("_PnlProp"));

        Run("call GamePlayCTL DoneProp");
        Assert.False(slot.gameObject.activeSelf);
        Assert.True(Active("_ButtonStart"));
        Assert.False(Active("_ButtonPropDone"));
        // Done within the camera's move: it still comes back to the figure and follows it.
        Runs("call GamePlayCTL ClickPropBt", "wait 0.3", "call GamePlayCTL DoneProp", "wait 5");
        Vector3 target = Gp._StickManCurrent._TargetFollowCam.position;
        Assert.True(((Vector2)(Camera.main.transform.position - target)).magnitude < 0.1f);
    }

    [Fact]
    public void PropAdsUnlockAtZeroWhileUnpaidDollarsAndTooFewCoinsBuyNothing()
    {
        // Sets prop 3's remaining view count to 1 before the reload, so the next view reaches 0.
        PlayerPrefs.SetInt("WatchVideoStickPropShop3", 1);
        Restart();
        PlayFirstMap();
        Run("call GamePlayCTL ClickPropBt");
        PropHolder slot = Field<Map>(Gp, "MapCurrent").PropPlace[0];
        Tap(slot, "OnMouseUpAsButton");
        // The Barrel costs 500 coins and the balance is 0, so only the coin shop opens.
        Tap(Props[1], "BuyCoins");
        Assert.True(Active("_PnlShopCoin"));
        Tap(Props[2], "Click");
        Assert.Equal("Ramp", Text("_TxtNameProp"));
        Assert.Equal("$0.99", Text("_TxtDollarBuyProp"));
        Tap(Props[2], "BuyDolla");
        // The unpaid Ramp leaves only the free prop 0 unlocked.
        Assert.Equal(new List<int> { 0 }, F.PropUnLock);

        Tap(Props[3], "Click");
        Assert.Equal("1 times", Text("_TxtWatchVideoBuyProp"));
        Tap(Props[3], "BuyWatchAds");
        Assert.Equal(0, PlayerPrefs.GetInt("WatchVideoStickPropShop3"));
        Assert.Contains(3, F.PropUnLock);
        // Unlocking by ad also places the Spring in the slot tapped earlier.
        Assert.Same(slot.transform.parent, Find("Spring(Clone)").transform.parent);
    }

    // Issue 4: each shop lists every row of its table, with only the free first item unlocked.
    [Fact]
    public void ShopListsHoldEveryTableRowWithOnlyTheFreeItemUnlocked()
    {
        Assert.Equal(F._AllVehicleCount, Vehicles.Count);
        // Vehicle ID 0 is the only one without a lock, figure ID 1 likewise below, and prop ID 0
        // is the only undimmed prop.
        Assert.All(Vehicles, v => Assert.Equal(v.ID != 0, Field<GameObject>(v, "_Lock").activeSelf));
        Assert.Equal(F._AllStickShopCount, Sticks.Count);
        Assert.All(Sticks, s => Assert.Equal(s.ID != 1, Field<GameObject>(s, "_Lock").activeSelf));
        Assert.Equal(F._AllPropCount, Props.Count);
        Assert.All(Props, p => Assert.Equal(p.Id != 0 ? Dark : Color.white, Field<UI2DSprite>(p, "_ImgProp").color));
    }

    // Job 11: claim today's coins; another day's button and a second claim do nothing.
    [Fact]
    public void ClaimingTodaysCoinsPaysPlaysTheEffectAndClosesAndNothingElsePays()
    {
        // Seven day buttons: index 0 is day 1 and index 6 is day 7.
        List<DailyBonus> days = Lv<List<DailyBonus>>("_AllDailyBonus");
        Assert.Equal(1, F.DailyCount);
        // Only today's button shows its reward; other days show "Day n", and day 7 shows "Random
        // ?".
        Assert.Equal("500 Coins", Field<UILabel>(days[0], "_TxtNameGift").text);
        Assert.Equal("Day 2", Field<UILabel>(days[1], "_TxtNameGift").text);
        Assert.Equal("Random ?", Field<UILabel>(days[6], "_TxtNameGift").text);
        // Another day's button claims nothing, and its gift call is not available.
        Tap(days[1], "GetDaily");
        NoButton("call DailyBonus#1 GetGiftDaily");
        Run("wait 0.5");
        Assert.Equal(0, F.Coin);
        Assert.True(Active("BtnRecieve"));

        // Claiming day 1 plays the coin effect and hides both claim buttons.
        Tap(days[0], "GetDaily");
        ParticleSystem effect = Lv<ParticleSystem>("_EffectCoinDaily");
        Assert.True(effect.isPlaying);
        Assert.False(Active("BtnRecieve"));
        Assert.False(Active("BtnX2Recieve"));
        // After 2.5 s the 500 coins are credited and the panel has closed.
        Run("wait 2.5");
        Assert.Equal(500, F.Coin);
        Assert.Equal("500", Text("CoinMenu"));
        Assert.False(Active("_PnlDaiLyBonus"));
        Assert.True(Active("_PnlMainMenu"));
        Assert.False(effect.isPlaying);

        // Restarting on the same day does not show the panel again, and the coins are kept.
        Restart();
        Assert.False(Active("_PnlDaiLyBonus"));
        Assert.True(Active("_PnlMainMenu"));
        Assert.Equal(500, F.Coin);
    }

    [Fact]
    public void DoubleClaimPaysTwiceAfterAnAdAndBackClaimsNothing()
    {
        // The double claim pays 2 × 500 = 1000.
        Run("call LevelCTL x2Recieve");
        Assert.Equal(1000, F.Coin);
        Assert.False(Active("BtnX2Recieve"));
        NoButton("call LevelCTL x2Recieve");
        Run("wait 2.5");
        Assert.Equal(1000, F.Coin);
        Assert.False(Active("_PnlDaiLyBonus"));

        // Day 1 already passed, so the reload reaches day 2, whose reward is 1000 coins.
        SetYesterday(1);
        Restart();
        Assert.Equal(2, F.DailyCount);
        Assert.Equal("1000 Coins", Field<UILabel>(Lv<List<DailyBonus>>("_AllDailyBonus")[1], "_TxtNameGift").text);
        // Backing out closes the panel without paying.
        Run("call LevelCTL BackDaily");
        Assert.False(Active("_PnlDaiLyBonus"));
        Assert.True(Active("_PnlMainMenu"));
        Assert.Equal(1000, F.Coin);
        // The day counts as used after backing out, so a same-day reload does not show the panel.
        Restart();
        Assert.False(Active("_PnlDaiLyBonus"));
    }

    [Fact]
    public void DaySevenShowsAndUnlocksTheRolledGift()
    {
        // The reward list is read before the reload to show that days 2 to 7 keep the same list.
        List<string> rewards = F.DailyReward;
        SetYesterday(6);
        Restart();
        Assert.Equal(7, F.DailyCount);
        Assert.Equal(rewards, F.DailyReward);
        Assert.False(Active("BtnX2Recieve"));
        // The ID of the item rolled for day 7.
        int id = F.DaillyIdGift;
        (System.Func<List<int>> unlocked, JSONNode row, string key) = rewards[7] switch
        {
            "Map" => ((System.Func<List<int>>)(() => F.MapUnLock), F.NodeMap(id), "LevelName"),
            "Prop" => (() => F.PropUnLock, F.NodeProp(id), "Name"),
            "Vehicle" => (() => F.VehicleUnLock, F.NodeVehicleShop(id), "NameVehicle"),
            _ => (() => F.StickUnLock, F.NodeStickShop(id), "NameDoll"),
        };
        // The switch picks the unlock list, table row and name column for the rolled kind; any
        // other kind is treated as a figure. The list is read through a lambda so it is fetched
        // again after the claim.
        Assert.DoesNotContain(id, unlocked());
        DailyBonus day7 = Lv<List<DailyBonus>>("_AllDailyBonus")[6];
        Tap(day7, "GetDaily");
        Assert.Contains(id, unlocked());
        Run("wait 0.5");
        // After the claim, the day 7 label shows the gift's name from its table row.
        Assert.Equal(row[key].Value, Field<UILabel>(day7, "_TxtNameGift").text);
        Run("wait 3");
        Assert.False(Active("_PnlDaiLyBonus"));
        // A day 7 gift pays no coins.
        Assert.Equal(0, F.Coin);
    }

    [Fact]
    public void AfterDaySevenTheDaysWrapToOneWithANewRewardList()
    {
        // Day 7 was a map, and maps 1 to 5 are stored as unlocked.
        PlayerPrefs.SetString("DailyReward", "-Coin-Coin-Coin-Coin-Coin-Coin-Map");
        PlayerPrefs.SetString("MapUnLock", "1-2-3-4-5");
        SetYesterday(7);
        Restart();
        Assert.Equal(1, F.DailyCount);
        // Eight entries, as in the seven-dash string above, so index n is day n. The new roll does
        // not pick Map for day 7.
        Assert.Equal(8, F.DailyReward.Count);
        Assert.NotEqual("Map", F.DailyReward[7]);
        Assert.Equal("500 Coins", Field<UILabel>(Lv<List<DailyBonus>>("_AllDailyBonus")[0], "_TxtNameGift").text);
    }
}
