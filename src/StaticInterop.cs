using System;

/// <summary>
/// Static event lets code request an ad without holding any reference.
/// </summary>
public class StaticInterop
{
    public static event EventHandler ShowAd;

    public static void FireShowAd()
    {
        if (ShowAd != null)
        {
            ShowAd(null, null);
        }
    }
}
