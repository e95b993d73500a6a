/*
 * Drives the vehicle shop screen and keeps the shop's progress in PlayerPrefs: money, the selected
 * and owned vehicles, per-stat upgrade levels and their caps, bought skins, and opened tracks with
 * their stars. Start seeds first-run values, settles the starting money and draws the window. The
 * button handlers spend through Buy, write their keys and refresh through UpdateShopWindow, which
 * rebuilds the widgets from the stored values. The money field is a cache that Update reloads from
 * PlayerPrefs each frame. The inspector arrays are indexed in parallel with vehicle, stat and skin
 * indices.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {

    [SerializeField]
    private TrasesMenu[] trases;
 
    public int money;
    public Text moneyText;
    public GameObject[] HelicopterPictures;
    public GameObject[] Maxupdates;
    public GameObject BuyButton;
    public GameObject[] red;
    public GameObject noMoney;
    public Text HelicopterCostText;
    public Image[] Bars;
    public Transform[] LevelGroups;
    public Image[] BarsMaxAvailable;
    public Transform[] MaxGroups;
    /// <summary>
    /// Price for each vehicle index. UpdateShopWindow and BTN_BuyHelicopter index it by
    /// selectedanimal, so it must have an entry for every vehicle the picture list allows.
    /// </summary>
    readonly int[] HelicoptersCost = { 0, 2000, 3000, 4000, 5000, 6000, 7000, 100500 };
    readonly int[] UpgradeCost = { 200, 300, 450, 600, 900, 1200, 2000, 3500, 4500, 6000 };
    /// <summary>
    /// Upgrade prices, with one row per stat index and one column per current level. With 8
    /// columns, level 8 has no price, which is why UpdateShopWindow checks level &lt; 8.
    /// </summary>
    readonly int[,] UpgradeCostStat = { { 150, 250, 350, 450, 550, 650, 750, 850 }, { 150, 250, 350, 450, 550, 650, 750, 850 }, { 150, 250, 350, 450, 550, 650, 750, 850 }, { 150, 250, 350, 450, 550, 650, 750, 850 }, { 150, 250, 350, 450, 550, 650, 750, 850 } };
    int defaultMaterial;
    public int[]MatCost;
    public int[] MatSelected;
    public GameObject[] UpgradeButtons;
    public GameObject[] MatButtons;
    public GameObject[] Locks;
    public Text[] UpgradeCostTexts;
    public GameObject NextHelicopterButton;
    public GameObject PreviousHelicopterButton;
    public int selectedanimal=0;
    public int selectedmaterial=0;
    public Button shopNextButton;
    private static ShopManager instance;
    public static ShopManager Instance
    {
        get
        {
            // Falls back to a scene search when this is accessed before Awake has run, for example
            // from another object's Awake.
            if (instance == null) instance = FindObjectOfType<ShopManager>();
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;
        }
        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a ShopManager.
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Selects skin i for the current vehicle. Skin 0 is free; other skins are bought once through
    /// Buy and then remembered under a per-vehicle, per-skin key. If the vehicle's ownership value
    /// is not 1, the selection falls back to skin 0 and the per-vehicle choice is not saved.
    /// </summary>
    public void SetMaterial(int i)
    {
        int matBought = PlayerPrefs.GetInt("selectedanimal" + selectedanimal + " " + i);
        if (PlayerPrefs.GetInt("helicopterbought_" + selectedanimal) == 1)
        {
            if (matBought == 0 && i != 0)
            {
                // A failed purchase leaves selectedmaterial unchanged, so the previous skin is the
                // one saved below.
                if (Buy(MatCost[i]))
                {
                    PlayerPrefs.SetInt("selectedanimal" + selectedanimal + " " + i, 1);
                    money = PlayerPrefs.GetInt("money");
                    PlayerPrefs.SetInt("money", money);
                    UpdateShopWindow();
                    selectedmaterial = i;
                    ADS_Manager.Instance.Show("upgrade");
                }
            }
            else
            {
              
                selectedmaterial = i;
            }
            PlayerPrefs.SetInt("matselect " + selectedanimal, selectedmaterial);

        }
        else
            selectedmaterial = 0;
        // Stores the skin actually selected, not a requested one that was not bought or applied.
        PlayerPrefs.SetInt("material", selectedmaterial);

    }

    /// <summary>
    /// Rebuilds the shop UI from PlayerPrefs and reloads money and selectedanimal from there, so
    /// callers must write a new selection before calling this.
    /// </summary>
    public void UpdateShopWindow()
    {
        money = PlayerPrefs.GetInt("money");
        selectedanimal = PlayerPrefs.GetInt("selectedanimal", 0);
        Debug.Log(selectedanimal);
        for (int i = 0; i < HelicopterPictures.Length; i++)
        {
            if (i == selectedanimal)
                HelicopterPictures[i].SetActive(true);
            else
                HelicopterPictures[i].SetActive(false);

        }
        // Each track's open and bought state comes from whether its levelOpened key equals 1.
        for(int i=0; i<trases.Length;i++)
        {
            if (PlayerPrefs.GetInt("levelOpened_" + i) == 1)
                trases[i].IsOpen(true);
            else
                trases[i].IsOpen(false);
            trases[i].IsBuy(PlayerPrefs.GetInt("levelOpened_" + i) == 1);
        }
        // Ownership here is tested by key presence, while SetMaterial and Update test for the
        // value 1. The shown code only ever stores 1 under this key.
        if (PlayerPrefs.HasKey("helicopterbought_" + selectedanimal))
        {
           
            BuyButton.SetActive(false);
            HelicopterCostText.text = "Owned";
            SetUpgradeButtons(true);
        }
        else
        {
            BuyButton.SetActive(true);
            Debug.Log(selectedanimal);
            HelicopterCostText.text = HelicoptersCost[selectedanimal].ToString();
            SetUpgradeButtons(false);

        }
        // Hides Previous on the first vehicle and Next on the last. This keeps
        // BTN_ChangeHelicopter, which does no bounds check, from stepping outside the picture
        // list.
        if (selectedanimal <= 0)
            PreviousHelicopterButton.SetActive(false);
        else
            PreviousHelicopterButton.SetActive(true);
        if (selectedanimal >= HelicopterPictures.Length-1)
            NextHelicopterButton.SetActive(false);
        else
            NextHelicopterButton.SetActive(true);
        // For stat i, Bars, LevelGroups, MaxGroups, UpgradeCostTexts and the rows of
        // UpgradeCostStat are indexed together, so each needs at least Bars.Length entries. A
        // group's children are switched on below the level; for example, level 3 shows children 0
        // to 2.
        for (int i = 0; i < Bars.Length; i++)
        {
            int level = PlayerPrefs.GetInt("upgrade_" + selectedanimal + "_" + i);
            int maxLevel = PlayerPrefs.GetInt("upgrademax_" + selectedanimal + "_" + i);
            if (LevelGroups[i] != null)
                for(int j=0; j<LevelGroups[i].childCount; j++)
                {
                    LevelGroups[i].GetChild(j).gameObject.SetActive(j<level);
                }
            if (MaxGroups[i] != null)
                for (int j = 0; j < MaxGroups[i].childCount; j++)
                {
                    MaxGroups[i].GetChild(j).gameObject.SetActive(j < maxLevel);
                }

            if (level < 8)
            {
                UpgradeCostTexts[i].gameObject.SetActive(true);
                UpgradeCostTexts[i].text = UpgradeCostStat[i, level].ToString();
            }
            else
            {
                UpgradeCostTexts[i].gameObject.SetActive(false);
            }

            // This check runs last and decides the text's final visibility. The earlier check only
            // guards the price lookup against level 8.
            if (level == maxLevel)
            {
                UpgradeCostTexts[i].gameObject.SetActive(false);
            }
            else
            {
                UpgradeCostTexts[i].gameObject.SetActive(true);
            }
        }
        // Skins 1 to 3 map to Locks 0 to 2; skin 0 has no lock.
        for (int i = 1; i < 4; i++)
        {
            if (PlayerPrefs.GetInt("selectedanimal" + selectedanimal + " " + i) == 1)
            {
                Locks[i - 1].SetActive(false);

            }
            else
            {
                Locks[i - 1].SetActive(true);
            }
        }
        UpdateStars();
    }

    /// <summary>
    /// Resets each stat to hidden. For an owned vehicle it then shows the label and either the
    /// upgrade button, while the level is below the cap, or the MAX text at the cap.
    /// </summary>
    private void SetUpgradeButtons(bool owned)
    {
        for (int i = 0; i < UpgradeButtons.Length; i++)
        {
            Maxupdates[i].GetComponentInChildren<Text>().text = string.Empty;
            UpgradeButtons[i].SetActive(false);
            Maxupdates[i].GetComponentInChildren<Text>().gameObject.SetActive(false);
            if (owned)
            {
                Maxupdates[i].GetComponentInChildren<Text>().gameObject.SetActive(true);
                if (PlayerPrefs.GetInt("upgrade_" + selectedanimal + "_" + i) < PlayerPrefs.GetInt("upgrademax_" + selectedanimal + "_" + i))
                    UpgradeButtons[i].SetActive(true);
                else
                {
                    Maxupdates[i].GetComponentInChildren<Text>().text = "MAX";
                }

            }
        }

    }
    /// <summary>
    /// Runs only when no money key is stored. It marks vehicle 0 as owned and track 0 as opened,
    /// and gives vehicles 0 to 6 a fixed starting level and cap for each of their five stats
    /// (vehicle 0 starts at 0 of 2, vehicle 5 at 6 of 8). Tracks with no stars entry get -1.
    /// </summary>
    private void SetStartParams()
    {
        if(!PlayerPrefs.HasKey("money"))
        {
            PlayerPrefs.SetInt("currentmission", 1);
            PlayerPrefs.SetInt("selectedanimal", 0);
            PlayerPrefs.SetInt("helicopterbought_0", 1);
            PlayerPrefs.SetInt("levelOpened_0", 1);
            PlayerPrefs.SetInt("upgrade_0_0", 0);
            PlayerPrefs.SetInt("upgrade_0_1", 0);
            PlayerPrefs.SetInt("upgrade_0_2", 0);
            PlayerPrefs.SetInt("upgrade_0_3", 0);
            PlayerPrefs.SetInt("upgrade_0_4", 0);

            PlayerPrefs.SetInt("upgrade_1_0", 1);
            PlayerPrefs.SetInt("upgrade_1_1", 1);
            PlayerPrefs.SetInt("upgrade_1_2", 1);
            PlayerPrefs.SetInt("upgrade_1_3", 1);
            PlayerPrefs.SetInt("upgrade_1_4", 1);

            PlayerPrefs.SetInt("upgrade_2_0", 2);
            PlayerPrefs.SetInt("upgrade_2_1", 2);
            PlayerPrefs.SetInt("upgrade_2_2", 2);
            PlayerPrefs.SetInt("upgrade_2_3", 2);
            PlayerPrefs.SetInt("upgrade_2_4", 2);

            PlayerPrefs.SetInt("upgrade_3_0", 3);
            PlayerPrefs.SetInt("upgrade_3_1", 3);
            PlayerPrefs.SetInt("upgrade_3_2", 3);
            PlayerPrefs.SetInt("upgrade_3_3", 3);
            PlayerPrefs.SetInt("upgrade_3_4", 3);

            PlayerPrefs.SetInt("upgrade_4_0", 4);
            PlayerPrefs.SetInt("upgrade_4_1", 4);
            PlayerPrefs.SetInt("upgrade_4_2", 4);
            PlayerPrefs.SetInt("upgrade_4_3", 4);
            PlayerPrefs.SetInt("upgrade_4_4", 4);

            PlayerPrefs.SetInt("upgrade_5_0", 6);
            PlayerPrefs.SetInt("upgrade_5_1", 6);
            PlayerPrefs.SetInt("upgrade_5_2", 6);
            PlayerPrefs.SetInt("upgrade_5_3", 6);
            PlayerPrefs.SetInt("upgrade_5_4", 6);

            PlayerPrefs.SetInt("upgrade_6_0", 6);
            PlayerPrefs.SetInt("upgrade_6_1", 6);
            PlayerPrefs.SetInt("upgrade_6_2", 6);
            PlayerPrefs.SetInt("upgrade_6_3", 6);
            PlayerPrefs.SetInt("upgrade_6_4", 6);


            PlayerPrefs.SetInt("upgrademax_0_0", 2);
            PlayerPrefs.SetInt("upgrademax_0_1", 2);
            PlayerPrefs.SetInt("upgrademax_0_2", 2);
            PlayerPrefs.SetInt("upgrademax_0_3", 2);
            PlayerPrefs.SetInt("upgrademax_0_4", 2);

            PlayerPrefs.SetInt("upgrademax_1_0", 3);
            PlayerPrefs.SetInt("upgrademax_1_1", 3);
            PlayerPrefs.SetInt("upgrademax_1_2", 3);
            PlayerPrefs.SetInt("upgrademax_1_3", 3);
            PlayerPrefs.SetInt("upgrademax_1_4", 3);

            PlayerPrefs.SetInt("upgrademax_2_0", 4);
            PlayerPrefs.SetInt("upgrademax_2_1", 4);
            PlayerPrefs.SetInt("upgrademax_2_2", 4);
            PlayerPrefs.SetInt("upgrademax_2_3", 4);
            PlayerPrefs.SetInt("upgrademax_2_4", 4);

            PlayerPrefs.SetInt("upgrademax_3_0", 5);
            PlayerPrefs.SetInt("upgrademax_3_1", 5);
            PlayerPrefs.SetInt("upgrademax_3_2", 5);
            PlayerPrefs.SetInt("upgrademax_3_3", 5);
            PlayerPrefs.SetInt("upgrademax_3_4", 5);

            PlayerPrefs.SetInt("upgrademax_4_0", 6);
            PlayerPrefs.SetInt("upgrademax_4_1", 6);
            PlayerPrefs.SetInt("upgrademax_4_2", 6);
            PlayerPrefs.SetInt("upgrademax_4_3", 6);
            PlayerPrefs.SetInt("upgrademax_4_4", 6);

            PlayerPrefs.SetInt("upgrademax_5_0", 8);
            PlayerPrefs.SetInt("upgrademax_5_1", 8);
            PlayerPrefs.SetInt("upgrademax_5_2", 8);
            PlayerPrefs.SetInt("upgrademax_5_3", 8);
            PlayerPrefs.SetInt("upgrademax_5_4", 8);

            PlayerPrefs.SetInt("upgrademax_6_0", 8);
            PlayerPrefs.SetInt("upgrademax_6_1", 8);
            PlayerPrefs.SetInt("upgrademax_6_2", 8);
            PlayerPrefs.SetInt("upgrademax_6_3", 8);
            PlayerPrefs.SetInt("upgrademax_6_4", 8);
            
            for (int i = 0; i < trases.Length; i++)
            {
                if (!PlayerPrefs.HasKey("levelStars" + i))
                {
                    PlayerPrefs.SetInt("levelStars" + i, -1);
                }
            }
        }
       
    }
    /// <summary>
    /// Seeding must come before UpdateShopWindow, which reads the seeded keys.
    /// </summary>
    void Start () {
        SetStartParams();
        UpdateShopWindow();

        // With ads disabled, money is set to 6800 once, guarded by a flag key, and left alone on
        // later launches. Otherwise the stored amount is written back, which also creates the
        // money key so SetStartParams does not seed again.
        if(AdsSettings.IsAdsEnabled() == false)
        {
            if(PlayerPrefs.GetInt("AmazonMoney") != 1 )
            {
                  PlayerPrefs.SetInt("money", 6800);
                PlayerPrefs.SetInt("AmazonMoney", 1);
                money = PlayerPrefs.GetInt("money");
                moneyText.text = money.ToString();
            }
              
        }
        else
        {
              money = PlayerPrefs.GetInt("money", 0);
            PlayerPrefs.SetInt("money", money);
            moneyText.text = money.ToString();
        }
      
       

    }
   
    // Update is called once per frame
    void Update () {
        // Reloads money every frame so the field and label follow PlayerPrefs changes made
        // elsewhere. The chosen skin button is tinted cyan and the others white.
        money = PlayerPrefs.GetInt("money");
        moneyText.text = money.ToString();
        foreach (var obj in MatButtons)
            obj.GetComponent<Image>().color = Color.white;
        MatButtons[selectedmaterial].GetComponent<Image>().color = Color.cyan;
        // The default of 0 keeps the button off for vehicles never bought.
        shopNextButton.interactable = (PlayerPrefs.GetInt("helicopterbought_" + selectedanimal, 0) == 1);
    }
    /// <summary>
    /// Adds to the cached field, which Update has refreshed from PlayerPrefs, and stores the sum.
    /// </summary>
    public void GiveHimSomeMoney(int amount)
    {
        money += amount;
        PlayerPrefs.SetInt("money", money);
    }
    public void BTN_ChangeHelicopter(int next)
    {
        selectedanimal+=next;
        // Passes defaultMaterial, which is never assigned and so stays skin 0, to SetMaterial.
        SetMaterial(defaultMaterial);
        PlayerPrefs.SetInt("material", 0);
        // This must be written before UpdateShopWindow, which reloads selectedanimal from
        // PlayerPrefs and would otherwise restore the previous vehicle.
        PlayerPrefs.SetInt("selectedanimal", selectedanimal);
        
        UpdateShopWindow();
   }
    /// <summary>
    /// Spends the price for the stat's current level and raises that level by one. The level is not
    /// compared with its cap here; SetUpgradeButtons hides the button once the cap is reached.
    /// </summary>
    public void BTN_BuyUpgrade(int index)
    {
        string key = "upgrade_" + selectedanimal + "_" + index ;
        int level = PlayerPrefs.GetInt(key);
       
        if (Buy(UpgradeCostStat[index,level]))
        {
            PlayerPrefs.SetInt(key, level + 1);
            int upgradeType = 1;  //1 - спидфан , 2 - блейд, 3 - быстрые полеты
            if (index == 0)
            {
                upgradeType = 1;  
            }
            else if (index == 4)
            {
                upgradeType = 2;
            }
            else if (index == 1)
            {
                upgradeType = 3;
            }
            // The progress sent is the new level over 8; for example, an upgrade from level 2
            // reports 3/8 = 0.375.
            AnalyticsWizard.Instance.BuyUpgrade(1, upgradeType, (level + 1f) / 8f);
            PlayerPrefs.SetInt("money", money);
            ADS_Manager.Instance.Show("upgrade");
        }
        // Runs whether or not the purchase succeeded, so a failed attempt still refreshes the
        // window.
        UpdateShopWindow(); 
    }
    private void UpdateStars()
    {
        for (int i = 0; i < trases.Length; i++)
        {
            trases[i].OpenStar(PlayerPrefs.GetInt("levelStars" + i,-1));
        }
    }
    /// <summary>
    /// Starts a track only when its level has an opened key. The barrier flag is stored as 1 or 0.
    /// </summary>
    public void btnSelectTrack(int index, int level,bool berierEnable)
    {
        if (PlayerPrefs.HasKey("levelOpened_" + level))
        {
            PlayerPrefs.SetInt("TrackNum", index);
            PlayerPrefs.SetInt("levelCurrent", level);
            PlayerPrefs.SetInt("TrackBarierEnable", berierEnable? 1 : 0);
            AnalyticsWizard.Instance.TapPlayGame();
            MenuManager.Instance.btnStart(); 
        }
        UpdateShopWindow();
    }
    public void ExitShop()
    {
        ADS_Manager.Instance.Show("shop");
    }
    /// <summary>
    /// The first vehicle purchase only sets the ad flag; later purchases show an ad.
    /// </summary>
    public void BTN_BuyHelicopter()
    {
        if (Buy(HelicoptersCost[selectedanimal]))
        {
           
            PlayerPrefs.SetInt("helicopterbought_" + selectedanimal, 1);
            AnalyticsWizard.Instance.BuyItem(1, selectedanimal + 1); 

            PlayerPrefs.SetInt("money", money);
            if (PlayerPrefs.GetInt("ADS_buyitem") == 1)
            {
                ADS_Manager.Instance.Show("upgrade");
            }
            else
            {
                PlayerPrefs.SetInt("ADS_buyitem", 1);
            }
        }
        UpdateShopWindow();
    }
    /// <summary>
    /// Succeeds when the price equals the money too: a price of 300 against 300 leaves 0. On
    /// failure it reports to analytics, opens the noMoney panel and spends nothing.
    /// </summary>
    public  bool Buy(int price)
    {
        if(price <= money)
        {
            
            money -= price;
            PlayerPrefs.SetInt("money", money);
            return true;
        }
        else
        {
            AnalyticsWizard.Instance.NoMoney();
            AnalyticsWindow.Instance.ApplyWindow(7);
            noMoney.SetActive(true);
            return false;
        }
    }
    /// <summary>
    /// A timeScale of 0 stops time-scaled motion, while Update still runs each frame.
    /// </summary>
    public void SetPause(bool set)
    {
        if (set)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
}
