// The start: does the engine's part. It builds the garage (scene 0) and the race (scenes 1 and
// up) in code, delivers each command-line argument as a click and prints what a player sees.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Usage text, printed when a click cannot be read. Its ranges match the case guards in Click.
    /// </summary>
    const string Clicks = "clicks: next, prev, buy, upgrade:N (0-4), skin:N (0-3), track:N (0-2), pause, resume, exit, reward:N";

    /// <summary>
    /// Delivers the clicks in order and stops at the first one Click rejects, returning 1 after
    /// printing the usage; clicks after it are never delivered.
    /// </summary>
    public static int Main(string[] args)
    {
        // The loader must be set before the first LoadScene, because SceneManager.LoadScene calls
        // it right after destroying the root objects.
        SceneManager.loader = LoadScene;
        // Builds the garage, which also runs one frame, so the first print already shows the state
        // after Start.
        SceneManager.LoadScene(0);
        PrintGarage();
        foreach (var click in args)
        {
            Console.WriteLine("> " + click);
            // The shop is looked up again for each click, because a race ends with scene 0 built
            // anew.
            if (!Click(ShopManager.Instance, click))
            {
                Console.WriteLine(Clicks);
                return 1;
            }
            // FindObjectOfType sees only active objects. A null result means the click left the
            // garage in place, and any non-null result means a race scene was loaded.
            var track = Object.FindObjectOfType<Track>();
            if (track == null)
            {
                // One frame lets Start and Update react to what the click changed before the
                // garage is printed.
                Time.RunFrame();
                PrintGarage();
            }
            else
            {
                RunRace(track);
                // Destroys the race root and builds a fresh garage. It is not printed until the
                // next click.
                SceneManager.LoadScene(0);
            }
        }
        return 0;
    }

    /// <summary>
    /// Every index other than 0 builds the same race. For example, a saved TrackNum of 2 loads
    /// scene 3 and still gets BuildRace.
    /// </summary>
    public static void LoadScene(int buildIndex)
    {
        if (buildIndex == 0)
            BuildGarage();
        else
            BuildRace();
    }

    /// <summary>
    /// Splits the click into a name and an optional number after a colon. When there are two parts,
    /// the second must parse as an int or Click returns false. With no colon, n stays -1, so
    /// "upgrade" alone fails its guard, falls to default and returns false.
    /// </summary>
    static bool Click(ShopManager shop, string click)
    {
        var parts = click.Split(':');
        int n = -1;
        if (parts.Length == 2 && !int.TryParse(parts[1], out n))
            return false;
        // Stays null for clicks that have no on-screen button, so the hidden check below is
        // skipped for them.
        GameObject button = null;
        Action press;
        switch (parts[0])
        {
            case "next": button = shop.NextHelicopterButton; press = () => shop.BTN_ChangeHelicopter(1); break;
            case "prev": button = shop.PreviousHelicopterButton; press = () => shop.BTN_ChangeHelicopter(-1); break;
            case "buy": button = shop.BuyButton; press = shop.BTN_BuyHelicopter; break;
            // Each guard matches what BuildGarage makes: five stats, four skins and three track
            // cards. A number outside the range falls to default, and the click is rejected.
            case "upgrade" when n >= 0 && n < 5: button = shop.UpgradeButtons[n]; press = () => shop.BTN_BuyUpgrade(n); break;
            case "skin" when n >= 0 && n < 4:
                // Applies the shop's selected material index to the SkinChanging on the picture of
                // the selected vehicle.
                press = () =>
                {
                    shop.SetMaterial(n);
                    shop.HelicopterPictures[shop.selectedanimal].GetComponent<SkinChanging>().SetMaterial(shop.selectedmaterial);
                };
                break;
            // The index counts the active TrasesMenu cards in scene order. That is the order
            // BuildGarage creates them, so "track:1" is card 1.
            case "track" when n >= 0 && n < 3: press = Object.FindObjectsOfType<TrasesMenu>()[n].ClickTrack; break;
            case "pause": press = () => shop.SetPause(true); break;
            case "resume": press = () => shop.SetPause(false); break;
            case "exit": press = shop.ExitShop; break;
            case "reward" when n >= 0: press = () => shop.GiveHimSomeMoney(n); break;
            default: return false;
        }
        // activeInHierarchy also treats a button under a hidden parent as hidden. A hidden button
        // is reported and not pressed, but the click still counts as valid, so the run goes on.
        if (button != null && !button.activeInHierarchy)
            Console.WriteLine("That button is hidden.");
        else
            press();
        return true;
    }

    /// <summary>
    /// The object joins the scene list as soon as it is constructed. SetActive wakes nothing while
    /// any parent is inactive; that waits until the root is activated.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.SetActive(active);
        return gameObject;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Names get an index suffix: Row("Star", t, 3) makes "Star 0", "Star 1" and "Star 2". A count
    /// of 0 gives an empty array, as for the first waypoint's places.
    /// </summary>
    static GameObject[] Row(string name, Transform parent, int count, bool active = true)
    {
        return Enumerable.Range(0, count).Select(i => Make(name + " " + i, parent, active)).ToArray();
    }

    /// <summary>
    /// Finds only non-public instance fields that the target's type can see; private fields of base
    /// classes are not returned. A wrong name gives a null FieldInfo, and SetValue then throws.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Uses the same lookup as Set. The cast throws if the field holds another type.
    /// </summary>
    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    // Built inactive and wired, then set active, and one frame run.
    public static void BuildGarage()
    {
        var root = Make("Garage", null, false).transform;
        var shop = Add<ShopManager>("ShopManager", root);
        // Eight vehicle pictures. Each gets four skin materials and a "Model" child whose
        // SkinnedMeshRenderer starts on skin 0, which PrintGarage reads back.
        shop.HelicopterPictures = Row("Vehicle", root, 8);
        foreach (var picture in shop.HelicopterPictures)
        {
            var skins = picture.AddComponent<SkinChanging>();
            skins.materials = Enumerable.Range(0, 4).Select(i => new Material("skin " + i)).ToArray();
            skins.materialplaces = new[] { Make("Model", picture.transform) };
            skins.materialplaces[0].AddComponent<SkinnedMeshRenderer>().material = skins.materials[0];
        }
        // One parent per stat, 0 to 4. Each holds that stat's bar, cap bar, level and cap groups
        // of eight pips, upgrade button, Max label and price text.
        var stats = Enumerable.Range(0, 5).Select(i => Make("Stat " + i, root).transform).ToArray();
        shop.Bars = stats.Select(s => Add<Image>("Bar", s)).ToArray();
        shop.BarsMaxAvailable = stats.Select(s => Add<Image>("Cap bar", s)).ToArray();
        shop.LevelGroups = stats.Select(s => Make("Levels", s).transform).ToArray();
        shop.MaxGroups = stats.Select(s => Make("Caps", s).transform).ToArray();
        foreach (var group in shop.LevelGroups.Concat(shop.MaxGroups))
            Row("Pip", group, 8);
        shop.UpgradeButtons = stats.Select(s => Make("Upgrade", s)).ToArray();
        shop.Maxupdates = stats.Select(s => Make("Max", s)).ToArray();
        foreach (var max in shop.Maxupdates)
            Add<Text>("Label", max.transform);
        shop.UpgradeCostTexts = stats.Select(s => Add<Text>("Price", s)).ToArray();
        // Entry i is the price of skin i, so skin 0 is free and skin 3 costs 1500.
        shop.MatCost = new[] { 0, 500, 1000, 1500 };
        shop.MatButtons = Row("Skin", root, 4);
        // PrintGarage finds the highlighted skin by looking for the one of these Images that is
        // cyan.
        foreach (var button in shop.MatButtons)
            button.AddComponent<Image>();
        shop.Locks = Row("Lock", root, 3);
        shop.BuyButton = Make("Buy", root);
        // Apart from the root, this window is the only object built hidden.
        shop.noMoney = Make("No money", root, false);
        shop.moneyText = Add<Text>("Coins", root);
        shop.HelicopterCostText = Add<Text>("Price", root);
        shop.PreviousHelicopterButton = Make("Previous", root);
        shop.NextHelicopterButton = Make("Next", root);
        shop.shopNextButton = Add<Button>("Shop next", root);
        // Card i gets track and level number i and a cost of 1000 × i (0, 1000, 2000); only card 0
        // enables barriers. Its private fields are filled through Set.
        var cards = new TrasesMenu[3];
        for (int i = 0; i < 3; i++)
        {
            var card = cards[i] = Add<TrasesMenu>("Track " + i, root);
            card.trackNumber = card.levelNumber = i;
            card.berierEnable = i == 0;
            card.costUpdate = 1000 * i;
            Set(card, "starOn", Row("Star", card.transform, 3));
            Set(card, "lockIcon", Make("Lock", card.transform));
            card.NumObj = Make("Number", card.transform);
            // The text sits under a "Best time" object because PrintGarage judges whether the best
            // time shows by that parent.
            Set(card, "bestTime", Add<Text>("Time", Make("Best time", card.transform).transform));
            Set(card, "selectWindow", Make("Select", card.transform));
            Set(card, "moneyWindow", Make("Money", card.transform));
            card.priseText = Add<Text>("Price", card.transform);
        }
        Set(shop, "trases", cards);
        Add<MenuManager>("MenuManager", root);
        // Activating the root wakes each component of the hierarchy once, walking each object's
        // components before its children in the order they were added. So ShopManager wakes before
        // the vehicles, and MenuManager wakes last.
        root.gameObject.SetActive(true);
        // One frame, so Start has run for every component before the first print.
        Time.RunFrame();
    }

    public static void BuildRace()
    {
        var root = Make("Race", null, false).transform;
        var controller = Add<GeneralController>("GeneralController", root);
        // The holder stays inactive even after the root is activated. The templates under it are
        // therefore never woken, and FindObjectsOfType never finds them.
        var prefabs = Make("Prefabs", root, false).transform;
        var manager = Add<PrefabManager>("PrefabManager", root);
        manager.barier = Make("barier", prefabs);
        manager.speedUp = Make("speedUp", prefabs);
        manager.speedDown = Make("speedDown", prefabs);
        var gate = Add<StartGate>("StartGate", prefabs);
        // Two start points sit 2 units left and right of the gate's origin, in the gate's local
        // space.
        gate.startPosition = Row("Start", gate.transform, 2).Select(p => p.transform).ToArray();
        gate.startPosition[0].localPosition = new Vector3(-2, 0, 0);
        gate.startPosition[1].localPosition = new Vector3(2, 0, 0);
        var track = Add<Track>("Track", root);
        Set(track, "startPrefab", gate.gameObject);
        track.startPositionGare = Make("Start marker", root).transform;
        // The marker sits at local (0, 1, 5), is turned 90° about y and has scale 2. RunRace
        // prints the gate's pose next to these values.
        track.startPositionGare.localPosition = new Vector3(0, 1, 5);
        track.startPositionGare.rotation = Quaternion.Euler(0, 90, 0);
        track.startPositionGare.localScale = new Vector3(2, 2, 2);
        track.probsParrent = Make("Props", root).transform;
        // Four waypoints at (0,0,0), (10,0,20), (20,0,40) and (30,0,60). Each NextWp is the
        // following point, and (i + 1) % 4 wraps point 3 back to 0.
        var points = Row("WP", root, 4).Select(p => p.AddComponent<WP>()).ToArray();
        for (int i = 0; i < 4; i++)
        {
            points[i].gameObject.AddComponent<MeshRenderer>();
            points[i].transform.localPosition = new Vector3(10 * i, 0, 20 * i);
            points[i].NextWp = points[(i + 1) % 4].transform;
            // Only point 0 is visible to the player and has no place markers. The others get three
            // markers at local x −3, 0 and 3.
            points[i].visibleforPlayer = i == 0;
            points[i].childPosition = Row("Place", points[i].transform, i == 0 ? 0 : 3).Select(p => p.transform).ToArray();
            for (int j = 0; j < points[i].childPosition.Length; j++)
            {
                points[i].childPosition[j].gameObject.AddComponent<MeshRenderer>();
                points[i].childPosition[j].localPosition = new Vector3(3 * j - 3, 0, 0);
            }
        }
        // The checkpoint sits under point 0 and is given the controller directly, not through
        // GeneralController.Instance.
        var check = Add<WPShow>("Checkpoint", points[0].transform);
        check.Check = true;
        check.GC = controller;
        var player = Make("Player", root);
        // The "Player" tag lets FindGameObjectWithTag find this object. Its position (10, 0, 20)
        // is that of point 1.
        player.tag = "Player";
        player.transform.localPosition = new Vector3(10, 0, 20);
        Add<SmoothFollow>("Camera", root).transform.localPosition = new Vector3(0, 5, 5);
        root.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reads activeSelf only, so an object under a hidden parent still prints as shown.
    /// </summary>
    static string Shown(GameObject gameObject)
    {
        return gameObject.activeSelf ? "shown" : "hidden";
    }

    static void PrintGarage()
    {
        var shop = ShopManager.Instance;
        // The search starts at the picture itself and reaches the SkinnedMeshRenderer on its
        // "Model" child.
        var model = shop.HelicopterPictures[shop.selectedanimal].GetComponentInChildren<SkinnedMeshRenderer>();
        Console.WriteLine($"coins {shop.moneyText.text} | vehicle {shop.selectedanimal}: {shop.HelicopterCostText.text} | buy {Shown(shop.BuyButton)}, previous {Shown(shop.PreviousHelicopterButton)}, next {Shown(shop.NextHelicopterButton)}, shop next {(shop.shopNextButton.interactable ? "on" : "off")}");
        for (int i = 0; i < 5; i++)
        {
            var label = shop.Maxupdates[i].GetComponentInChildren<Text>();
            var price = shop.UpgradeCostTexts[i];
            Console.WriteLine($"  stat {i}: level {Pips(shop.LevelGroups[i])}, cap {Pips(shop.MaxGroups[i])}, price {(price.gameObject.activeSelf ? price.text : "-")}, upgrade {Shown(shop.UpgradeButtons[i])}{(label.gameObject.activeSelf && label.text == "MAX" ? ", MAX" : "")}");
        }
        // Gives -1 when no skin button is cyan.
        var highlighted = Array.FindIndex(shop.MatButtons, b => b.GetComponent<Image>().color.Equals(Color.cyan));
        Console.WriteLine($"  skin locks {string.Join(" ", shop.Locks.Select(Shown))}, highlighted skin {highlighted}, material {model.material.name}");
        foreach (var card in Object.FindObjectsOfType<TrasesMenu>())
        {
            var time = Get<Text>(card, "bestTime");
            Console.WriteLine($"  track {card.trackNumber}: lock {Shown(Get<GameObject>(card, "lockIcon"))}, number {Shown(card.NumObj)}, stars {Get<GameObject[]>(card, "starOn").Count(s => s.activeSelf)}, best time {(time.transform.parent.gameObject.activeSelf ? time.text : "-")}, select {Shown(Get<GameObject>(card, "selectWindow"))}, money window {Shown(Get<GameObject>(card, "moneyWindow"))} {card.priseText.text}");
        }
        Console.WriteLine($"  no-money window {Shown(shop.noMoney)}");
    }

    /// <summary>
    /// Counts the active ones among the group's children. For example, three of eight pips shown
    /// gives 3.
    /// </summary>
    public static int Pips(Transform group)
    {
        return group.Childs().Count(c => c.gameObject.activeSelf);
    }

    /// <summary>
    /// Thirty frames at the stub's fixed step of 1/60 s cover half a second when timeScale is 1.
    /// </summary>
    static void RunRace(Track track)
    {
        // Takes the first active StartGate. The template stays under the inactive holder, so the
        // gate found is a copy placed in the scene.
        var gate = Object.FindObjectOfType<StartGate>().transform;
        Console.WriteLine($"race: gate at {gate.position} turned {gate.rotation} scale {gate.localScale}, start positions {string.Join(" ", track.startPosition.Select(p => p.position))}");
        var camera = Object.FindObjectOfType<SmoothFollow>().transform;
        Console.WriteLine("  camera before " + camera.position);
        for (int i = 0; i < 30; i++)
            Time.RunFrame();
        Console.WriteLine($"  camera after {camera.position}, checkpoints {track.totalCheckPoint}, place markers shown {Object.FindObjectsOfType<WP>().SelectMany(p => p.childPosition).Count(p => p.GetComponent<MeshRenderer>().enabled)}");
        foreach (var prop in track.probsParrent.Childs())
            Console.WriteLine($"  {prop.gameObject.name} at {prop.position}");
        // Nothing else calls OnDrawGizmos here. SendMessage calls it on each component of every
        // active waypoint.
        foreach (var point in Object.FindObjectsOfType<WP>())
            point.gameObject.SendMessage("OnDrawGizmos");
        var check = Object.FindObjectOfType<WPShow>();
        // Passes the checkpoint once. The marker's shown state and PlayerCount are then printed.
        check.Next();
        Console.WriteLine($"  checkpoint passed: marker {Shown(check.gameObject)}, PlayerCount {GeneralController.Instance.PlayerCount}");
    }
}
