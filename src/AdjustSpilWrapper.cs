/*
 * Reports the events that the Adjust tracker counts (store purchases, the finished tutorial)
 * through the Spil SDK.
 */
public class AdjustSpilWrapper
{
    public static readonly AdjustSpilWrapper instance = new AdjustSpilWrapper();

    public static void TrackTutorialComplete()
    {
        SpilGames.Unity.Spil.Instance.SendCustomEvent("adjust_tutorial_complete", string.Empty);
    }

    public void OnInAppPurchace(int price)
    {
        SpilGames.Unity.Spil.Instance.SendCustomEvent("adjust_iap", price.ToString());
    }
}
