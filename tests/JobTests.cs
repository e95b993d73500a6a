/*
 * Exercises the garage shop, track cards, race setup, checkpoints, follow camera and random
 * helpers through their public members, checking saved preferences, UI text and captured console
 * output. Each test loads scene 0 through Garage to get the shop. Race tests click a track card
 * and run one frame before looking up the Track. Output swaps Console.Out so purchases, ads and
 * gizmo lines can be asserted as text. The tests share static state such as PlayerPrefs and Time,
 * so parallel test runs are turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a first launch and joins the classes as the example does.
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one and no saved
    /// key, time scale or ads flag carries over from an earlier test.
    /// </summary>
    public JobTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        AdsSettings.adsEnabled = true;
        SceneManager.loader = Program.LoadScene;
    }

    /// <summary>
    /// Calling this a second time within a test reloads the scene, which is how tests model a later
    /// launch that reads what was saved before.
    /// </summary>
    static ShopManager Garage()
    {
        SceneManager.LoadScene(0);
        return ShopManager.Instance;
    }

    /// <summary>
    /// The finally block puts the previous writer back even if the action throws, so a failure
    /// inside does not leave later output captured.
    /// </summary>
    static string Output(Action action)
    {
        var writer = new StringWriter();
        var console = Console.Out;
        Console.SetOut(writer);
        try { action(); } finally { Console.SetOut(console); }
        return writer.ToString();
    }

    /// <summary>
    /// Index 0 is treated as the open card and 1 as the locked one, following the order
    /// FindObjectsOfType returns.
    /// </summary>
    static TrasesMenu Card(int i) { return Object.FindObjectsOfType<TrasesMenu>()[i]; }

    /// <summary>
    /// The frame lets the click take effect before the lookup; a locked card leaves no Track, so
    /// the result is null.
    /// </summary>
    static Track Race(int card)
    {
        Card(card).ClickTrack();
        Time.RunFrame();
        return Object.FindObjectOfType<Track>();
    }

    [Fact]
    public void FirstLaunchSeedsOnceAndALaterLaunchKeepsProgress()
    {
        var shop = Garage();
        // On first launch vehicle 0 is owned and level 0 opened, while upgrade 2 of vehicle 0 is
        // saved as 2 with a cap of 4.
        Assert.Equal(new[] { 1, 1, -1, 2, 4 }, new[] { "helicopterbought_0", "levelOpened_0", "levelStars2", "upgrade_2_0", "upgrademax_2_0" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.Equal(("0", "Owned", "150"), (shop.moneyText.text, shop.HelicopterCostText.text, shop.UpgradeCostTexts[0].text));
        Assert.Equal((0, 2), (Program.Pips(shop.LevelGroups[0]), Program.Pips(shop.MaxGroups[0])));
        Assert.True(shop.Locks.All(l => l.activeSelf));
        Assert.False(Program.Get<GameObject>(Card(0), "lockIcon").activeSelf);
        Assert.True(Program.Get<GameObject>(Card(1), "lockIcon").activeSelf);
        // Changing money and an upgrade level and then reloading shows 700 and one pip, so the
        // first-launch seeding does not run again.
        PlayerPrefs.SetInt("money", 700);
        PlayerPrefs.SetInt("upgrade_0_0", 1);
        shop = Garage();
        Assert.Equal(("700", 1), (shop.moneyText.text, Program.Pips(shop.LevelGroups[0])));
    }

    [Fact]
    public void ABuildWithoutAdsGrantsCoinsOnce()
    {
        // A build without ads starts at 6800 coins; after money is set to 100, a reload still
        // shows 100, so the grant is given only once.
        AdsSettings.adsEnabled = false;
        Assert.Equal("6800", Garage().moneyText.text);
        PlayerPrefs.SetInt("money", 100);
        Assert.Equal("100", Garage().moneyText.text);
    }

    [Fact]
    public void BrowsingShowsPricesAndHidesTheEndButtons()
    {
        var shop = Garage();
        // Moving to vehicle 1 shows its price, reveals Buy and Previous, and resets the skin
        // selection to 0.
        shop.BTN_ChangeHelicopter(1);
        Assert.Equal(("2000", true, true, 0), (shop.HelicopterCostText.text, shop.BuyButton.activeSelf, shop.PreviousHelicopterButton.activeSelf, shop.selectedmaterial));
        // Six more steps reach the last vehicle, priced 100500, where Next is hidden; seven steps
        // back return to the owned first vehicle with Buy and Previous hidden.
        for (int i = 0; i < 6; i++)
            shop.BTN_ChangeHelicopter(1);
        Assert.Equal(("100500", false), (shop.HelicopterCostText.text, shop.NextHelicopterButton.activeSelf));
        for (int i = 0; i < 7; i++)
            shop.BTN_ChangeHelicopter(-1);
        Assert.Equal(("Owned", false, false), (shop.HelicopterCostText.text, shop.BuyButton.activeSelf, shop.PreviousHelicopterButton.activeSelf));
    }

    [Fact]
    public void BuyingAVehicleTakesTheExactPriceAndShowsAnAdFromTheSecondOn()
    {
        var shop = Garage();
        // Paying exactly 2000 leaves 0 coins. The first purchase prints no ad, while the second,
        // with 3000, prints an upgrade ad.
        shop.GiveHimSomeMoney(2000);
        shop.BTN_ChangeHelicopter(1);
        var first = Output(shop.BTN_BuyHelicopter);
        Assert.Equal((0, "Owned", true), (PlayerPrefs.GetInt("money"), shop.HelicopterCostText.text, shop.UpgradeButtons[0].activeSelf));
        Assert.Contains("BuyItem 1 2", first);
        Assert.DoesNotContain("Ad shown", first);
        shop.GiveHimSomeMoney(3000);
        shop.BTN_ChangeHelicopter(1);
        Assert.Contains("Ad shown: upgrade", Output(shop.BTN_BuyHelicopter));
        // 3999 against a price of 4000 is refused: money stays the same, the price stays visible,
        // and the no-money window opens.
        shop.GiveHimSomeMoney(3999);
        shop.BTN_ChangeHelicopter(1);
        var refused = Output(shop.BTN_BuyHelicopter);
        Assert.Equal((3999, "4000", true), (PlayerPrefs.GetInt("money"), shop.HelicopterCostText.text, shop.noMoney.activeSelf));
        Assert.Contains("NoMoney", refused);
        Assert.Contains("window 7", refused);
    }

    [Fact]
    public void UpgradesRaiseTheLevelUntilTheCapShowsMax()
    {
        var shop = Garage();
        // The two upgrades cost 150 and then 250, so 400 coins end at 0. Level 2 reaches the cap
        // of 2 shown by MaxGroups, which hides the button and price and shows the MAX label.
        shop.GiveHimSomeMoney(400);
        var output = Output(() => shop.BTN_BuyUpgrade(0));
        Assert.Contains("BuyUpgrade 1 1 0.125", output);
        Assert.Contains("Ad shown: upgrade", output);
        Assert.Equal((1, "250", true), (Program.Pips(shop.LevelGroups[0]), shop.UpgradeCostTexts[0].text, shop.UpgradeButtons[0].activeSelf));
        shop.BTN_BuyUpgrade(0);
        var label = shop.Maxupdates[0].GetComponentInChildren<Text>();
        Assert.Equal((2, false, false), (Program.Pips(shop.LevelGroups[0]), shop.UpgradeButtons[0].activeSelf, shop.UpgradeCostTexts[0].gameObject.activeSelf));
        Assert.Equal((true, "MAX", 0), (label.gameObject.activeSelf, label.text, PlayerPrefs.GetInt("money")));
    }

    [Fact]
    public void SkinsAreBoughtOnceThenSelectedAndTheModelWearsThem()
    {
        var shop = Garage();
        // Skin 1 costs the full 500, so skin 2 is refused and its lock stays on. Selecting 0 and
        // then 1 again costs nothing more.
        shop.GiveHimSomeMoney(500);
        shop.SetMaterial(1);
        shop.SetMaterial(2);
        Time.RunFrame();
        Assert.Equal((1, false, true, true, 1), (shop.selectedmaterial, shop.Locks[0].activeSelf, shop.Locks[1].activeSelf, shop.noMoney.activeSelf, PlayerPrefs.GetInt("material")));
        Assert.Equal(Color.cyan, shop.MatButtons[1].GetComponent<Image>().color);
        Assert.Equal(Color.white, shop.MatButtons[0].GetComponent<Image>().color);
        var skins = shop.HelicopterPictures[0].GetComponent<SkinChanging>();
        skins.SetMaterial(shop.selectedmaterial);
        Assert.Equal("skin 1", skins.materialplaces[0].GetComponent<SkinnedMeshRenderer>().material.name);
        shop.SetMaterial(0);
        shop.SetMaterial(1);
        Assert.Equal((1, 0), (shop.selectedmaterial, PlayerPrefs.GetInt("money")));
        // On vehicle 1, choosing skin 3 leaves the selection and the saved material at 0.
        shop.BTN_ChangeHelicopter(1);
        shop.SetMaterial(3);
        Assert.Equal((0, 0), (shop.selectedmaterial, PlayerPrefs.GetInt("material")));
    }

    [Fact]
    public void OwnershipIsShownByAnyValueWhileTheShopNextButtonNeedsOne()
    {
        var shop = Garage();
        // A saved value of 2 still reads as owned, yet the shop's Next button stays
        // non-interactable.
        PlayerPrefs.SetInt("helicopterbought_1", 2);
        shop.BTN_ChangeHelicopter(1);
        Time.RunFrame();
        Assert.Equal(("Owned", false), (shop.HelicopterCostText.text, shop.shopNextButton.interactable));
    }

    [Fact]
    public void TrackCardsShowStarsBestTimeAndTheirWindow()
    {
        // Two saved stars light the first two of three icons, and the saved best time is shown as
        // text.
        PlayerPrefs.SetInt("levelStars0", 2);
        PlayerPrefs.SetFloat("bestTimeOnLevel0", 61.5f);
        Garage();
        var (open, locked) = (Card(0), Card(1));
        Assert.Equal(new[] { true, true, false }, Program.Get<GameObject[]>(open, "starOn").Select(s => s.activeSelf));
        Assert.Equal("61.5", Program.Get<Text>(open, "bestTime").text);
        Assert.True(Program.Get<GameObject>(open, "selectWindow").activeSelf);
        // A locked card shows no stars, hides its best-time block, and shows a money window with
        // price 1000 in place of the number.
        Assert.True(Program.Get<GameObject[]>(locked, "starOn").All(s => !s.activeSelf));
        Assert.False(Program.Get<Text>(locked, "bestTime").transform.parent.gameObject.activeSelf);
        Assert.Equal((true, false, "1000"), (Program.Get<GameObject>(locked, "moneyWindow").activeSelf, locked.NumObj.activeSelf, locked.priseText.text));
    }

    [Fact]
    public void AnOpenTrackStartsItsRaceAndALockedOneDoesNot()
    {
        Garage();
        // Clicking the locked card starts no race and saves no TrackNum key.
        Assert.Null(Race(1));
        Assert.False(PlayerPrefs.HasKey("TrackNum"));
        Assert.Contains("TapPlayGame", Output(() => Race(0)));
        Assert.NotNull(Object.FindObjectOfType<Track>());
        Assert.Equal(new[] { 0, 0, 1 }, new[] { "TrackNum", "levelCurrent", "TrackBarierEnable" }.Select(k => PlayerPrefs.GetInt(k)));
    }

    [Fact]
    public void TheRaceIsSetUpFromTheMarkerAndTheWaypoints()
    {
        Garage();
        // Seeding Random fixes the placement so the printed positions can be compared exactly.
        UnityEngine.Random.InitState(1);
        var track = Race(0);
        var gate = Object.FindObjectOfType<StartGate>().transform;
        Assert.Equal("(0, 1, 5) (2, 2, 2)", gate.position + " " + gate.localScale);
        // Every start position is parented to the gate, and the first sits at (0, 1, 9).
        Assert.All(track.startPosition, p => Assert.Same(gate, p.parent));
        Assert.Equal("(0, 1, 9)", track.startPosition[0].position.ToString());
        Assert.Equal(1, track.totalCheckPoint);
        Assert.All(Object.FindObjectsOfType<WP>().SelectMany(p => p.childPosition), p => Assert.False(p.GetComponent<MeshRenderer>().enabled));
        // TrackBarierEnable was saved as 1 when the race started, and a barrier prop is present.
        Assert.Contains(track.probsParrent.Childs(), p => p.gameObject.name == "barier");
    }

    [Fact]
    public void WithoutBarriersPropsStandOnHiddenWaypointsAtTheirHeights()
    {
        // Opening level 1 makes card 1 clickable, so its race can start.
        PlayerPrefs.SetInt("levelOpened_1", 1);
        Garage();
        UnityEngine.Random.InitState(1);
        var track = Race(1);
        // Only child positions of waypoints not visible to the player are collected, and every
        // prop must stand on one of them at height 0.36.
        var places = Object.FindObjectsOfType<WP>().Where(p => !p.visibleforPlayer).SelectMany(p => p.childPosition).Select(p => (p.position.x, p.position.z)).ToList();
        Assert.NotEmpty(track.probsParrent.Childs());
        Assert.All(track.probsParrent.Childs(), p => Assert.Contains((p.position.x, p.position.z), places));
        Assert.All(track.probsParrent.Childs(), p => Assert.Equal(0.36f, p.position.y));
    }

    [Fact]
    public void APassedCheckpointHidesAndOnlyACheckCounts()
    {
        Garage();
        Race(0);
        var marker = Object.FindObjectOfType<WPShow>();
        // Passing the marker hides it and raises PlayerCount to 1. With Check cleared, a second
        // pass leaves the count unchanged.
        marker.Next();
        Assert.Equal((false, 1), (marker.gameObject.activeSelf, GeneralController.Instance.PlayerCount));
        marker.Check = false;
        marker.Next();
        Assert.Equal(1, GeneralController.Instance.PlayerCount);
    }

    [Fact]
    public void TheCameraFollowsThePlayerUnlessPaused()
    {
        var shop = Garage();
        // While paused the camera stays at (0, 5, 5); after unpausing, 120 frames bring it to (10,
        // 17, 5).
        shop.SetPause(true);
        Race(0);
        var camera = Object.FindObjectOfType<SmoothFollow>().transform;
        Assert.Equal("(0, 5, 5)", camera.position.ToString());
        shop.SetPause(false);
        for (int i = 0; i < 120; i++)
            Time.RunFrame();
        Assert.Equal("(10, 17, 5)", camera.position.ToString());
    }

    [Fact]
    public void RewardsAreSavedAndLeavingTheShopShowsAnAd()
    {
        var shop = Garage();
        // One frame after the reward, the saved money and the label both read 250.
        shop.GiveHimSomeMoney(250);
        Time.RunFrame();
        Assert.Equal((250, "250"), (PlayerPrefs.GetInt("money"), shop.moneyText.text));
        Assert.Contains("Ad shown: shop", Output(shop.ExitShop));
    }

    [Fact]
    public void TheRouteToTheNextWaypointIsDrawn()
    {
        Garage();
        Race(0);
        var point = Object.FindObjectsOfType<WP>()[0];
        // The gizmo prints a line from this waypoint to its next one; once NextWp is null, no
        // arrow is printed.
        Assert.Contains("(0, 0, 0) -> (10, 0, 20)", Output(() => point.gameObject.SendMessage("OnDrawGizmos")));
        point.NextWp = null;
        Assert.DoesNotContain("->", Output(() => point.gameObject.SendMessage("OnDrawGizmos")));
    }

    [Fact]
    public void RandomHelpers()
    {
        var items = new[] { "a", "b", "c", "d" };
        // RandomArray(2) gives two distinct items, while asking for 6 from 4 still returns 6
        // items.
        Assert.Contains(items.RandomItem(), items);
        Assert.Equal(2, items.RandomArray(2).Distinct().Count());
        Assert.Equal(6, items.RandomArray(6).Length);
        // Over 50 draws, 0 turns up both with and without the flag, so the first element can be
        // picked.
        Assert.Contains(0, Enumerable.Range(0, 50).SelectMany(i => new[] { 0, 1, 2, 3 }.RandomArray(2)));
        Assert.Contains(0, Enumerable.Range(0, 50).SelectMany(i => new[] { 0, 1 }.RandomArray(1, false)));
        var repeated = new[] { "a", "a", "a" };
        // The calls run on tasks with a two-second limit, so a hang on repeated items fails the
        // test instead of blocking the run.
        Assert.True(Task.WaitAll(new Task[] { Task.Run(() => repeated.RandomArray(2)), Task.Run(() => repeated.RandomArray(2, false)) }, 2000));
        // The Contains used here reports false for a null search value even when the array holds
        // null.
        Assert.False(new[] { null, "a" }.Contains(null));
        Assert.True(new[] { null, "a" }.Contains("a"));
        var root = new GameObject("root").transform;
        new GameObject("child").transform.SetParent(root);
        new GameObject("grandchild").transform.SetParent(root.GetChild(0));
        // Childs returns only direct children, so the grandchild is not counted.
        Assert.Single(root.Childs());
        var yaw = QuaternionExtensions.RandomYRotation();
        // Zero x and z components mean the rotation turns only about the Y axis.
        Assert.Equal((0f, 0f), (yaw.x, yaw.z));
    }
}
