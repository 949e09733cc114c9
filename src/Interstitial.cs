/*
 * Ad subclass whose only change is reporting its AD_TYPE as "interstitial".
 */
using UnityEngine;

public class Interstitial : Ad
{
    protected override string GetAdType()
    {
        return "interstitial";
    }
}
