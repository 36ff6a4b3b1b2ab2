/*
 * Each script enters a level through the level select, turns cells with tap x y and reads the
 * board back from the row lines that show prints. Timer pulls the seconds left from a screen. The
 * last two tests boot the host and drive ManagerData, World.Solve and the controller singletons
 * directly, to play several levels in a row or one level from test data. In those two, output is
 * captured through EngineLoop.output.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing the levels: Pool and Farm won by taps, the timer and play-on, the pass panel, the
/// tools and the stage reports, and the board's rules.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// These open level 1 of Pool (Pump) or Farm (Classic) and wait a second for the board.
    /// </summary>
    const string PoolLevel1 = "send MainSceneButton ButtonPump;send Piece2/Button01 Play;wait 1;";
    const string FarmLevel1 = "send MainSceneButton ButtonClassic;send Piece2/Button01 Play;wait 1;";

    static float Timer(string[] screen)
    {
        // Parsed with the invariant culture so the decimal point reads the same on any machine
        // locale.
        return float.Parse(screen.Single(line => line.StartsWith("timer ")).Split(' ')[1], CultureInfo.InvariantCulture);
    }

    [Fact]
    public void PoolLevelIsWonByTapsAndThePassPanelKeepsTheBest()
    {
        string data = World.Data("{\"PoolLevelScore1\":\"9999\"}");
        // Two taps, a show, then a third tap completes the path; wait 9 lets the water run and the
        // pass panel open.
        string[] lines = World.Run(PoolLevel1 + "tap 2 3;tap 3 2;show;tap 3 3;wait 9;show;send PanelPass ButtonShare;send PanelPass ExitLevel;show", data);
        string[][] screens = World.Screens(lines);
        Assert.Contains("sound PipeRotate 1", lines);
        // Each cell prints its kind, a colon and its open sides among U, R, D and L, padded to a
        // fixed width; * marks water, and ! marks a lit hint in the tool test.
        Assert.Equal("row 3: .         Wa:RD     Zh:RL     Wa:DL     .", screens[0].Single(line => line.StartsWith("row 3")));
        Assert.Equal("panels none", screens[0][1]);

        // The switch sound plays exactly once in the whole run.
        Assert.Single(lines, "sound WaterSwitch 1");
        // 30001 is 30000 for a win, plus 0 for Pool, plus level 1.
        Assert.Contains("android saveParam 30001", lines);
        Assert.Equal("panels PanelPass", screens[1][1]);
        Assert.Contains("row 3: .         Wa:RD*    Zh:RL*    Wa:UL*    .", screens[1]);
        Assert.Contains("row 0: .         .         .         PS:D*     .", screens[1]);
        // The saved best of 9999 is above this score, so it is kept.
        Assert.Contains("PanelPass/PanelSlot/Best: \"Best : 9999\"", screens[1]);
        Assert.InRange(int.Parse(screens[1].Single(line => line.StartsWith("PanelPass/PanelSlot/Score")).Split('"')[1]), 2700, 2999);
        Assert.Equal(3, screens[1].Count(line => line.StartsWith("PanelPass/PanelSlot/Star")));

        Assert.Contains("android saveParam 1", screens[1]);
        // Back at the select, level 1 holds 3 stars and level 2 is now open.
        Assert.Contains("Piece2/Button01: level 01, stars 3", screens[2]);
        Assert.Contains("Piece2/Button02: level 02, stars 0", screens[2]);
    }

    [Fact]
    public void FarmWaterRunsAfterEachTurnDrainsWhenCutAndWinsAtTheFarm()
    {
        string[] lines = World.Run(FarmLevel1 + "show;tap 1 1;wait 1;show;tap 1 1;tap 1 2;tap 1 2;tap 1 2;tap 2 2;tap 3 2;tap 3 2;wait 1;show;tap 3 3;wait 4;show;tap 1 1;wait 1;show");
        string[][] screens = World.Screens(lines);
        // Farm water runs before any tap, filling the pipes the source reaches.
        Assert.Contains("row 1: FS:R*     Zh:RL*    Wa:UL*    Sa:UDL    .", screens[0]);
        // Turned away, the straight pipe and all beyond it drain.
        Assert.Contains("row 1: FS:R*     Zh:UD     Wa:UL     Sa:UDL    .", screens[1]);
        Assert.Contains("row 0: .         Si:URDL   Si:URDL   Wa:UL     .", screens[1]);
        Assert.Equal("panels none", screens[2][1]);
        // After the second set of taps the path stops short of the farm end, so no panel is open
        // yet.
        Assert.Contains("row 3: .         Si:URDL   Wa:UR*    Zh:UD     FE:RL", screens[2]);

        Assert.Equal("panels PanelPass", screens[3][1]);
        Assert.Contains("row 3: .         Si:URDL   Wa:UR*    Zh:RL*    FE:RL*", screens[3]);
        Assert.Contains("TreeGrow/Tree1 [tree5]", screens[3]);
        // 30201 is a win, plus 200 for Farm, plus level 1.
        Assert.Contains("android saveParam 30201", lines);
        // Won, with the path through the last row and column: a tap turns nothing.
        Assert.Equal(screens[3].Where(line => line.StartsWith("row")), screens[4].Where(line => line.StartsWith("row")));
    }

    [Fact]
    public void TimeRunsOutToPlayOnOrTheFailPanel()
    {
        string[] lines = World.Run(PoolLevel1 + "wait 12;show;wait 18.5;show;send PanelPlayOn PlayOn;wait 1;show;wait 30;send PanelPlayOn PlayOn;wait 30;send PanelPlayOn PlayOn;show;send PanelGoldShop ExitButton;wait 1;send PanelPlayOn GiveUp;wait 1;show;send PanelFail ButtonReplay;show");
        string[][] screens = World.Screens(lines);
        // After wait 1 and wait 12, 30 − 13 = 17 seconds remain, and the stars have dropped to 2.
        Assert.InRange(Timer(screens[0]), 17, 18);
        Assert.Contains(screens[0], line => line.EndsWith("stars 2"));

        // At 31.5 seconds time is out: PanelPlayOn offers more time for 10 gold, and the stars
        // read 0.
        Assert.Equal("panels PanelPlayOn", screens[1][1]);
        Assert.Contains("PanelPlayOn/PanelSlot/Price: \"10\"", screens[1]);
        Assert.Contains(screens[1], line => line.EndsWith("stars 0"));

        Assert.Equal("panels none", screens[2][1]);
        // Play-on takes 10 of the 20 starting gold and restores about 30 seconds.
        Assert.Contains("UIGold/Gold: 10", screens[2]);
        Assert.InRange(Timer(screens[2]), 28, 30);

        // Out of gold, play-on opens the gold shop.
        Assert.Equal("panels PanelPlayOn > PanelGoldShop", screens[3][1]);
        // The second play-on spent the last 10 gold, so the third has none to spend.
        Assert.Contains("UIGold/Gold: 0", screens[3]);

        Assert.Equal("panels PanelFail", screens[4][1]);
        // Giving up opens PanelFail with a best of 0, since nothing was saved for this level.
        Assert.Contains("PanelFail/PanelSlot/Best: \"Best : 0\"", screens[4]);
        Assert.Contains("sound Fail 1", lines);
        Assert.Equal("panels none", screens[5][1]);
        // Replay restarts the level at a full 30 seconds.
        Assert.Equal(30, Timer(screens[5]));
    }

    [Fact]
    public void ToolsAddTimeLightTheSolutionAndAreBoughtWithGold()
    {
        string buy = string.Concat(Enumerable.Repeat("send PanelToolShop ButTool;", 10));
        string[] lines = World.Run(PoolLevel1 + "send ToolController UseTool1;wait 2;show;send ToolController UseTool2;show;" + buy + "show;send PanelToolShop ExitButton;wait 1;send ToolController UseTool2;wait 1;show;wait 10;show", World.Data("{\"Gold\":\"100\",\"Tool1\":\"0\"}"));
        string[][] screens = World.Screens(lines);
        // UseTool1 adds 30 s: 30 + 30 − 3 elapsed ≈ 57, and its count goes from 1 to 0.
        Assert.InRange(Timer(screens[0]), 57, 59);
        Assert.Contains("ToolController/Tool1/Time: 0", screens[0]);

        // Tool1 0 in the data is the hint count, so UseTool2 opens the shop for the hint at 8
        // gold.
        Assert.Equal("panels PanelToolShop", screens[1][1]);
        Assert.Contains("PanelToolShop/PanelSlot/Name2: \"Hint\"", screens[1]);
        Assert.DoesNotContain("PanelToolShop/PanelSlot/Name1: \"+30 seconds\"", screens[1]);
        Assert.Contains("PanelToolShop/PanelSlot/Price: \"8\"", screens[1]);
        // Tools stop at 9.
        Assert.Contains("ToolController/Tool2/Hint: 9", screens[2]);
        // Ten presses buy only nine: 9 × 8 = 72 gold, leaving 100 − 72 = 28.
        Assert.Contains("UIGold/Gold: 28", screens[2]);

        // The hint lights the seven cells of the solution path.
        Assert.Equal(7, string.Concat(screens[3].Where(line => line.StartsWith("row"))).Count(c => c == '!'));
        Assert.Contains("row 1: .         Da:R      Da:L      Zh:UD!    .", screens[3]);
        // Ten seconds later no cell is lit.
        Assert.DoesNotContain(screens[4], line => line.Contains("!"));

        // With Tool0 0 the time tool is used up; 3 gold does not buy it, so the gold shop opens
        // and the gold stays at 3.
        string[] poor = World.Run(PoolLevel1 + "send ToolController UseTool1;send PanelToolShop ButTool;show", World.Data("{\"Gold\":\"3\",\"Tool0\":\"0\"}"));
        Assert.Contains("panels PanelToolShop > PanelGoldShop", poor);
        Assert.Contains("UIGold/Gold: 3", poor);
    }

    [Fact]
    public void StageReportsKeepOneIdForAFarmLevel()
    {
        // wait 31 outlasts the 30 seconds. Giving up sends the start report 20201 and exactly one
        // fail report, 40201, under the same level id.
        string[] lines = World.Run(FarmLevel1 + "wait 31;send PanelPlayOn GiveUp;wait 1;show");
        Assert.Contains("android saveParam 20201", lines);
        Assert.Single(lines, "android saveParam 40201");
        Assert.Contains("panels PanelFail", lines);
    }

    [Fact]
    public void PassPanelAsksForRatingAndEveryThirdWinShowsAnAd()
    {
        World.BootHost();
        StringWriter output = new StringWriter();
        // Captures everything the host prints; it is restored in finally.
        EngineLoop.output = output;
        try
        {
            ManagerData data = ManagerData.Instance;
            // Unlocks every level so that Next can move on.
            for (int level = 2; level <= data.levelIndexMax; level++)
                data.SetLevelUnlock(level, true);
            data.levelIndex = 11;
            ManagerSceneState.Instance.ChangeState(new Scene03Play());
            for (int level = 11; level <= 14; level++)
            {
                EngineLoop.Run(1);
                World.Solve();
                EngineLoop.Run(15);
                // panelOpened is a stack, so Last() is its bottom, the pass panel, and Peek() is
                // its top.
                Assert.IsType<UIPanelPass>(ManagerUIPanel.Instance.panelOpened.Last());
                if (level == 12)
                {
                    // Level 12's win puts the rating panel on top of the pass panel.
                    Assert.IsType<UIPanelRate>(ManagerUIPanel.Instance.panelOpened.Peek());
                    Host.Execute("send PanelRate Rate");
                }
                Host.Execute("send PanelPass ButttonNext");
            }
            string[] lines = output.ToString().Split('\n').Select(line => line.Trim()).ToArray();
            // Over the four wins the ad report 3 appears once, after level 14's win report.
            Assert.Single(lines, "android saveParam 3");
            Assert.True(Array.IndexOf(lines, "android saveParam 3") > Array.IndexOf(lines, "android saveParam 30014"));

            // The last level's Next plays it again.
            data.levelIndex = data.levelIndexMax;
            ManagerSceneState.Instance.ChangeState(new Scene03Play());
            EngineLoop.Run(1);
            World.Solve();
            EngineLoop.Run(20);
            // Keeps one of the board's pipes so it can be checked after Next.
            PipeBase pipe = GameController.Instance.pipeList[0, 0];
            Host.Execute("send PanelPass ButttonNext");
            Assert.Equal(data.levelIndexMax, data.levelIndex);
            // The old board's pipes went back to the pool, not down with the scene.
            Assert.True(pipe != null);
            // Level 60 starts twice: its first play and the replay started by Next.
            Assert.Equal(2, output.ToString().Split('\n').Count(line => line.Trim() == "android saveParam 20060"));
        }
        finally
        {
            EngineLoop.output = Console.Out;
        }
    }

    [Fact]
    public void APoolPathThatLeaksDoesNotWin()
    {
        World.BootHost();
        // Level 100 (test data): a T between two straights, whose third side opens on an empty cell.
        ManagerData.Instance.levelIndex = 100;
        ManagerSceneState.Instance.ChangeState(new Scene03Play());
        EngineLoop.Run(1);
        GameController game = GameController.Instance;
        for (int x = 1; x <= 3; x++)
        {
            // Each of the three cells is tapped at most four times, one full turn, until its water
            // sides include both up and down.
            for (int tap = 0; tap < 4 && !(game.pipeList[x, 2].waterDirection.Contains(Direction.Up) && game.pipeList[x, 2].waterDirection.Contains(Direction.Down)); tap++)
                Host.Execute("tap " + x + " 2");
        }
        // After five more seconds no panel is open and the timer has fallen by more than four, so
        // the leaking path has not ended the level.
        float left = GameTimerController.Instance.timerValue;
        EngineLoop.Run(5);
        Assert.Empty(ManagerUIPanel.Instance.panelOpened);
        Assert.True(GameTimerController.Instance.timerValue < left - 4);
    }
}
