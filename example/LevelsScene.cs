// The "Levels" scene (the map) as its engine scene holds it: the game object, the level buttons of
// the four worlds, the consent panel, the world purchase panel, the free fuel and coins videos, the
// mission panel, the special offer with its map button, the running banner, the resource panel, the
// shop button with its marker and the modal window.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Builds the map in code for the Levels entry of Scenes.RegisterAll; unlike the Lab, most objects
/// here are roots made with a null parent.
/// </summary>
public static class LevelsScene
{
    public static void Build()
    {
        var game = new GameObject("Game");
        game.AddComponent<Game>();
        game.AddComponent<QuitGame>();

        var gdpr = Host.Fill(Make("GDPR", null).AddComponent<GDPR>());
        // Clics is read from the filled panel and moved under its Go object, where the Terms and
        // Privacy buttons also go.
        MoveUnder(gdpr.Go, gdpr.Clics);
        Make("Terms", gdpr.Go).AddComponent<Button>().onClick.AddListener(gdpr.Terms_of_use);
        Make("Privacy", gdpr.Go).AddComponent<Button>().onClick.AddListener(gdpr.PrivacyPolicy);

        // Made inactive, so the purchase panel stays hidden until it is shown; the map holds it
        // through buyLevelPanel.
        var buy = Host.Fill(Make("BuyLevelPanel", null, false).AddComponent<BuyLevelPanel>());

        var map = Make("Map", null).AddComponent<LevelGalleryCanvasLogic>();
        map.buyLevelPanel = buy;
        // Level items are appended world by world, so pack p, level l sits at index (p - 1) *
        // Game.LEVELS_IN_PACK + (l - 1); pack 2, level 1 is at index LEVELS_IN_PACK.
        for (int pack = 1; pack <= 4; pack++)
        {
            var world = Make("World" + pack, map.gameObject);
            for (int level = 1; level <= Game.LEVELS_IN_PACK; level++)
            {
                var button = Make("Level" + level, world).AddComponent<Button>();
                map.levelItems.Add(new LevelGalleryCanvasLogic.LevelItem
                {
                    button = button,
                    text = Make("Text", button.gameObject).AddComponent<Text>(),
                    lockObj = Make("Lock", button.gameObject)
                });
            }
        }

        // Each video has a group that holds its button, with the button's caption as a child, and
        // a timer text beside the button.
        var video = Make("Video", null).AddComponent<LevelsVideoNew>();
        var fuel = Make("FuelGroup", video.gameObject);
        video.FuelBtn = Make("FuelBtn", fuel).AddComponent<Button>();
        video.FuelButText = Make("FuelButText", video.FuelBtn.gameObject).AddComponent<Text>();
        video.FuelTimerText = Make("FuelTimerText", fuel).AddComponent<Text>();
        var coins = Make("CoinsGroup", video.gameObject);
        video.CoinsBtn = Make("CoinsBtn", coins).AddComponent<Button>();
        video.CoinsButText = Make("CoinsButText", video.CoinsBtn.gameObject).AddComponent<Text>();
        video.CoinsTimerText = Make("CoinsTimerText", coins).AddComponent<Text>();

        var missions = Make("Missions", null).AddComponent<MissionsViewNew>();
        // The icon list exists before the fill; the icons are added after it because their parent,
        // ObjGlob, is read from the filled panel. Their order matches the result window in
        // RaceScene.
        missions.Icos = new List<GameObject>();
        Host.Fill(missions);
        foreach (var ico in new[] { "IcoKill", "IcoDestroy", "IcoMeters", "IcoRuby" })
            missions.Icos.Add(Make(ico, missions.ObjGlob));
        MoveUnder(missions.LockedObj, missions.LockedAnim, missions.LockedCloseBut);
        MoveUnder(missions.ObjGlob, missions.ShowAnim, missions.CloceBtn, missions.PlayBtn, missions.SkipForVideoBtn,
            missions.NextForVideoBtn, missions.PrizeText, missions.MissionText, missions.MissionTextCheckAnimator,
            missions.ProgressSlider, missions.ProgressText, missions.TimerText, missions.RewardAnimator,
            missions.RewardTextAnimator, missions.IconAnimator, missions.NextMissionTextObj.transform,
            missions.TakeRewardBtnObj.transform, missions.RubyObj.transform);
        MoveUnder(missions.TakeRewardBtnObj, missions.TakeRewardBtn);
        MoveUnder(missions.RubyObj, missions.RubyText);
        // The result form's buttons are not part of the map.
        Object.Destroy(missions.SkipVideoNotWin.gameObject);
        Object.Destroy(missions.LevelsNotWin.gameObject);
        Object.Destroy(missions.LevelsWin.gameObject);
        // The fields are cleared after the objects are destroyed, so this panel keeps no
        // references to them.
        missions.SkipVideoNotWin = missions.LevelsNotWin = missions.LevelsWin = null;

        // Made inactive; ObjGlob points at the offer's own object before the fill.
        var offers = Make("SpecialOffers", null, false).AddComponent<SpecialOffersView>();
        offers.ObjGlob = offers.gameObject;
        Host.Fill(offers);
        // A map button whose onClick the inspector wires to GameObject.SetActive(true) on the offer.
        Make("OffersBtn", map.gameObject).AddComponent<Button>().onClick.AddListener(() => offers.gameObject.SetActive(true));

        var banner = Host.Fill(Make("Banner", null).AddComponent<RunningLine>());
        banner.text.text = "Race, blast, collect rubies! ";
        banner.delay = 0.2f;

        var resources = Host.Fill(Make("ResourcesPanel", null).AddComponent<ResourcesPaneMV>());
        // The close button goes under the notice before the notice is hidden, so the button hides
        // and shows with it.
        MoveUnder(resources.notEnoughMoney, resources.buttonCloseNotice);
        resources.notEnoughMoney.SetActive(false);

        // The shop button and the modal window are filled roots with no further wiring.
        Host.Fill(Make("ShopButton", null).AddComponent<ShopButton>());
        Host.Fill(Make("ModalWindow", null).AddComponent<ModalWindow>());
    }
}
