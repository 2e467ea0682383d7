/*
 * Plays the game's sounds by name. There is no sound output here: a played sound is logged, and
 * nothing plays while the sounds are paused (as during a video).
 */
using UnityEngine;

public static class Audio
{
    public static bool isPaused;
    public static bool isMusicPaused;

    public static void Play(string name)
    {
        if (!isPaused)
        {
            Debug.Log("play sound " + name);
        }
    }

    /// <summary>Plays a sound whose clip is loaded in the background; loading is immediate here.</summary>
    public static void PlayAsync(string name)
    {
        Play(name);
    }

    public static void Pause()
    {
        isPaused = true;
        isMusicPaused = true;
    }

    public static void Resume()
    {
        isPaused = false;
    }

    public static void ResumeBackgroundMusic()
    {
        isMusicPaused = false;
    }
}
