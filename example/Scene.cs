// The engine's part of the game: builds the scene that Unity would load (blank placeholders for
// art and sound), wires GameManager to it, runs the engine stand-in's frames, turns typed commands
// into taps, drags and keys, and prints the screen as a person would read it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using AppodealAds.Unity.Api;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Build sets Game, Camera and Background in the constructor, and Run and Screen read all three, so
/// a Scene is usable as soon as it is constructed.
/// </summary>
public class Scene
{
    /// <summary>
    /// The largest number of "Cross(Clone)" objects seen in any one frame of the last Settle, so
    /// Screen reports only crosses from the latest command.
    /// </summary>
    private int _crossesShown;

    public Scene(string dataPath, TextWriter output, bool adsFail = false)
    {
        // Launch comes before Build so the objects Build creates belong to this launch.
        Host.Launch(dataPath, output);
        // Appodeal reads FailLoads when each queued load runs a frame later, so setting it before
        // the scene loads covers the loads made at start.
        Appodeal.FailLoads = adsFail;
        Build();
        Host.LoadScene();
        // Without this, the first Screen would show the scene before its opening animations have
        // run.
        Settle();
    }

    public GameManager Game { get; private set; }

    public CameraManager Camera { get; private set; }

    public Background Background { get; private set; }

    /// <summary>
    /// The cards on the board, in board order.
    /// </summary>
    public List<CardObject> Board
    {
        get
        {
            var board = Host.Find("Board");

            // With no Board object, or one that is inactive, the list is empty, so Screen prints
            // no board line.
            if (board == null || !board.activeInHierarchy)
            {
                return new List<CardObject>();
            }

            // Inactive children and children without a CardObject are skipped. Sorting by
            // BoardPosition gives board order whatever the order of the children.
            return Enumerable.Range(0, board.transform.childCount)
                .Select(i => board.transform.GetChild(i).gameObject)
                .Where(o => o.activeSelf)
                .Select(o => o.GetComponent<CardObject>())
                .Where(c => c != null)
                .OrderBy(c => c.Card.BoardPosition)
                .ToList();
        }
    }

    /// <summary>
    /// Runs one typed command; false when it is not one of the commands.
    /// </summary>
    public bool Run(string command)
    {
        // RemoveEmptyEntries makes doubled spaces harmless. An empty line gives no words, so
        // FirstOrDefault is null, the default case is taken and the command is refused.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        switch (words.FirstOrDefault())
        {
            // Enum.TryParse is case-sensitive here and also accepts a number. Back is built on
            // four screens, so only the first matching button FindAll returns is clicked. If none
            // matches, nothing is clicked, but the command still counts and settles.
            case "press" when words.Length == 2 && Enum.TryParse(words[1], out ButtonType type):
                var button = Host.FindAll<ButtonGUI>().FirstOrDefault(b => b.Type == type);
                button?.OnPointerClick(new PointerEventData());
                break;
            // N is matched against BoardPosition, not against the list index. Any third word other
            // than "left" taps the right side at x 100, and words after the third are ignored.
            case "tap" when words.Length >= 2 && int.TryParse(words[1], out var index):
                var card = Board.FirstOrDefault(c => c.Card.BoardPosition == index);
                var x = words.Length > 2 && words[2] == "left" ? -100f : 100f;
                // The tap keeps the card's own y, so only x tells the card which side was tapped.
                card?.OnPointerClick(new PointerEventData { worldPosition = new Vector3(x, card.position.y, 0) });
                break;
            // The invariant culture makes "1.5" parse the same in every locale.
            case "drag" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var dy):
                Background.OnDrag(new PointerEventData { delta = new Vector2(0, dy) });
                // Runs one second of frames, as "wait 1" does, before Settle.
                Host.Run(1);
                break;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Host.PressKey(key);
                break;
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                Host.Run(seconds);
                break;
            case "pause":
                // Focus is lost before the pause is sent, and resume undoes the two in reverse
                // order.
                Host.Broadcast("OnApplicationFocus", false);
                Host.Broadcast("OnApplicationPause", true);
                break;
            case "resume":
                Host.Broadcast("OnApplicationPause", false);
                Host.Broadcast("OnApplicationFocus", true);
                break;
            // A second quit fails this guard, falls to default and is refused, so the command list
            // is printed.
            case "quit" when !Host.HasQuit:
                Host.Quit();
                break;
            default:
                return false;
        }

        // Every accepted command settles, so the screen that follows shows the end of its
        // animations.
        Settle();
        return true;
    }

    public string Screen()
    {
        var text = new StringBuilder();
        // Screens are listed in this fixed order, not in scene order, and each active one is
        // described in turn.
        var screens = new[] { Game.HelpGUI, Game.MainMenuGUI, Game.PlayMenuGUI, Game.GameGUI, Game.PauseGUI, Game.SettingsGUI, Game.WonGUI, Game.ChartsGUI };

        foreach (var screen in screens.Where(s => s.activeInHierarchy))
        {
            text.AppendLine(screen.name);
            Describe(screen.transform, text);
        }

        var board = Board;

        if (board.Count > 0)
        {
            // Each card is shown by its Card's own text, in board order.
            text.AppendLine("  board: " + string.Join(" ", board.Select(c => c.Card)));
            text.AppendLine("  view top: " + Camera.position.y);
        }

        if (Game.Hint.activeInHierarchy)
        {
            // The hint points at the card whose y is 22 above the hint's, give or take 1. For
            // example, a card at y 122 matches a hint at 100.5, because 122 - 22 - 100.5 = -0.5.
            // The number printed is the card's place in the board list, or -1 when none matches or
            // the board is empty.
            text.AppendLine("  hint: " + Flat(Game.HintText.text) + " at card " + board.FindIndex(c => Math.Abs(c.position.y - 22 - Game.Hint.transform.position.y) < 1));
        }

        if (_crossesShown > 0)
        {
            text.AppendLine("  crosses shown: " + _crossesShown);
        }

        return text.ToString();
    }

    /// <summary>
    /// Walks the active children depth-first, with every line indented by the same two spaces
    /// whatever the depth. An inactive child hides its whole subtree.
    /// </summary>
    private static void Describe(Transform parent, StringBuilder text)
    {
        for (var i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i).gameObject;

            if (!child.activeSelf)
            {
                continue;
            }

            var button = child.GetComponent<ButtonGUI>();
            var label = child.GetComponent<TextMeshPro>();

            // Buttons are checked before labels. A button prints one line built from its active
            // direct text children and is not descended into, so the Daily button shows its day
            // and month labels together.
            if (button != null)
            {
                var labels = Enumerable.Range(0, child.transform.childCount)
                    .Select(j => child.transform.GetChild(j).gameObject)
                    .Where(o => o.activeSelf && o.GetComponent<TextMeshPro>() != null)
                    .Select(o => Flat(o.GetComponent<TextMeshPro>().text));
                // Flat trims each label, but the joining spaces remain, so two empty labels give "
                // ", which Trim turns into "".
                text.AppendLine("  [" + button.Type + "] " + string.Join(" ", labels).Trim());
                continue;
            }

            // A label prints and is then descended into, so a chart row prints its child cards
            // label on the next line.
            if (label != null)
            {
                text.AppendLine("  " + child.name + ": " + Flat(label.text));
            }

            Describe(child.transform, text);
        }
    }

    private static string Flat(string text)
    {
        // A null text gives an empty string. Inner newlines become " / ", so "Day\n5" becomes "Day
        // / 5".
        return (text ?? string.Empty).Trim().Replace("\n", " / ");
    }

    /// <summary>
    /// Lets the animations that a command started run to their end, a second of frames at most,
    /// and counts the crosses that showed meanwhile.
    /// </summary>
    private void Settle()
    {
        // Reset before any frame, so a command that starts no animation reports no crosses.
        _crossesShown = 0;

        // Stops after FramesPerSecond frames (one second), as soon as nothing is animating, or on
        // quit. If nothing is animating at the start, no frame runs at all.
        for (var i = 0; i < Host.FramesPerSecond && Host.Animating && !Host.HasQuit; i++)
        {
            Host.Frame();
            // The maximum per frame is kept rather than a sum, so a cross that stays for many
            // frames counts once. "(Clone)" is the suffix Unity's Instantiate adds to the name of
            // a copy of Cross.
            _crossesShown = Math.Max(_crossesShown, Host.FindAll<Transform>().Count(t => t.gameObject.name == "Cross(Clone)"));
        }
    }

    private static GameObject Make(string name, Transform parent)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;

        return gameObject;
    }

    private static TextMeshPro Text(string name, Transform parent)
    {
        var label = Make(name, parent).AddComponent<TextMeshPro>();
        // Starts empty, so the screen shows nothing for it until the game writes its text.
        label.text = string.Empty;

        return label;
    }

    /// <summary>
    /// A button of the type, with its label as a child; the label is returned.
    /// </summary>
    private static TextMeshPro Button(ButtonType type, Transform parent, string labelName = "Label")
    {
        var button = Make(type.ToString(), parent).AddComponent<ButtonGUI>();
        button.Type = type;

        return Text(labelName, button.transform);
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // Mono at 44100 samples a second, so Clip("Shuffle", 1.5f) holds 66150 samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    private void Build()
    {
        var managerObject = new GameObject("GameManager");
        var game = Game = managerObject.AddComponent<GameManager>();
        // The manager gets its own AudioSource, separate from the MusicPlayer child's source.
        managerObject.AddComponent<AudioSource>();
        game.MusicPlayer = Make("MusicPlayer", managerObject.transform).AddComponent<AudioSource>();
        game.Cards = new[] { Clip("Card1", 0.3f), Clip("Card2", 0.3f), Clip("Card3", 0.3f) };
        game.TickClip = Clip("Tick", 0.1f);
        game.Shuffle = Clip("Shuffle", 1.5f);
        game.ErrorClip = Clip("Error", 0.3f);
        game.WinClip = Clip("Win", 1f);
        game.BackgroundMaterial = new Material();

        var cameraObject = new GameObject("Camera");
        cameraObject.AddComponent<UnityEngine.Camera>();
        Camera = cameraObject.AddComponent<CameraManager>();
        Background = new GameObject("Background").AddComponent<Background>();
        new GameObject("AdManager").AddComponent<AdManager>();
        new GameObject("Tools").AddComponent<Tools>();

        var help = (game.HelpGUI = new GameObject("HelpGUI")).transform;
        game.HelpText = Text("HelpText", help);
        game.HelpCard = Text("HelpCard", help);
        game.HelpPairText = Text("HelpPairText", help);
        game.HelpValueText = Text("HelpValueText", help);
        game.HelpSuitText = Text("HelpSuitText", help);
        Button(ButtonType.Back, help);

        var mainMenu = (game.MainMenuGUI = new GameObject("MainMenuGUI")).transform;
        Button(ButtonType.Play, mainMenu);
        game.DailyDayText = Button(ButtonType.Daily, mainMenu, "DailyDayText");
        // The month label is placed under the Daily button beside the day label, so Describe
        // prints both on the button's line.
        game.DailyMonthText = Text("DailyMonthText", game.DailyDayText.transform.parent);
        Button(ButtonType.LocalLeaderboard, mainMenu);
        Button(ButtonType.Settings, mainMenu);
        Button(ButtonType.Help, mainMenu);
        Button(ButtonType.Rate, mainMenu);
        game.WithGooglePlayOn = Make("WithGooglePlayOn", mainMenu);
        Button(ButtonType.Leaderboard, game.WithGooglePlayOn.transform);
        Button(ButtonType.Achievements, game.WithGooglePlayOn.transform);
        game.WithGooglePlayOff = Make("WithGooglePlayOff", mainMenu);
        Button(ButtonType.GooglePlay, game.WithGooglePlayOff.transform);
        // NoGooglePlay holds nothing, so Describe prints no line for it.
        game.NoGooglePlay = Make("NoGooglePlay", mainMenu);

        var playMenu = (game.PlayMenuGUI = new GameObject("PlayMenuGUI")).transform;
        // The Easy and Hard buttons are labelled by the 36-card and 52-card texts.
        game.PlayMenuCards36Text = Button(ButtonType.Easy, playMenu, "PlayMenuCards36Text");
        game.PlayMenuCards52Text = Button(ButtonType.Hard, playMenu, "PlayMenuCards52Text");
        game.PlayMenuHelpText = Button(ButtonType.Help, playMenu, "PlayMenuHelpText");
        Button(ButtonType.Back, playMenu);

        var gameScreen = (game.GameGUI = new GameObject("GameGUI")).transform;
        game.ScoreText = Text("ScoreText", gameScreen);
        game.ScoreTextTransform = game.ScoreText.transform;
        game.CardCounterText = Text("CardCounterText", gameScreen);
        game.CardCounterAminAnimation = game.CardCounterText.gameObject.AddComponent<Animation>();
        Button(ButtonType.Pause, gameScreen);
        // UndoButton is the button object itself, reached through its label.
        game.UndoButton = Button(ButtonType.Undo, gameScreen).transform.parent.gameObject;

        var pause = (game.PauseGUI = new GameObject("PauseGUI")).transform;
        game.PauseText = Text("PauseText", pause);
        Button(ButtonType.Play, pause);
        game.PauseSoundText = Button(ButtonType.Sound, pause, "PauseSoundText");
        game.PauseMusicText = Button(ButtonType.Music, pause, "PauseMusicText");
        game.PauseHintsText = Button(ButtonType.Hints, pause, "PauseHintsText");
        Button(ButtonType.Quit, pause);

        var settings = (game.SettingsGUI = new GameObject("SettingsGUI")).transform;
        game.SettingsText = Text("SettingsText", settings);
        game.SettingsSoundText = Button(ButtonType.Sound, settings, "SettingsSoundText");
        game.SettingsMusicText = Button(ButtonType.Music, settings, "SettingsMusicText");
        game.SettingsColorsText = Button(ButtonType.Colors, settings, "SettingsColorsText");
        // Describe never descends below a button, and these two objects hold no text, so Screen
        // never lists them.
        game.Colors2 = Make("Colors2", game.SettingsColorsText.transform.parent);
        game.Colors4 = Make("Colors4", game.SettingsColorsText.transform.parent);
        game.SettingsHintsText = Button(ButtonType.Hints, settings, "SettingsHintsText");
        Button(ButtonType.Back, settings);

        var won = (game.WonGUI = new GameObject("WonGUI")).transform;
        game.WonCongratulationText = Text("WonCongratulationText", won);
        game.WonCardsLeftText = Text("WonCardsLeftText", won);
        game.WonCardsLeftCountText = Text("WonCardsLeftCountText", won);
        game.WonTimeText = Text("WonTimeText", won);
        game.WonTimeCountText = Text("WonTimeCountText", won);
        game.ShareDeckSizeText = Text("ShareDeckSizeText", won);
        game.ShareRecordText = Text("ShareRecordText", won);
        game.ShareCardsLeftText = Text("ShareCardsLeftText", won);
        game.ShareTimeText = Text("ShareTimeText", won);
        game.WinMenuButtons = Make("WinMenuButtons", won);
        Button(ButtonType.Replay, game.WinMenuButtons.transform);
        Button(ButtonType.Share, game.WinMenuButtons.transform);
        Button(ButtonType.Quit, game.WinMenuButtons.transform);

        var charts = (game.ChartsGUI = new GameObject("ChartsGUI")).transform;
        game.ChartsPositions = Text("ChartsPositions", charts);
        game.Charts36 = new TextMeshPro[5];
        game.Charts36Cards = new TextMeshPro[5];
        game.Charts52 = new TextMeshPro[5];
        game.Charts52Cards = new TextMeshPro[5];

        // Five chart rows per deck size, each a row label with its cards label as a child.
        for (var i = 0; i < 5; i++)
        {
            game.Charts36[i] = Text("Charts36[" + i + "]", charts);
            game.Charts36Cards[i] = Text("Charts36Cards[" + i + "]", game.Charts36[i].transform);
            game.Charts52[i] = Text("Charts52[" + i + "]", charts);
            game.Charts52Cards[i] = Text("Charts52Cards[" + i + "]", game.Charts52[i].transform);
        }

        Button(ButtonType.Back, charts);

        // Hint sits under no screen, so Screen reports it on its own line rather than through
        // Describe.
        game.Hint = new GameObject("Hint");
        game.HintText = Text("HintText", game.Hint.transform);

        // Templates stay out of the scene under an inactive object, as prefabs do.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        game.CrossPrefab = Make("Cross", prefabs.transform);
        var card = Make("Card", prefabs.transform);
        // The game holds the CardObject component as its template, and the card's four labels are
        // set on it next.
        game.CardPrefab = card.AddComponent<CardObject>();
        card.AddComponent<AudioSource>();
        game.CardPrefab.TextTop = Text("TextTop", card.transform);
        game.CardPrefab.TextBottom = Text("TextBottom", card.transform);
        game.CardPrefab.MainSuit = Text("MainSuit", card.transform);
        game.CardPrefab.MainFace = Text("MainFace", card.transform);
    }
}
