/*
 * Shows rewarded videos through the Spil SDK. The sounds can be paused for the video; the caller
 * resumes them when it is over.
 */
using System;

public class AdvertWrapper
{
    public static readonly AdvertWrapper instance = new AdvertWrapper();

    public void ShowSpilVideo(bool pauseAudio, string placement, Action<bool> onResult, Action onNotAvailable)
    {
        if (pauseAudio)
        {
            Audio.Pause();
        }
        SpilGames.Unity.Spil.Instance.PlayVideo(placement, onResult, onNotAvailable);
    }
}
