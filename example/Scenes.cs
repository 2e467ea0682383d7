// The host's scene registry: each scene of this part of the game is built in code, as its engine
// scene would hold it.
using UnityEngine;

public static class Scenes
{
    public static void RegisterAll()
    {
        Host.RegisterScene("Levels", LevelsScene.Build);
        Host.RegisterScene("Lab", LabScene.Build);
        Host.RegisterScene("Race", RaceScene.Build);
        Host.RegisterScene("Preloader", () => Host.Fill(new GameObject("Preloader").AddComponent<PreloaderCanvas>()));
        for (int pack = 1; pack <= 4; pack++)
            for (int level = 1; level <= Game.LEVELS_IN_PACK; level++)
                Host.RegisterScene(pack + "_" + level, () => { });
    }

    /// <summary>A new object named NAME under PARENT (a root when null), active or not.</summary>
    public static GameObject Make(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>Moves the objects of ITEMS under PARENT, keeping their local positions.</summary>
    public static void MoveUnder(GameObject parent, params Component[] items)
    {
        foreach (var c in items) c.transform.SetParent(parent.transform, false);
    }
}
