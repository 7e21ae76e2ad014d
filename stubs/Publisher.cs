// Stands in for the publisher SDK (GBNHZinit), its ad SDK (GBNHZshow) and the analytics SDK (LANRIDORFlurry); each prints what it would do.
using System;

/// <summary>
/// Publisher settings.
/// </summary>
public static class GBNHZinit
{
    /// <summary>
    /// No policy address is configured here, so callers fall back to their own.
    /// </summary>
    public static string GetUrlPolicy()
    {
        return "";
    }
}

/// <summary>
/// Ads: prints the placement that would be shown.
/// </summary>
public class GBNHZshow
{
    public static GBNHZshow Instance { get; } = new GBNHZshow();

    public void Show(string placement)
    {
        Console.Out.WriteLine("Ad: " + placement);
    }
}

/// <summary>
/// Analytics: prints the event that would be sent.
/// </summary>
public class LANRIDORFlurry
{
    public static LANRIDORFlurry Instance { get; } = new LANRIDORFlurry();

    public void pSetEventKeyVal(string key, string value)
    {
        Console.Out.WriteLine("Analytics: " + key + " = " + value);
    }
}
