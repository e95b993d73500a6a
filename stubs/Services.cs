// Plain stand-ins for the ad and analytics services, which are not rebuilt here: each prints
// what the real service would show or report.
using System;

public class ADS_Manager
{
    public static readonly ADS_Manager Instance = new ADS_Manager();

    public void Show(string placement) { Console.WriteLine("Ad shown: " + placement); }
}

public static class AdsSettings
{
    // This build shows ads; only a test's own call turns them off.
    public static bool adsEnabled = true;

    public static bool IsAdsEnabled() { return adsEnabled; }
}

public class AnalyticsWizard
{
    public static readonly AnalyticsWizard Instance = new AnalyticsWizard();

    public void BuyUpgrade(int kind, int upgradeType, float progress) { Console.WriteLine($"Analytics: BuyUpgrade {kind} {upgradeType} {progress}"); }
    public void BuyItem(int kind, int item) { Console.WriteLine($"Analytics: BuyItem {kind} {item}"); }
    public void NoMoney() { Console.WriteLine("Analytics: NoMoney"); }
    public void TapPlayGame() { Console.WriteLine("Analytics: TapPlayGame"); }
}

public class AnalyticsWindow
{
    public static readonly AnalyticsWindow Instance = new AnalyticsWindow();

    public void ApplyWindow(int window) { Console.WriteLine("Analytics: window " + window); }
}
