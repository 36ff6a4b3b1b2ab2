/*
 * Checks helpers outside the game flow: the Language and LanguageImage components, which choose a
 * label's text and sprite; the MyTool curve builders, checked at their midpoints against
 * hand-worked values; and MyTool.TestTime's log line. Tests that create engine objects call
 * World.Boot first, while the curve test is plain arithmetic.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void LanguagePicksTheSavedLanguageElseTheSystemOne()
    {
        World.Boot();
        // With no Language saved, LANG decides, and fr_FR gives French.
        Environment.SetEnvironmentVariable("LANG", "fr_FR.UTF-8");
        Sprite french = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Sprite german = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Text Label()
        {
            GameObject go = new GameObject("Label");
            go.AddComponent<Text>().text = "Play";
            Language language = go.AddComponent<Language>();
            // French picks the fifth entry, Jouer, and German the seventh, Spielen; an empty entry
            // leaves the label's text as it was.
            language.languageText = new[] { "Play", "Jugar", "Jogar", "", "Jouer", "", "Spielen", "", "", "", "", "", "", "", "" };
            LanguageImage image = go.AddComponent<LanguageImage>();
            image.language = new[] { SystemLanguage.French, SystemLanguage.German };
            image.languageSprite = new[] { french, german };
            return go.GetComponent<Text>();
        }

        Text system = Label();
        // One engine step runs the components' start-up, which sets the text and sprite.
        EngineLoop.Step();
        Assert.Equal("Jouer", system.text);
        Assert.Same(french, system.GetComponent<Image>().sprite);

        // A saved Language takes precedence over LANG.
        PlayerPrefs.SetString("Language", "German");
        Text saved = Label();
        EngineLoop.Step();
        Assert.Equal("Spielen", saved.text);
        Assert.Same(german, saved.GetComponent<Image>().sprite);

        // An empty text keeps what the label had.
        PlayerPrefs.SetString("Language", "Arabic");
        Text empty = Label();
        EngineLoop.Step();
        Assert.Equal("Play", empty.text);
    }

    [Fact]
    public void CurvesRunFromStartToEnd()
    {
        Vector3 start = new Vector3(0, 0, 0), end = new Vector3(2, 0, 0);

        // bend 0 puts the centre a chord's length to the side: clockwise (1,-2), so the arc's
        // middle is sqrt(5) above it.
        Vector3[] arc = MyTool.GetLerpCurve(start, end, 0, 3, true);
        Assert.Equal(3, arc.Length);
        AssertNear(start, arc[0]);
        AssertNear(new Vector3(1, Mathf.Pow(5, 0.5f) - 2, 0), arc[1]);
        AssertNear(end, arc[2]);
        // false bends the other way: the centre is at (1, 2) and the middle point at 2 - sqrt(5).
        AssertNear(new Vector3(1, 2 - Mathf.Pow(5, 0.5f), 0), MyTool.GetLerpCurve(start, end, 0, 3, false)[1]);

        // At t = 0.5: 0.25·start + 0.5·(1, 2) + 0.25·end = (1, 1); a count of 2 gives 3 points.
        Vector3[] quadratic = MyTool.GetBesselCurve(start, end, new Vector3(1, 2, 0), 2);
        Assert.Equal(3, quadratic.Length);
        AssertNear(new Vector3(1, 1, 0), quadratic[1]);
        AssertNear(end, quadratic[2]);

        // At t = 0.5: 0.375·(0, 4) + 0.375·(2, 4) + 0.125·(2, 0) = (1, 3); the start at the origin
        // adds nothing.
        Vector3[] cubic = MyTool.GetBesselCurve(start, end, new Vector3(0, 4, 0), new Vector3(2, 4, 0), 2);
        AssertNear(new Vector3(1, 3, 0), cubic[1]);
        AssertNear(end, cubic[2]);
    }

    [Fact]
    public void TestTimeLogsTheSecondsOfTheCall()
    {
        World.Boot();
        StringWriter log = new StringWriter();
        // Output goes to a StringWriter so the log line can be checked, and it is restored before
        // the asserts.
        EngineLoop.output = log;
        bool called = false;
        MyTool.TestTime(() => called = true);
        EngineLoop.output = Console.Out;
        Assert.True(called);
        Assert.Matches(@"^log \d", log.ToString());
    }

    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // Allows 1e-4 for float rounding in the curve arithmetic.
        Assert.True((expected - actual).magnitude < 1e-4, "expected (" + expected.x + ", " + expected.y + ") but was (" + actual.x + ", " + actual.y + ")");
    }
}
