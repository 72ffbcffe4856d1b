/*
 * Checks the Google Play, ad, share and rate features through the text log that the Session's
 * scene writes its service calls to. Tests count or look up lines in that log. They also read
 * PlayerPrefs and the session folder, and some use Relaunch to reach startup behaviour.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void GooglePlaySignInSwapsTheButtonsReportsAndLastsToTheNextLaunch()
    {
        using var session = new Session();
        // Signing in replaces the GooglePlay button with Leaderboard and Achievements.
        session.Do("press Back", "press GooglePlay");
        Assert.Contains("[Leaderboard]", session.Screen);
        Assert.Contains("[Achievements]", session.Screen);
        Assert.DoesNotContain("[GooglePlay]", session.Screen);

        // While signed in, LocalLeaderboard also opens the online leaderboards, which is why the
        // leaderboard line appears twice. The screen stays on the main menu.
        session.Do("press Leaderboard", "press Achievements", "press LocalLeaderboard");
        Assert.Equal(2, Regex.Matches(session.Log, "GOOGLE PLAY shows the leaderboards").Count);
        Assert.Contains("GOOGLE PLAY shows the achievements", session.Log);
        Assert.StartsWith("MainMenuGUI", session.Screen);

        session.Do("press Play", "press Easy", "wait 2").PlayToEnd();
        // The first finished 36-card game reports this achievement at full progress.
        Assert.Contains("GOOGLE PLAY achievement ACHIEVEMENT_FIRST36_ID progress 100", session.Log);

        // A relaunch signs in again without a press and keeps the signed-in buttons.
        session.Relaunch();
        Assert.Contains("GOOGLE PLAY signed in silently", session.Log);
        Assert.Contains("[Leaderboard]", session.Screen);
    }

    [Fact]
    public void DailyFullWinPostsTimeAndCountOncePerDate()
    {
        using var session = new Session();
        session.Do("press Back", "press GooglePlay", "press Daily", "wait 2");
        // FullClear searches for taps that leave only two cards. Replay deals the same chain, so
        // the same taps clear it a second time.
        var taps = Session.FullClear(session.Chain).Select(i => "tap " + i).ToArray();
        session.Do(taps).Do("wait 3.5", "press Replay", "wait 2").Do(taps).Do("wait 3.5");

        // Both full clears post a time and a count of 1, yet DailyWon stays at 1.
        Assert.Equal(2, Regex.Matches(session.Log, "GOOGLE PLAY score \\d+ to LEADERBOARD_DAILY_TIME_ID").Count);
        Assert.Equal(2, Regex.Matches(session.Log, "GOOGLE PLAY score 1 to LEADERBOARD_DAILY_COUNT_ID").Count);
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("DailyWon"));
    }

    [Fact]
    public void FromTheTwentiethStartTheBannerShowsAndAdMobTakesOverWhenAppodealFails()
    {
        using var session = new Session();
        // A first launch already logs RETURNING.
        Assert.Contains("RETURNING", session.Log);

        // Each pause saves two starts (focus loss and pause), each relaunch one: 18 + 2 makes the 20th.
        for (var start = 2; start < 20; start += 2)
        {
            // The loop runs nine times, for starts 2 to 18.
            session.Do("pause");
        }

        session.Relaunch().Relaunch();
        Assert.Contains("APPODEAL shows a banner", session.Log);
        session.Do("quit");
        Assert.Contains("APPODEAL hides", session.Log);

        // When Appodeal fails, AdMob shows the banner, and quitting destroys both its banner and
        // its interstitial.
        session.Relaunch(adsFail: true);
        Assert.Contains("ADMOB shows banner", session.Log);
        session.Do("quit");
        Assert.Contains("ADMOB destroys banner", session.Log);
        Assert.Contains("ADMOB destroys interstitial", session.Log);
    }

    [Fact]
    public void ShareSendsTheWinScreenPicture()
    {
        using var session = new Session();
        session.NewGame().PlayToEnd().Do("press Share");
        // The shared picture is written as share.png in the session folder.
        var picture = Path.Combine(session.Folder, "share.png");

        // The file must begin with the standard PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(picture).Take(4));
        Assert.Contains("SCREENSHOT " + picture, session.Log);
        // The picture goes to an Android share chooser as a file URI extra.
        Assert.Contains("putExtra(android.content.Intent.EXTRA_STREAM, android.net.Uri.parse(file://" + picture + "))", session.Log);
        Assert.Contains("currentActivity.startActivity(android.content.Intent.createChooser(", session.Log);
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        using var session = new Session();
        session.Do("press Back", "press Rate");
        Assert.Contains("OPEN URL market://details?id=", session.Log);
    }
}
