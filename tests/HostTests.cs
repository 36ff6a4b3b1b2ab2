/*
 * Each test runs one or more scripted launches. World.Screens splits the output into one array per
 * show; a screen's first line names the scene and its second lists the open panels. Saved state is
 * set up by passing a JSON object of saved keys to World.Data, and a second run on the same folder
 * checks what persists between launches. The last test boots the host instead and steps EngineLoop
 * to watch the scenery move.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu, level select, shop, video, menu, rating, lives, languages and scenery,
/// run from the host as a player does.
/// </summary>
public class HostTests
{
    [Fact]
    public void StartPlaysMusicAndCountsLaunchesForTheLaunchAd()
    {
        // Launch counts persist in the folder. From a saved count of 3, the first run sends no
        // launch-ad report (saveParam 3) but the second run on the same folder does, and a saved
        // count of 9 sends none.
        string data = World.Data("{\"EnterGame\":\"3\",\"PoolLevelUnlock5\":\"1\"}");
        string[] first = World.Run("show", data);
        // Music starts before the first scene is reported.
        Assert.Equal("play BGM 1 loop", first[0]);
        Assert.Equal("scene Main", first[1]);
        Assert.DoesNotContain("android saveParam 3", first);
        Assert.Contains("android saveParam 3", World.Run("", data));
        Assert.DoesNotContain("android saveParam 3", World.Run("", World.Data("{\"EnterGame\":\"9\"}")));
    }

    [Fact]
    public void MainMenuOpensEachModesLevelsAndTheMenu()
    {
        string data = World.Data("{\"FarmLevelStar1\":\"2\"}");
        // Pump opens the Pool levels and Classic opens the Farm levels; each trip returns to Main
        // through the menu's Quit before the next button.
        string[][] screens = World.Screens(World.Run("send MainSceneButton ButtonPump;show;send LevelSceneButton ButtonMenu;send PanelMenu QuitButton;send MainSceneButton ButtonClassic;show;send LevelSceneButton ButtonMenu;send PanelMenu QuitButton;send MainSceneButton ButtonMenu;show", data));
        Assert.Equal("scene Level", screens[0][0]);
        // Pool level 1 has no saved stars; Farm's FarmLevelStar1 gives 2 on the next screen.
        Assert.Contains("Piece2/Button01: level 01, stars 0", screens[0]);
        Assert.Contains("Piece2/Button01: level 01, stars 2", screens[1]);
        // The first two lines of a screen are the scene and the open panels.
        Assert.Equal(new[] { "scene Main", "panels PanelMenu" }, screens[2].Take(2));
    }

    [Fact]
    public void LevelSelectPagesStarsAndLocks()
    {
        // Range(2, 20) yields levels 2 to 21, so 21 is the highest open Pool level.
        string unlocked = string.Join(",", Enumerable.Range(2, 20).Select(level => "\"PoolLevelUnlock" + level + "\":\"1\""));
        string data = World.Data("{" + unlocked + ",\"PoolLevelStar1\":\"3\",\"PoolLevelStar21\":\"1\"}");
        // On page 2, Button02 would be level 22, which is locked, so Play leaves the select open;
        // after drag 300 and drag -50, page 1 is showing.
        string[][] screens = World.Screens(World.Run("send MainSceneButton ButtonPump;show;send Piece2/Button02 Play;drag 300;wait 1;drag -50;wait 1;show;send LevelSceneButton ButtonMenu;show", data));

        // The last open level, 21, is on page 2; 22 is locked and does nothing.
        Assert.Contains("Piece2/Button01: level 21, stars 1", screens[0]);
        Assert.Contains("Piece2/Button02: locked", screens[0]);
        Assert.Contains("Dots/Page2 [page-now]", screens[0]);
        // Now adds up the saved stars, 3 for level 1 and 1 for level 21; Max 180 is three stars
        // for each of 60 levels.
        Assert.Contains("ShowStar/Now: 4", screens[0]);
        Assert.Contains("ShowStar/Max: 180", screens[0]);
        Assert.Equal("scene Level", screens[1][0]);
        Assert.Contains("Dots/Page1 [page-now]", screens[1]);
        Assert.Contains(screens[1], line => line.EndsWith("Button01: level 01, stars 3"));
        Assert.Equal("panels PanelMenu", screens[2][1]);

        // A new run on the same data opens page 2 again, so Button01 is level 21. The start report
        // 20021 is 20000, plus 0 for Pool, plus level 21.
        string[] play = World.Run("send MainSceneButton ButtonPump;send Piece2/Button01 Play;show", data);
        Assert.Contains("android saveParam 20021", play);
        Assert.Contains("scene Play", play);
    }

    [Fact]
    public void GoldIsBoughtOnlyWhenTheStoreConfirms()
    {
        // From 20 gold, BuyGold 2 only asks the store. Gold rises to 70 only when notifyItemBought
        // confirms pack 2's 50 gold, and the PanelGoldGet stacked on the shop is gone after wait
        // 3.
        string[][] screens = World.Screens(World.Run("send UIGold AddGoldButton;show;send PanelGoldShop BuyGold 2;show;send SystemNotify notifyItemBought 2;show;wait 3;show"));
        Assert.Contains("PanelGoldShop/PanelSlot/Pack2/Price: \"$1.99\"", screens[0]);
        Assert.Contains("PanelGoldShop/PanelSlot/Pack2/Gold: \"50\"", screens[0]);
        Assert.Contains("android saveParam 52", screens[0]);
        Assert.Contains("UIGold/Gold: 20", screens[1]);
        Assert.Contains("UIGold/Gold: 70", screens[2]);
        Assert.Contains("panels PanelGoldShop > PanelGoldGet", screens[2]);
        Assert.Contains("PanelGoldGet/PanelSlot/Gold: 50", screens[2]);
        Assert.Contains("panels PanelGoldShop", screens[3]);
    }

    [Fact]
    public void VideoRewardsTwoGold()
    {
        // The Video button appears only after notifyVideoReady; the finished video, addGold 1,
        // pays 2 gold, taking 20 to 22.
        string[][] screens = World.Screens(World.Run("send MainSceneButton ButtonPump;send Piece2/Button01 Play;show;send SystemNotify notifyVideoReady 1;show;send PlaySceneButton ButtonVideo;send PanelVideo Watch;send SystemNotify addGold 1;show"));
        Assert.DoesNotContain("PlaySceneButton/Video: \"Video\"", screens[0]);
        Assert.Contains("PlaySceneButton/Video: \"Video\"", screens[1]);
        Assert.Contains("android saveParam 8", screens[1]);
        Assert.Contains("UIGold/Gold: 22", screens[2]);
        Assert.Contains("panels PanelGoldGet", screens[2]);
    }

    [Fact]
    public void MenuSwitchesAreKeptAndQuitGoesBackAScene()
    {
        string data = World.Data();
        // Sound and music are switched off. The menu's quit label then follows the scene: Quit on
        // Main, Back to levels in Play, Back to main in Level.
        string[] lines = World.Run("send MainSceneButton ButtonMenu;send PanelMenu SoundButton;send PanelMenu MusicButton;wait 0.1;show;send PanelMenu ExitButton;wait 1;send MainSceneButton ButtonPump;send Piece2/Button01 Play;send PlaySceneButton ButtonMenu;show;send PanelMenu QuitButton;send LevelSceneButton ButtonMenu;show;send PanelMenu QuitButton;show", data);
        string[][] screens = World.Screens(lines);
        Assert.Contains("volume BGM 0", lines);
        Assert.Contains("PanelMenu/PanelSlot/Sound [off]", screens[0]);
        Assert.Contains("PanelMenu/PanelSlot/QuitGame: \"Quit\"", screens[0]);
        Assert.Contains("PanelMenu/PanelSlot/ToLevels: \"Back to levels\"", screens[1]);
        Assert.Contains("PanelMenu/PanelSlot/ToMain: \"Back to main\"", screens[2]);
        // Quitting from Level returns to Main.
        Assert.Equal("scene Main", screens[3][0]);

        // A second launch on the same data keeps both switches, so the music starts at volume 0.
        // Quit on Main, with no ad server, ends the run.
        string[] again = World.Run("send MainSceneButton ButtonMenu;show;send PanelMenu QuitButton;show", data);
        Assert.Contains("play BGM 0 loop", again);
        Assert.Contains("PanelMenu/PanelSlot/Music [off]", again);
        Assert.Equal("quit", again.Last());
    }

    [Fact]
    public void RatingIsRecordedAndAskedOfTheStore()
    {
        // Good opens PanelRate and reports 30; after Rate and six seconds the Good button is
        // hidden.
        string[][] screens = World.Screens(World.Run("send MainSceneButton ButtonPump;send Piece2/Button01 Play;send PlaySceneButton ButtonGood;show;send PanelRate Rate;wait 6;show"));
        Assert.Contains("panels PanelRate", screens[0]);
        Assert.Contains("PlaySceneButton/Good: \"Good\"", screens[0]);
        Assert.Contains("android saveParam 30", screens[0]);
        Assert.DoesNotContain("PlaySceneButton/Good: \"Good\"", screens[1]);
    }

    [Fact]
    public void LivesRefillFromTheRealTimeGone()
    {
        // 100 s were left on the next life and 250 s have passed. That life arrives, giving 3, and
        // the other 150 s count toward the next one, leaving 1650 s, 27:30, which fits a 30-minute
        // period; 27:29 allows for a second ticking by during the run.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string[] refill = World.Run("show", World.Data("{\"LifeCount\":\"2\",\"LifeTimer\":\"100\",\"RealTimeNormalLife\":\"" + (now - 250) + "\"}"));
        Assert.Contains("UILife/Life: \"Life:03\"", refill);
        Assert.Contains(refill, line => line == "UILife/Timer: \"27:30\"" || line == "UILife/Timer: \"27:29\"");

        // 600 of 3600 unlimited seconds have passed, leaving 3000 s, shown as 00:50:00.
        string[] unlimited = World.Run("show", World.Data("{\"UnlimitedLifeTimer\":\"3600\",\"RealTimeUnlimitedLife\":\"" + (now - 600) + "\"}"));
        Assert.Contains("UILife/Life: \"UnlimitedLife\"", unlimited);
        Assert.Contains(unlimited, line => line == "UILife/Timer: \"00:50:00\"" || line == "UILife/Timer: \"00:49:59\"");
        // Fresh data starts with full lives.
        Assert.Contains("UILife/Timer: \"Full\"", World.Run("show"));
    }

    [Fact]
    public void TheSystemLanguagePicksTitleAndLogo()
    {
        // The lang argument sets the system locale; zh_CN selects the Chinese title and logo.
        string[] lines = World.Run("show", lang: "zh_CN.UTF-8");
        Assert.Contains("Title: \"水管\"", lines);
        Assert.Contains("Logo [logo-zh]", lines);
    }

    [Fact]
    public void SceneryMoves()
    {
        World.BootHost();
        Transform cloud = GameObject.Find("Cloud1").transform;
        float cloudX = cloud.localPosition.x;
        // Half a second of frames moves the cloud left and grows the pump button's scale past 1.
        EngineLoop.Run(0.5f);
        Assert.True(cloud.localPosition.x < cloudX);
        Assert.True(GameObject.Find("MainSceneButton/Pump").transform.localScale.x > 1);

        Host.Execute("send MainSceneButton ButtonPump");
        Host.Execute("send Piece2/Button01 Play");
        // Pool level 1 shows the Pool background; Find gives null for Farm, so no active Farm
        // background is present.
        Assert.True(GameObject.Find("PlayBG/Pool").activeSelf);
        Assert.Null(GameObject.Find("PlayBG/Farm"));
        Assert.Equal("Pipe", GameObject.Find("Ground").GetComponent<SpriteRenderer>().sortingLayerName);
        Transform fish = GameObject.Find("Fish1").transform, bubble = GameObject.Find("Bubble1").transform;
        UnityEngine.UI.Image sun = GameObject.Find("Sun").GetComponent<UnityEngine.UI.Image>();
        Vector3 fishAt = fish.localPosition, bubbleAt = bubble.localPosition;
        Sprite sunFrame = sun.sprite;
        // Half a second moves the fish sideways, lifts the bubble and changes the sun's frame.
        EngineLoop.Run(0.5f);
        Assert.NotEqual(fishAt.x, fish.localPosition.x);
        Assert.True(bubble.localPosition.y > bubbleAt.y);
        Assert.NotSame(sunFrame, sun.sprite);
    }
}
