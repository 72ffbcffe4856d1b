/*
 * Plays whole games through a Session by typed commands and checks the chain, counters, timer,
 * undo, win screen, replay, daily deal, hints and scrolling. Each check compares Session.Chain
 * snapshots taken before and after a command. Removable, Unmatched and the play-to-end loop pick
 * their taps from the current chain, so the assertions hold for whatever deal comes out.
 */
using System.Linq;
using Xunit;

public class PlayTests
{
    [Fact]
    public void NewGameDealsDistinctCardsAndRunsTheTimer()
    {
        using var session = new Session();
        session.NewGame("Easy");
        Assert.Equal(36, session.Chain.Select(c => c.ToString()).Distinct().Count());
        // The counter shows the chain length minus two: 36 dealt gives "34", and the Hard deck's
        // 52 gives "50".
        Assert.Equal("34", session.Game.CardCounterText.text);
        var time = session.Game.ScoreText.text;
        // The score text is a running time, so two simulated seconds must change it.
        session.Do("wait 2");
        Assert.NotEqual(time, session.Game.ScoreText.text);

        // Escape in a game opens the pause screen and Quit leads to the main menu, so Play then
        // Hard starts a fresh 52-card game.
        session.Do("key Escape", "press Quit", "press Play", "press Hard", "wait 2");
        Assert.Equal(52, session.Chain.Select(c => c.ToString()).Distinct().Count());
        Assert.Equal("50", session.Game.CardCounterText.text);
    }

    [Fact]
    public void MatchingCardLeavesAndOtherCardsStayWithCrosses()
    {
        using var session = new Session();
        session.Do("press Back", "press Play", "press Easy");
        var dealt = session.Chain;
        // A tap made before any wait after the deal changes neither the chain nor the counter.
        session.Do("tap " + session.Removable());
        Assert.Equal(dealt, session.Chain);
        Assert.Equal("34", session.Game.CardCounterText.text);

        session.Do("wait 2");
        var index = session.Removable();
        session.Do("tap " + index);
        // Only the tapped card leaves, and every other card keeps its order.
        Assert.Equal(dealt.Where((c, i) => i != index), session.Chain);
        Assert.Equal("33", session.Game.CardCounterText.text);
        Assert.Contains("[Undo]", session.Screen);

        var before = session.Chain;
        // Unmatched picks a card from index 2 up to Count - 3 that matches neither card two places
        // away. Tapping it removes nothing and puts three crosses on screen.
        session.Do("tap " + session.Unmatched());
        Assert.Equal(before, session.Chain);
        Assert.Contains("crosses shown: 3", session.Screen);
        Assert.Equal("33", session.Game.CardCounterText.text);
    }

    [Fact]
    public void UndoRestoresTheChainAndHidesWhenNothingIsLeft()
    {
        using var session = new Session();
        session.NewGame();
        session.Do("tap " + session.Removable(), "tap " + session.Removable());
        // This is the snapshot taken between the second and the third removal.
        var beforeLast = session.Chain;
        session.Do("tap " + session.Removable());

        // One undo brings back exactly the chain from before the last tap, and the counter follows
        // it.
        session.Do("press Undo", "wait 2");
        Assert.Equal(beforeLast, session.Chain);
        Assert.Equal((beforeLast.Count - 2).ToString(), session.Game.CardCounterText.text);
        // Two more undos restore all 36 cards, and with no move left to undo the Undo button goes
        // away.
        session.Do("press Undo", "wait 2", "press Undo", "wait 2");
        Assert.Equal(36, session.Chain.Count);
        Assert.DoesNotContain("[Undo]", session.Screen);
    }

    [Fact]
    public void EndOfGameShowsTheWinScreenAfterThreeSecondsAndCharts()
    {
        using var session = new Session();
        session.NewGame();

        // The loop stops when Removable returns -1, meaning no card shares suit or rank with the
        // card two places after it.
        for (var index = session.Removable(); index >= 0; index = session.Removable())
        {
            session.Do("tap " + index);
        }

        // This is the cards-left figure the win screen should show, using the same minus-two rule
        // as the counter.
        var left = (session.Chain.Count - 2).ToString();
        // Two seconds after the last removal the game screen still shows, because the win screen
        // waits three seconds.
        session.Do("wait 2");
        Assert.StartsWith("GameGUI", session.Screen);

        // A pause in the three seconds holds the win screen back; the wait starts again on resume.
        session.Do("press Pause", "wait 3");
        Assert.StartsWith("PauseGUI", session.Screen);
        // After resuming, 2 seconds plus 1.5 seconds is 3.5 seconds, which passes the restarted
        // three-second wait.
        session.Do("press Play", "wait 2");
        Assert.StartsWith("GameGUI", session.Screen);
        session.Do("wait 1.5");
        Assert.StartsWith("WonGUI", session.Screen);
        Assert.Equal(left, session.Game.WonCardsLeftCountText.text);
        // On fresh PlayerPrefs the first finished game is always a new best.
        Assert.Equal("New best!", session.Game.WonCongratulationText.text);
        Assert.Contains("WonTimeCountText: " + session.Game.ScoreText.text, session.Screen);
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("GamesPlayed"));

        session.Do("press Quit", "press LocalLeaderboard");
        // Row 0 of the 36-card charts holds this game's cards-left count and time.
        Assert.Equal(left, session.Game.Charts36Cards[0].text);
        Assert.Equal(session.Game.WonTimeCountText.text, session.Game.Charts36[0].text);
    }

    [Fact]
    public void ReplayDealsTheSameChain()
    {
        using var session = new Session();
        session.NewGame();
        var dealt = session.Chain.Select(c => c.ToString()).ToList();
        // PlayToEnd takes the taps and waits out the win delay, and Replay then deals again.
        session.PlayToEnd().Do("press Replay", "wait 2");
        Assert.StartsWith("GameGUI", session.Screen);
        Assert.Equal(dealt, session.Chain.Select(c => c.ToString()));
    }

    [Fact]
    public void DailyDealRepeatsOnADateWithoutUndoAndLeavesLaterGamesAlone()
    {
        using var session = new Session();
        // The first launch opens on help, so Back leads to the main menu. Daily deals a full
        // 52-card deck.
        session.Do("press Back", "press Daily", "wait 2");
        var daily = session.Chain.Select(c => c.ToString()).ToList();
        Assert.Equal(52, daily.Count);
        session.Do("tap " + session.Removable());
        // A daily game offers no undo, even after a removal.
        Assert.DoesNotContain("[Undo]", session.Screen);

        // Relaunching on the same saved data on the same date deals the identical daily chain.
        session.Relaunch().Do("press Daily", "wait 2");
        Assert.Equal(daily, session.Chain.Select(c => c.ToString()));

        session.Do("key Escape", "press Quit", "press Play", "press Hard", "wait 2");
        // A regular Hard game afterwards gets a different deal and shows Undo again.
        Assert.NotEqual(daily, session.Chain.Select(c => c.ToString()));
        session.Do("tap " + session.Removable());
        Assert.Contains("[Undo]", session.Screen);
    }

    [Fact]
    public void HintNamesWhatThePairSharesAfterFifteenSeconds()
    {
        using var session = new Session();
        // With 2 seconds from NewGame and 13 more, 15 seconds have passed and no hint has appeared
        // yet. A further 1.5 seconds brings the hint.
        session.NewGame().Do("wait 13");
        Assert.DoesNotContain("hint:", session.Screen);
        session.Do("wait 1.5");
        var pair = session.Removable();
        var (card, next) = (session.Chain[pair], session.Chain[pair + 2]);
        // The hint names the suit when the pair shares it and the rank otherwise, followed by the
        // index of the first card of the pair.
        Assert.Contains("hint: " + (card.Suit == next.Suit ? card.SuitString() : card.FaceString()) + " at card " + pair, session.Screen);

        // Hints are turned off from the pause screen, and then even 16 seconds bring no hint.
        session.Do("key Escape", "press Hints", "press Play", "wait 16");
        Assert.DoesNotContain("hint:", session.Screen);
    }

    [Fact]
    public void DragScrollsTheChainAndSpringsBackPastTheTop()
    {
        using var session = new Session();
        session.NewGame();
        var top = session.Scene.Camera.position.y;
        // A drag of 30 moves the camera more than 100 units down the chain.
        session.Do("drag 30");
        var down = session.Scene.Camera.position.y;
        Assert.True(down < top - 100);

        // Dragging back beyond the start springs the camera to within 15 units of its first
        // height.
        session.Do("drag -100");
        Assert.InRange(session.Scene.Camera.position.y, top - 15, top + 15);
    }
}
