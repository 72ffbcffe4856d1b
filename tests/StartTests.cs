/*
 * Checks what the first launch and later launches open on and shows that texts follow the
 * machine's UI language. Relaunch reuses the same saved data, so the second launch skips help and
 * shows the main menu.
 */
using System;
using System.Globalization;
using SmartLocalization;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLaunchShowsHelpAndALaterOneTheMainMenuWithToday()
    {
        using var session = new Session();
        Assert.StartsWith("HelpGUI", session.Screen);
        Assert.Contains("HelpText: How to play", session.Screen);
        Assert.Contains("[Back] Back", session.Screen);

        // Going to the background saves a start for the focus loss and one for the pause; coming back saves none.
        session.Do("pause", "resume");
        Assert.Contains("GameStartCount=2", session.Prefs);

        // The second launch opens on the main menu.
        session.Relaunch();
        var today = DateTime.Today;
        Assert.StartsWith("MainMenuGUI", session.Screen);
        // The Daily button shows today's day number and the month, whose invariant short name is
        // used as the key for its translated text.
        Assert.Contains("[Daily] " + today.Day + " " + LanguageManager.Instance.GetTextValue(today.ToString("MMM", CultureInfo.InvariantCulture)), session.Screen);
    }

    [Fact]
    public void GermanMachineGetsGermanTexts()
    {
        var culture = CultureInfo.CurrentUICulture;
        // The UI culture is switched to German before the Session starts, so the first screen
        // loads German texts.
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");

        try
        {
            using var session = new Session();
            Assert.Contains("HelpText: Spielanleitung", session.Screen);
            Assert.Contains("[Back] Zurück", session.Screen);
        }
        finally
        {
            // The previous culture is restored so that the other tests keep seeing English texts.
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
