/*
 * The level map: one button per level of the four worlds, in order (world 1 levels 1-9, then
 * world 2 ...). Refresh writes each level's number and stars and shows the lock of a closed one.
 * An open level starts the race as MissionsViewNew.StartPress does; a level of a locked world opens
 * the world purchase panel, whose callback refreshes the map; a closed level of an open world does
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelGalleryCanvasLogic : MonoBehaviour
{
    public BuyLevelPanel buyLevelPanel;

    public List<LevelItem> levelItems = new List<LevelItem>();

    [Serializable]
    public class LevelItem
    {
        public Button button;
        public Text text;
        public GameObject lockObj;
    }

    void OnEnable()
    {
        for (int i = 0; i < levelItems.Count; i++)
        {
            int pack = i / Game.LEVELS_IN_PACK + 1;
            int level = i % Game.LEVELS_IN_PACK + 1;
            levelItems[i].button.onClick.AddListener(() => OnLevelClick(pack, level));
        }
        Refresh();
    }

    void OnDisable()
    {
        foreach (var item in levelItems) item.button.onClick.RemoveAllListeners();
    }

    public void Refresh()
    {
        for (int i = 0; i < levelItems.Count; i++)
        {
            var level = Progress.levels.Pack(i / Game.LEVELS_IN_PACK + 1).Level(i % Game.LEVELS_IN_PACK + 1);
            levelItems[i].text.text = (i + 1) + new string('*', level.stars);
            levelItems[i].lockObj.SetActive(!level.isOpen);
        }
    }

    void OnLevelClick(int pack, int level)
    {
        if (!Progress.levels.Pack(pack).isOpen)
        {
            buyLevelPanel.Show(pack, Refresh);
            return;
        }
        if (!Progress.levels.Pack(pack).Level(level).isOpen) return;

        Progress.levels.active_pack = (byte)pack;
        Progress.levels.active_level = (byte)level;

        // As MissionsViewNew.StartPress: the Race scene first, then the level scene "pack_level".
        Application.LoadLevel("Race");
        Progress.levels.curPack = Progress.levels.active_pack;
        Game.LoadLevelAdditive(Progress.levels.active_pack + "_" + Progress.levels.active_level);
    }
}
