/*
 * Each test drives the game through World.Run, which takes a script of semicolon-separated
 * commands (wait, send, show), a data folder and an optional server URL, and returns the printed
 * lines that the asserts search. A run with no URL is the baseline, showing what appears without
 * the feeds. Reusing one World.Data folder across runs checks what a later launch keeps, such as
 * cached icons and clicked ads. The last test instead boots the host and reads positions from the
 * scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The ad feeds, served by the stand-in ad server: more games, the quit ad, the bottom icon and
/// the menu's pause ad.
/// </summary>
public class AdTests
{
    [Fact]
    public void FeedsLoadOnlyFromTheServerAndIconsAreCached()
    {
        // With no server URL, neither the more-games count nor the bottom icon appears, so these
        // feeds have no other source.
        Assert.DoesNotContain(World.Run("wait 5;show"), line => line.StartsWith("MainSceneButton/More") || line.StartsWith("MoreGameIcon/AD"));

        using (AdServer server = new AdServer())
        {
            string data = World.Data();
            // The first launch with the server downloads each feed and saves its icons into the
            // data folder.
            string[] first = World.Run("wait 5;show", data, server.Url);
            Assert.Contains("MainSceneButton/More/Count: \"5\"", first);
            Assert.Contains("MoreGameIcon/AD [ad market://details?id=com.example.bottom1]", first);
            // Icon files are named by a feed prefix followed by the ad's package id and .png.
            string icon = Path.Combine(data, "MoreGamecom.example.puzzle1.png");
            Assert.True(File.Exists(Path.Combine(data, "DownLoadADcom.example.download1.png")));
            Assert.True(File.Exists(Path.Combine(data, "Pausecom.example.pause1.png")));
            Assert.True(File.Exists(Path.Combine(data, "MoreGameOnBottomcom.example.bottom1.png")));
            Assert.False(File.Exists(Path.Combine(data, "MoreGameconnect.pipes.pipeline.free.game.png")));

            // A second launch reads the cached icon rather than downloading and saving it again.
            DateTime old = new DateTime(2020, 1, 1);
            // Back-dating the icon lets the check below tell a read from a rewrite, since saving
            // it again would move its write time to now.
            File.SetLastWriteTime(icon, old);
            Assert.Contains("MainSceneButton/More/Count: \"5\"", World.Run("show", data, server.Url));
            Assert.Equal(old, File.GetLastWriteTime(icon));
        }
    }

    [Fact]
    public void MoreGamesOpenTheirLinksCountClicksAndClearMarks()
    {
        using (AdServer server = new AdServer())
        {
            string data = World.Data();
            string[] lines = World.Run("send MainSceneButton ButtonMore;show;send PanelMoreGame ButtonDownloadSmall 0;send PanelMoreGame ButtonDownloadBig 0;show", data, server.Url);
            // Split at the first opened link: before holds the panel as first shown, after holds
            // everything from the first url line on.
            string[] before = lines.TakeWhile(line => !line.StartsWith("url")).ToArray(), after = lines.SkipWhile(line => !line.StartsWith("url")).ToArray();
            Assert.Contains("PanelMoreGame/PanelSlot/Big [ad market://details?id=com.example.puzzle1]", before);
            Assert.Contains("PanelMoreGame/PanelSlot/Small4 [ad market://details?id=com.example.puzzle5]", before);
            // All five games start marked new; clicking two leaves three marks and a count of 3.
            Assert.Equal(5, before.Count(line => line.EndsWith("/Mark [new]")));
            // Small index 0 is the first small place, Small1, which holds the second game,
            // puzzle2, since Big shows puzzle1 and Small4 shows puzzle5.
            Assert.Equal("url market://details?id=com.example.puzzle2", after[0]);
            Assert.Contains("url market://details?id=com.example.puzzle1", after);
            Assert.Equal(3, after.Count(line => line.EndsWith("/Mark [new]")));
            Assert.Contains("MainSceneButton/More/Count: \"3\"", after);

            // The next launch puts the clicked game last, out of the four small places.
            string[] next = World.Run("send MainSceneButton ButtonMore;show", data, server.Url);
            // With puzzle2 sent to the back, puzzle3 moves up into Small1.
            Assert.Contains("PanelMoreGame/PanelSlot/Small1 [ad market://details?id=com.example.puzzle3]", next);
            Assert.DoesNotContain(next, line => line.Contains("id=com.example.puzzle2"));
        }
    }

    [Fact]
    public void QuitOnMainShowsTheNextDownloadAdEachVisit()
    {
        using (AdServer server = new AdServer())
        {
            // On Main the menu's Quit opens PanelDownload instead of quitting. After its ad is
            // clicked and the panel closed, the second visit must show the next ad, and only
            // ButtonQuit ends the run.
            string[] lines = World.Run("send MainSceneButton ButtonMenu;send PanelMenu QuitButton;show;send PanelDownload ButtonAD;send PanelDownload ExitButton;wait 1;send MainSceneButton ButtonMenu;send PanelMenu QuitButton;wait 1;show;send PanelDownload ButtonQuit", World.Data(), server.Url);
            Assert.Contains("panels PanelDownload", lines);
            Assert.Contains("PanelDownload/PanelSlot/AD [ad market://details?id=com.example.download1]", lines);
            Assert.Contains("url market://details?id=com.example.download1", lines);
            Assert.Contains("PanelDownload/PanelSlot/AD [ad market://details?id=com.example.download2]", lines);
            Assert.Equal("quit", lines.Last());
        }
    }

    [Fact]
    public void BottomIconAndPauseAdOpenTheirLinksAndMoveOn()
    {
        using (AdServer server = new AdServer())
        {
            string[] lines = World.Run("wait 5;send MoreGameIcon ButtonAD;send MoreGameIcon ButtonAD;send MoreGameIcon ButtonAD;show;send MainSceneButton ButtonMenu;send PanelMenu ButtonAD;show", World.Data(), server.Url);
            // Three clicks on the bottom icon open bottom1, bottom2 and bottom3 in turn; the ids
            // are compared by their text after the last dot.
            Assert.Equal(new[] { "bottom1", "bottom2", "bottom3" }, lines.Where(line => line.StartsWith("url market://details?id=com.example.b")).Select(line => line.Substring(line.LastIndexOf('.') + 1)));
            // Back at the first icon, now clicked: no red mark.
            Assert.Contains("MoreGameIcon/AD [ad market://details?id=com.example.bottom1]", lines);
            // Searches only from the first scene line on, where the show output starts.
            Assert.DoesNotContain("MoreGameIcon/Red [red-mark]", lines.SkipWhile(line => !line.StartsWith("scene")));
            // Clicking the menu's pause ad opens pause1 and moves the slot on to pause2.
            Assert.Contains("url market://details?id=com.example.pause1", lines);
            Assert.Contains("PanelMenu/PanelSlot/AD [ad market://details?id=com.example.pause2]", lines);
        }
    }

    [Fact]
    public void PlayButtonsMoveOverWithoutTheBottomIcon()
    {
        // Booted without the ad server, so there is no bottom icon, and Good and Video sit at x
        // 130.
        World.BootHost();
        Host.Execute("send MainSceneButton ButtonPump");
        Host.Execute("send Piece2/Button01 Play");
        Assert.Equal(130, GameObject.Find("PlaySceneButton/Good").GetComponent<RectTransform>().anchoredPosition.x);
        // Before a video is ready the Video button is not shown. It is reached with Transform.Find
        // from SystemNotify's parent, because in Unity GameObject.Find finds only active objects.
        Assert.Equal(130, GameObject.Find("SystemNotify").transform.parent.Find("PlaySceneButton/Video").GetComponent<RectTransform>().anchoredPosition.x);
    }
}
