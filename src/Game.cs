/*
 * The scenes' root object: the game state the race and the garage share, the level loading, and
 * the save when the application quits.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
    public const int LEVELS_IN_PACK = 9;

    public enum gameState { Race, PausedRace, Shop }

    public static gameState currentState;

    public static Game instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Loads a scene in place of the current one. Loads always complete on the next frame here,
    /// so async changes nothing.
    /// </summary>
    public static void LoadLevel(string name, bool async)
    {
        Application.LoadLevel(name);
    }

    public static void LoadLevelAdditive(string name)
    {
        Application.LoadLevelAdditive(name);
    }

    void OnApplicationQuit()
    {
        Progress.Save();
    }
}
