/*
 * Checks screen navigation, pausing, settings and the local charts by driving a Session and
 * reading the text dump of its current screen. Each dump starts with the name of the open screen,
 * and the assertions match labels and button captions inside it. Results and settings are checked
 * again after Relaunch, which reopens the same saved-data folder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void HelpOpensFromBothMenusAndBackReturnsToTheMainMenu()
    {
        using var session = new Session();
        session.Do("press Back", "press Help");
        Assert.StartsWith("HelpGUI", session.Screen);
        Assert.Contains("HelpPairText: A card leaves", session.Screen);

        // Help also opens from the play menu, but Back from it returns to the main menu, not to
        // the play menu.
        session.Do("press Back", "press Play", "press Help");
        Assert.StartsWith("HelpGUI", session.Screen);
        session.Do("press Back");
        Assert.StartsWith("MainMenuGUI", session.Screen);
    }

    [Fact]
    public void PauseHidesTheBoardStopsTheTimeAndResumesTheSameGame()
    {
        using var session = new Session();
        session.NewGame().Do("tap " + session.Removable());
        var chain = session.Chain;
        session.Do("press Pause");
        var time = session.Game.ScoreText.text;
        session.Do("wait 3");
        Assert.StartsWith("PauseGUI", session.Screen);
        // While paused the board is emptied and the time stands still through three seconds.
        Assert.Empty(session.Chain);
        Assert.Equal(time, session.Game.ScoreText.text);

        session.Do("press Play");
        Assert.StartsWith("GameGUI", session.Screen);
        // Resuming brings back the very same chain, with the counter at its length minus two.
        Assert.Equal(chain, session.Chain);
        Assert.Equal(chain.Count - 2 + "", session.Game.CardCounterText.text);
        session.Do("wait 2");
        Assert.NotEqual(time, session.Game.ScoreText.text);

        session.Do("press Pause", "press Quit");
        Assert.StartsWith("MainMenuGUI", session.Screen);
    }

    [Fact]
    public void SettingsFlipTheirLabelsRecolourTheCardsAndLastAcrossLaunches()
    {
        using var session = new Session();
        session.NewGame();
        // Under the default two-colour setting this is the top-text colour of a card of suit 2.
        var twoColours = session.Scene.Board.First(c => c.Card.Suit == 2).TextTop.color;
        // Escape pauses the game, Quit leads to the main menu, and Settings opens from there.
        session.Do("key Escape", "press Quit", "press Settings");
        Assert.Contains("[Colors] 2 colors", session.Screen);

        // Each press flips one setting, and its label changes with it.
        session.Do("press Sound", "press Music", "press Hints", "press Colors");
        var labels = new[] { "[Sound] Sound: off", "[Music] Music: off", "[Hints] Hints: off", "[Colors] 4 colors" };
        Assert.All(labels, label => Assert.Contains(label, session.Screen));

        session.Do("press Back", "press Play", "press Easy", "wait 2");
        // After switching to four colours, suit 2 is drawn in a different colour.
        Assert.NotEqual(twoColours, session.Scene.Board.First(c => c.Card.Suit == 2).TextTop.color);

        // The flipped labels are still there after a relaunch, so the settings are saved to the
        // session folder.
        session.Relaunch().Do("press Settings");
        Assert.All(labels, label => Assert.Contains(label, session.Screen));
    }

    [Fact]
    public void ChartsShowTheBestFiveOfEachDeckBestFirst()
    {
        using var session = new Session();
        session.Do("press Back", "press LocalLeaderboard");
        // With empty saved data the charts show only a no-results line.
        Assert.Contains("ChartsPositions: No results yet", session.Screen);
        session.Do("press Back");

        // Replays of one deal end with the same cards left, each later one slower: the sixth
        // result is the worst and must stay off the chart.
        var results = new List<string>();
        session.Do("press Play", "press Easy");

        for (var game = 0; game < 6; game++)
        {
            // The waits before the games are 2, 9, 16, 23, 30 and 37 seconds. Replays of the same
            // deal, cleared by the same taps, end with equal counts and rising times.
            session.Do("wait " + (2 + 7 * game)).PlayToEnd();
            results.Add(session.Game.WonCardsLeftCountText.text + " " + session.Game.WonTimeCountText.text);
            session.Do("press Replay");
        }

        // Two Escapes go from the game to the pause screen and then to the main menu. Hard then
        // starts a 52-card game, whose result is charted separately.
        session.Do("key Escape", "key Escape", "press Play", "press Hard", "wait 2").PlayToEnd();
        var hard = (session.Game.WonCardsLeftCountText.text, session.Game.WonTimeCountText.text);
        session.Do("press Quit", "press LocalLeaderboard");

        // The chart keeps the first five results in the order they were played, the fastest first.
        Assert.Equal(results.Take(5), session.Game.Charts36Cards.Zip(session.Game.Charts36, (c, t) => c.text + " " + t.text));
        Assert.Equal(hard, (session.Game.Charts52Cards[0].text, session.Game.Charts52[0].text));
        // Only one 52-card result exists, so no second row is shown.
        Assert.DoesNotContain("Charts52[1]", session.Screen);
        Assert.Contains("ChartsPositions: 1 / 2 / 3 / 4 / 5", session.Screen);
    }

    [Fact]
    public void EscapeAndMenuKeysMoveBetweenScreensAndQuit()
    {
        using var session = new Session();
        // Each pair gives a command and the screen expected after it. Menu toggles between the
        // game and pause screens, and Escape steps back one level.
        var steps = new[]
        {
            ("key Escape", "MainMenuGUI"), ("key Menu", "SettingsGUI"), ("key Escape", "MainMenuGUI"),
            ("press Play", "PlayMenuGUI"), ("key Escape", "MainMenuGUI"), ("press Play", "PlayMenuGUI"),
            ("press Easy", "GameGUI"), ("key Menu", "PauseGUI"), ("key Menu", "GameGUI"),
            ("key Escape", "PauseGUI"), ("key Escape", "MainMenuGUI"),
        };

        foreach (var (command, screen) in steps)
        {
            session.Do(command);
            Assert.StartsWith(screen, session.Screen);
        }

        // Escape on the main menu quits the app.
        session.Do("key Escape");
        Assert.True(Host.HasQuit);
        Assert.Contains("GameStartCount=2", session.Prefs);
    }
}
