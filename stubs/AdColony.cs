// Stand-in for the ad service (not the real ad SDK): only what the game calls. An ad is always
// available; playing one shows nothing and grants its reward (success, amount 1) a frame later,
// or ends without one (no success, amount 0) while a test has set RewardFails.
using System;
using System.Collections;

namespace AdColony
{
    public static class Ads
    {
        // zoneId, success, name, amount
        public static event Action<string, bool, string, int> OnRewardGranted;

        internal static void Grant(string zoneId, bool success, string name, int amount)
        {
            Action<string, bool, string, int> handler = OnRewardGranted;
            if (handler != null) handler(zoneId, success, name, amount);
        }
    }
}

public static class Constants
{
    public const string AdColonyPlay = "PlayAd";
}

// The manager that Keeper adds to itself.
public class AdColonyManager : UnityEngine.MonoBehaviour
{
    public bool RewardFails;

    public bool IsAdAvailable
    {
        get { return true; }
    }

    public void PerformAdColonyAction(string action)
    {
        if (action == Constants.AdColonyPlay) StartCoroutine(GrantLater());
    }

    // The game subscribes just after asking for the ad, so the reward comes on a later frame.
    private IEnumerator GrantLater()
    {
        yield return null;
        AdColony.Ads.Grant("zone", !RewardFails, "reward", RewardFails ? 0 : 1);
    }
}
