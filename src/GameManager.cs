/*
 * Runs a solitaire-style card game in which a card can be removed when it shares a number or suit
 * with the card two places before or after it in the board's card order. SetState switches the
 * visible panel and drives the flow: Game calls Reset to deal a board, taps arrive in SelectCard,
 * and when FindPair finds no pair left WaitForComplete moves to WinMenu, whose CompleteGame scores
 * the run, stores local charts and reports to Google Play Games. UpdateManager runs each frame,
 * handles the back and menu keys, advances the game timer and shows a hint after a quiet spell.
 * Settings, statistics and the top five results per deck size persist in PlayerPrefs, and
 * LoadSettings reads them once during Initialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using SmartLocalization;
using TMPro;
using UnityEngine;

public class GameManager : MonoSingleton<GameManager>
{
    /// <summary>
    /// Seconds without a successful removal before UpdateManager shows a hint.
    /// </summary>
    private const float HintTime = 15f;
    /// <summary>
    /// When false, every Google Play Games call is skipped and LoadSettings shows the NoGooglePlay
    /// object instead of the sign-in buttons.
    /// </summary>
    public bool UseGooglePlay = true;

    /// <summary>
    /// Maps each achievement to the id string that AddAchievement passes to ReportProgress; a
    /// missing entry would throw KeyNotFoundException when that achievement is reported.
    /// </summary>
    private readonly
        Dictionary<AchievementType, string> _achievementsKeys = new Dictionary<AchievementType, string>
    {
        { AchievementType.First36, "ACHIEVEMENT_FIRST36_ID" },
        { AchievementType.First52, "ACHIEVEMENT_FIRST52_ID" },
        { AchievementType.Full36, "ACHIEVEMENT_FULL36_ID" },
        { AchievementType.Full52, "ACHIEVEMENT_FULL52_ID" },
        { AchievementType.Daily, "ACHIEVEMENT_DAILY_ID" },
        { AchievementType.HardWeek, "ACHIEVEMENT_HARDWEEK_ID" },
        { AchievementType.TenGames, "ACHIEVEMENT_TENGAMES_ID" },
        { AchievementType.GotIt, "ACHIEVEMENT_GOTIT_ID" },
        { AchievementType.NoUndo, "ACHIEVEMENT_NOUNDO_ID" },
    };

    /// <summary>
    /// Leaderboard id strings used by the ReportScore calls in AddLeaderboard.
    /// </summary>
    private readonly Dictionary<LeaderboardType, string> _leaderboardKeys = new Dictionary<LeaderboardType, string>
    {
        { LeaderboardType.Full36Time, "LEADERBOARD_FULL36_TIME_ID" },
        { LeaderboardType.Full52Time, "LEADERBOARD_FULL52_TIME_ID" },
        { LeaderboardType.DailyTime, "LEADERBOARD_DAILY_TIME_ID" },
        { LeaderboardType.DailyCount, "LEADERBOARD_DAILY_COUNT_ID" },
    };

    /// <summary>
    /// Persistent counters loaded in LoadSettings and updated in CompleteGame; _gamesPlayed counts
    /// every finished deal, _gamesWon only those with no cards left.
    /// </summary>
    private int _gamesWon;
    private int _gamesPlayed;
    /// <summary>
    /// _dailyGamesWon counts the dates whose daily deal was cleared; _todayDailyWon stops a second
    /// clear of the same daily deal from counting again.
    /// </summary>
    private int _dailyGamesWon;
    private bool _todayDailyWon;
    /// <summary>
    /// Derived from today's date in Initialize; it seeds the daily deal and forms part of its
    /// PlayerPrefs key.
    /// </summary>
    private int _dailySeed;
    private CameraManager _cameraManager;
    private LanguageManager _languageManager;
    private AdManager _adManager;
    private AudioSource _audioSource;

    #region gui

    public GameObject CrossPrefab;

    /// <summary>
    /// Three markers flashed on a failed tap: index 1 on the tapped card, 0 on the card two before
    /// it, 2 on the card two after it.
    /// </summary>
    private GameObject[] _crosses;

    public GameObject GameGUI;
    public GameObject MainMenuGUI;
    public GameObject PlayMenuGUI;
    public GameObject WonGUI;
    public GameObject ChartsGUI;
    public GameObject PauseGUI;
    public GameObject SettingsGUI;
    public GameObject HelpGUI;

    public GameObject WithGooglePlayOn;
    public GameObject WithGooglePlayOff;
    public GameObject NoGooglePlay;

    #endregion

    public CardObject CardPrefab;

    /// <summary>
    /// Model of the current deal; FindPair and SelectCard index into its Cards list, and
    /// _boardCardObjects mirrors that order.
    /// </summary>
    private Board _board;

    #region sound

    public AudioClip[] Cards;
    public AudioClip TickClip;
    public AudioClip Shuffle;
    public AudioClip ErrorClip;
    public AudioClip WinClip;
    public AudioSource MusicPlayer;

    #endregion

    /// <summary>
    /// _gameCardObjects keeps every card object of the deal, removed ones included, so Undo can
    /// bring them back and SetColors and CompleteGame reach them all; _boardCardObjects holds only
    /// the cards still on the board, in the same order as _board.Cards.
    /// </summary>
    private List<CardObject> _gameCardObjects;
    private List<CardObject> _boardCardObjects;
    private bool _hasPairs;

    #region root transforms

    /// <summary>
    /// Scene roots created lazily by Clear: card objects on the board are parented to
    /// _boardTransform, which Pause hides, and removed cards move under _removedTransform.
    /// </summary>
    private Transform _boardTransform;
    private Transform _removedTransform;

    #endregion

    public GameObject Hint;
    public TextMeshPro HintText;

    public Animation CardCounterAminAnimation;

    /// <summary>
    /// One chart entry; fewer cards left is better, and with equal cards a shorter time is better.
    /// </summary>
    private struct WinResult : IComparable
    {
        public readonly int Timer;
        public readonly int CardsLeft;

        public WinResult(int timer, int cards)
        {
            CardsLeft = cards;
            Timer = timer;
        }

        /// <summary>
        /// Returns -1 when this result is worse than obj (more cards left, or equal cards and a
        /// longer time) and 1 otherwise, equal results included. Sorting with (x, y) =&gt;
        /// y.CompareTo(x) therefore puts the best first: for x = (3 cards, 50 s) and y = (3 cards,
        /// 40 s), y.CompareTo(x) is 1, so the 40 s entry goes ahead.
        /// </summary>
        public int CompareTo(object obj)
        {
            WinResult r = (WinResult)obj;

            if (CardsLeft > r.CardsLeft)
            {
                return -1;
            }

            if (CardsLeft == r.CardsLeft && Timer > r.Timer)
            {
                return -1;
            }

            return 1;
        }
    }

    /// <summary>
    /// Top five results per deck size, best first; a slot holding 999 cards and 999 seconds marks
    /// an empty entry.
    /// </summary>
    private WinResult[] _results36;
    private WinResult[] _results52;

    public GameObject UndoButton;

    #region colors

    /// <summary>
    /// One of these tints the background at startup and each time the win screen returns to the
    /// main menu.
    /// </summary>
    private readonly Color32[] _backgroundColors = new Color32[]
    {
        new Color32(255, 135, 135, 255),
        new Color32(233, 135, 255, 255),
        new Color32(154, 135, 255, 255),
        new Color32(135, 176, 255, 255),
        new Color32(135, 250, 255, 255),
        new Color32(135, 255, 141, 255),
    };

    public Material BackgroundMaterial;

    #endregion

    /// <summary>
    /// Gates taps and the timer; false while a deal or undo animates and while the win screen is
    /// pending.
    /// </summary>
    private bool _gameReady;
    /// <summary>
    /// Seed of the last deal, -1 before the first one; ReplayLast makes Reset reuse it.
    /// </summary>
    private int _lastSeed = -1;
    private bool _safeToComplete;
    /// <summary>
    /// Number of removal animations still running; SelectCard ignores taps while it is above zero.
    /// </summary>
    private int _cardsInMovement;
    /// <summary>
    /// Seconds since the last removal or the last hint placement; compared with HintTime.
    /// </summary>
    private float _timeSinceLastAction;
    private bool _hintIsActive;
    /// <summary>
    /// Recreated by Reset for each deal and advanced once per frame by UpdateManager while State is
    /// Game.
    /// </summary>
    private Timer _gameTimer;

    #region texts

    public TextMeshPro PlayMenuCards36Text;
    public TextMeshPro PlayMenuCards52Text;
    public TextMeshPro PlayMenuHelpText;

    public TextMeshPro PauseText;
    public TextMeshPro SettingsText;

    public TextMeshPro CardCounterText;

    public TextMeshPro WonCongratulationText;
    public TextMeshPro WonCardsLeftText;
    public TextMeshPro WonCardsLeftCountText;
    public TextMeshPro WonTimeText;
    public TextMeshPro WonTimeCountText;
    public TextMeshPro ShareDeckSizeText;
    public TextMeshPro ShareRecordText;
    public TextMeshPro ShareCardsLeftText;
    public TextMeshPro ShareTimeText;

    public TextMeshPro ChartsPositions;
    public TextMeshPro[] Charts36Cards;
    public TextMeshPro[] Charts52Cards;
    public TextMeshPro[] Charts36;
    public TextMeshPro[] Charts52;

    public TextMeshPro ScoreText;

    public TextMeshPro PauseSoundText;
    public TextMeshPro PauseMusicText;
    public TextMeshPro SettingsSoundText;
    public TextMeshPro SettingsMusicText;
    public TextMeshPro SettingsColorsText;
    public TextMeshPro PauseHintsText;
    public TextMeshPro SettingsHintsText;

    public TextMeshPro DailyDayText;
    public TextMeshPro DailyMonthText;

    public TextMeshPro HelpText;
    public TextMeshPro HelpCard;
    public TextMeshPro HelpPairText;
    public TextMeshPro HelpValueText;
    public TextMeshPro HelpSuitText;

    #endregion

    /// <summary>
    /// Chooses which board is built and which chart array, achievements and leaderboard apply to
    /// the current game.
    /// </summary>
    public bool ShortDeck { get; set; }

    public bool IsDailyGame { get; set; }

    public bool TwoColorDeck { get; private set; }
    public bool ReplayLastGame { get; private set; }

    public bool SoundEnabled { get; private set; }
    public bool MusicEnabled { get; private set; }
    public bool HintsEnabled { get; private set; }

    public int GamesStartCount { get; private set; }

    public GameState State { get; private set; }

    public GameObject Colors2;
    public GameObject Colors4;

    public GameObject WinMenuButtons;

    /// <summary>
    /// Cards left on the board, including the two that the on-screen counter leaves out.
    /// </summary>
    public int CardsCount
    {
        get
        {
            return _board.Cards.Count;
        }
    }

    public Transform ScoreTextTransform;

    private int _lastSeconds;
    private WinResult _winResult;
    /// <summary>
    /// Undos taken in this deal; zero at a full clear reports NoUndo.
    /// </summary>
    private int _undoUsed;

    /// <summary>
    /// Language-file keys for the month shown on the daily button, indexed by DateTime.Month - 1.
    /// </summary>
    private readonly string[] _months = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

    /// <summary>
    /// Picks the UI language from the system language (Russian, Belarusian and Ukrainian share ru;
    /// any other unlisted language falls back to en), fills the static texts, then restores
    /// settings and statistics. It reads _dailySeed and _languageManager, so Initialize must set
    /// both before calling it.
    /// </summary>
    private void LoadSettings()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
            case SystemLanguage.Belarusian:
            case SystemLanguage.Ukrainian:
                _languageManager.ChangeLanguage("ru");
                break;
            case SystemLanguage.German:
                _languageManager.ChangeLanguage("de");
                break;
            case SystemLanguage.Spanish:
                _languageManager.ChangeLanguage("es");
                break;
            default:
                _languageManager.ChangeLanguage("en");
                break;
        }

        HelpText.text = _languageManager.GetTextValue("HowToPlay");
        HelpCard.text = _languageManager.GetTextValue("HelpCard");
        HelpPairText.text = _languageManager.GetTextValue("RemovePairs");
        HelpValueText.text = _languageManager.GetTextValue("SameValue");
        HelpSuitText.text = _languageManager.GetTextValue("SameSuit");

        WonCongratulationText.text = _languageManager.GetTextValue("Nice");
        WonCardsLeftText.text = _languageManager.GetTextValue("CardsLeft");
        WonTimeText.text = _languageManager.GetTextValue("TimeSpent");

        WonTimeCountText.text = "00:00";
        WonCardsLeftCountText.text = "0";


        // The daily button shows today's day number and localised month.
        DateTime d = DateTime.Today;
        DailyDayText.text = d.Day.Format("{0}");
        DailyMonthText.text = _languageManager.GetTextValue(_months[d.Month-1]);

        PlayMenuCards36Text.text = _languageManager.GetTextValue("Cards36");
        PlayMenuCards52Text.text = _languageManager.GetTextValue("Cards52");
        PlayMenuHelpText.text = _languageManager.GetTextValue("Help");

        PauseText.text = _languageManager.GetTextValue("Pause");
        SettingsText.text = _languageManager.GetTextValue("Settings");

        // Every toggle defaults to on at first launch.
        bool sound = PlayerPrefs.GetBool("SoundSettings", true);
        bool music = PlayerPrefs.GetBool("MusicSettings", true);
        bool colors = PlayerPrefs.GetBool("ColorsSettings", true);
        bool hints = PlayerPrefs.GetBool("HintsSettings", true);

        GamesStartCount = PlayerPrefs.GetInt("GameStartCount", 0);
        _gamesWon = PlayerPrefs.GetInt("GamesWon", 0);
        _gamesPlayed = PlayerPrefs.GetInt("GamesPlayed", 0);
        _dailyGamesWon = PlayerPrefs.GetInt("DailyWon", 0);
        // The daily flag is stored per seed, so a new date reads a fresh key and starts as not
        // won.
        string key = "DailyGame_{0}".ConcatStrings(_dailySeed.Format("{0}"));
        _todayDailyWon = PlayerPrefs.GetBool(key, false);

        // Each setter also writes its value back to PlayerPrefs and updates both the pause and
        // settings labels.
        SetSound(sound);
        SetMusic(music);
        SetHints(hints);
        SetColors(colors);

        // Loads the local charts so IsBestResult and SaveCharts have filled arrays to work with.
        UpdateCharts();

        if (UseGooglePlay)
        {
            WithGooglePlayOn.SetActive(false);
            WithGooglePlayOff.SetActive(true);
            NoGooglePlay.SetActive(false);
            // Set by PlayGamesAuthenticationComplete after an earlier sign-in succeeded, so later
            // launches sign in without the player pressing the button.
            bool autoAuthenticateGooglePlay = PlayerPrefs.GetBool("autoAuthenticateGooglePlay", false);
            if (autoAuthenticateGooglePlay)
            {
                GooglePlayAuthenticate();
            }
        }
        else
        {
            WithGooglePlayOn.SetActive(false);
            WithGooglePlayOff.SetActive(false);
            NoGooglePlay.SetActive(true);
        }
    }

    /// <summary>
    /// Wires up the other singletons, derives the daily seed, loads settings and opens the help
    /// screen on a first launch (GamesStartCount still 0) or the main menu otherwise.
    /// </summary>
    public override void Initialize()
    {
        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
        }

        _cameraManager = MonoSingleton<CameraManager>.Instance;
        _languageManager = LanguageManager.Instance;

        DateTime d = DateTime.Today;
        // For example, day of year 40 in year Y gives Y + 40, so every player gets the same seed
        // on the same date.
        _dailySeed = d.DayOfYear + d.Year;

        LoadSettings();

        BackgroundMaterial.color = _backgroundColors[UnityEngine.Random.Range(0, _backgroundColors.Length)];
        ReplayLastGame = false;

        _adManager = MonoSingleton<AdManager>.Instance;
        _adManager.Initialize();

        if (GamesStartCount < 1)
        {
            SetState(GameState.HelpMenu);
        }
        else
        {
            SetState(GameState.MainMenu);
        }
    }

    /// <summary>
    /// Hides every panel, cancels pending coroutines such as WaitForIntro and WaitForComplete, then
    /// shows the panel for the new state. The switch reads oldState, so the previous State must be
    /// captured before it is overwritten.
    /// </summary>
    public void SetState(GameState state)
    {
        StopAllCoroutines();
        MainMenuGUI.SetActive(false);
        PlayMenuGUI.SetActive(false);
        GameGUI.SetActive(false);
        WonGUI.SetActive(false);
        Hint.SetActive(false);
        ChartsGUI.SetActive(false);
        PauseGUI.SetActive(false);
        SettingsGUI.SetActive(false);
        WinMenuButtons.SetActive(false);
        HelpGUI.SetActive(false);
        UndoButton.SetActive(false);
        CardCounterAminAnimation.Stop();
        GameState oldState = State;
        State = state;

        // Leaving the win screen shows a full-screen ad, whatever the target state.
        if (oldState == GameState.WinMenu)
        {
            _adManager.ShowFullScreen();
        }

        switch (state)
        {
            case GameState.MainMenu:
                // Clear destroys the card objects, so going back to the menu discards any game in
                // progress.
                Clear();
                if (oldState == GameState.WinMenu)
                {
                    BackgroundMaterial.color = _backgroundColors[UnityEngine.Random.Range(0, _backgroundColors.Length)];
                }

                MainMenuGUI.SetActive(true);
                break;
            case GameState.HelpMenu:
                HelpGUI.SetActive(true);
                break;
            case GameState.SettingsMenu:
                SettingsGUI.SetActive(true);
                break;
            case GameState.Pause:
                // Hiding the board root keeps the cards out of view while paused; resuming through
                // PlayMenu enables it again.
                _boardTransform.gameObject.SetActive(false);
                PauseGUI.SetActive(true);
                break;
            case GameState.PlayMenu:
                // PlayMenu reached from Pause means resume. It restores the Game state directly
                // without Reset, so the board, timer and deck are kept. A game with no pairs left
                // waits again for its win screen, as the pause cancelled that wait.
                if (oldState == GameState.Pause)
                {
                    GameGUI.SetActive(true);
                    State = GameState.Game;
                    _gameReady = true;
                    _boardTransform.gameObject.SetActive(true);
                    if (FindPair() == null)
                    {
                        StartCoroutine(WaitForComplete());
                    }
                }
                else
                {
                    PlayMenuGUI.SetActive(true);
                }

                break;
            case GameState.ChartsMenu:
                Clear();
                UpdateCharts();
                ShowCharts();
                break;
            case GameState.Game:
                GameGUI.SetActive(true);
                // Reset deals a fresh board, seeded from the daily seed, the last seed or the
                // clock.
                Reset();
                break;
            case GameState.WinMenu:
                ReplayLastGame = false;
                WonGUI.SetActive(true);
                // CompleteGame scores the deal and sends the cards off screen.
                CompleteGame();
                break;
        }
    }

    #region audio as graphics

    /// <summary>
    /// Each Set method stores the value, relabels the pause and settings toggles and saves the
    /// value to PlayerPrefs.
    /// </summary>
    public void SetSound(bool on)
    {
        SoundEnabled = on;
        PauseSoundText.text = (on) ? _languageManager.GetTextValue("SoundOn") : _languageManager.GetTextValue("SoundOff");
        SettingsSoundText.text = PauseSoundText.text;
        PlayerPrefs.SetBool("SoundSettings", SoundEnabled);
    }

    public void SetMusic(bool on)
    {
        MusicEnabled = on;
        PauseMusicText.text = (on) ? _languageManager.GetTextValue("MusicOn") : _languageManager.GetTextValue("MusicOff");
        SettingsMusicText.text = PauseMusicText.text;
        PlayerPrefs.SetBool("MusicSettings", MusicEnabled);

        // Turning music on restarts playback from silence and fades to volume 0.45 over 3 seconds;
        // turning it off fades over 1 second and stops once the fade completes.
        if (on)
        {
            MusicPlayer.volume = 0;
            MusicPlayer.Play();
            MusicPlayer.DOFade(0.45f, 3f);
        }
        else
        {
            MusicPlayer.DOFade(0, 1f).OnComplete(() => { MusicPlayer.Stop(); });
        }
    }

    public void SetHints(bool on)
    {
        HintsEnabled = on;
        PauseHintsText.text = (on) ? _languageManager.GetTextValue("HintsOn") : _languageManager.GetTextValue("HintsOff");
        SettingsHintsText.text = PauseHintsText.text;
        PlayerPrefs.SetBool("HintsSettings", HintsEnabled);
    }

    public void SetColors(bool on)
    {
        TwoColorDeck = on;
        SettingsColorsText.text = TwoColorDeck ? _languageManager.GetTextValue("Colors2") : _languageManager.GetTextValue("Colors4");
        Colors2.SetActive(TwoColorDeck);
        Colors4.SetActive(!TwoColorDeck);

        // Card objects exist only once a deal has been made; at startup this list is null and only
        // the toggle is updated.
        if (_gameCardObjects != null)
        {
            foreach (CardObject card in _gameCardObjects)
            {
                card.UpdateColors();
            }
        }

        PlayerPrefs.SetBool("ColorsSettings", TwoColorDeck);
    }

    public void SwitchMusic()
    {
        SetMusic(!MusicEnabled);
    }

    public void SwitchSound()
    {
        SetSound(!SoundEnabled);
    }

    public void SwitchHints()
    {
        SetHints(!HintsEnabled);
    }

    public void SwitchColors()
    {
        SetColors(!TwoColorDeck);
    }

    #endregion

    /// <summary>
    /// Sets the flag that Reset reads to reuse _lastSeed, so the next deal starts from the same
    /// seed.
    /// </summary>
    public void ReplayLast()
    {
        ReplayLastGame = true;
        SetState(GameState.Game);
    }

    /// <summary>
    /// Counts a launch; Initialize shows the help screen only while this is below 1. It runs on
    /// every pause, focus loss, quit and back-key exit, so it can grow by more than one per
    /// session.
    /// </summary>
    private void SaveGame()
    {
        GamesStartCount++;
        PlayerPrefs.SetInt("GameStartCount", GamesStartCount);
        PlayerPrefs.Flush();
    }

    public void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            SaveGame();
        }
    }

    /// <summary>
    /// Unity passes false when the application loses focus, and that is when the count is saved.
    /// </summary>
    public void OnApplicationFocus(bool isPause)
    {
        if (!isPause)
        {
            SaveGame();
        }
    }

    public void OnApplicationQuit()
    {
        SaveGame();
    }

    /// <summary>
    /// Back key: quit from the main menu, pause a game, otherwise return to the main menu. Menu
    /// key: settings from the main menu, pause a game, resume from pause, otherwise main menu. A
    /// key press returns before the game logic for that frame.
    /// </summary>
    protected override void UpdateManager()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (State)
            {
                case GameState.MainMenu:
                    PlayTick();
                    SaveGame();
                    Application.Quit();
                    return;
                case GameState.Game:
                    {
                        PlayTick();
                        SetState(GameState.Pause);
                        return;
                    }
                default:
                    PlayTick();
                    SetState(GameState.MainMenu);
                    return;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Menu))
        {
            switch (State)
            {
                case GameState.MainMenu:
                    PlayTick();
                    SetState(GameState.SettingsMenu);
                    return;
                case GameState.Game:
                    PlayTick();
                    SetState(GameState.Pause);
                    return;
                case GameState.Pause:
                    PlayTick();
                    SetState(GameState.PlayMenu);
                    return;
                default:
                    PlayTick();
                    SetState(GameState.MainMenu);
                    return;
            }
        }

        // Nothing below runs while a deal or undo is still animating or while the win screen is
        // pending.
        if (!_gameReady)
        {
            return;
        }

        if (State != GameState.Game)
        {
            return;
        }

        _gameTimer.Update();
        // Rewrites the label only when the whole-second count changes, not on every frame.
        if (_gameTimer.TotalSeconds != _lastSeconds)
        {
            ScoreText.text = _gameTimer.ToString();
            _lastSeconds = _gameTimer.TotalSeconds;
        }

        if (!HintsEnabled)
        {
            return;
        }

        // A visible hint stays until a removal clears it, so the idle clock stops while it is
        // shown.
        if (_hintIsActive)
        {
            return;
        }

        _timeSinceLastAction += Time.deltaTime;
        if (_timeSinceLastAction < HintTime)
        {
            return;
        }

        Card[] twoCards = FindPair();

        if (twoCards != null)
        {
            _timeSinceLastAction = 0f;
            // Only the first card of the pair positions the hint; the text shows the shared suit
            // if the suits match, or else the shared face.
            CardObject co = _boardCardObjects.Find((CardObject c) => { return c.Card == twoCards[0]; });

            // The hint is placed 22 units below that card at z 100 and slides to x -190 over 0.55
            // seconds.
            float y = co.position.y - 22f;
            Hint.transform.position = new Vector3(0, y, 100);

            Hint.transform.DOMoveX(-190f, 0.55f);

            Hint.SetActive(true);
            if (twoCards[0].Suit == twoCards[1].Suit)
            {
                HintText.text = twoCards[0].SuitString();
            }
            else
            {
                HintText.text = twoCards[0].FaceString(false);
            }

            Debug.Log(twoCards);

            _hintIsActive = true;
        }
    }

    /// <summary>
    /// Destroys all card objects from the last deal, creating the two roots and three cross markers
    /// the first time. The crosses are parented to the board root, so they hide with it during
    /// pause and are never destroyed here.
    /// </summary>
    private void Clear()
    {
        Debug.Log("CLEAR");
        if (_boardTransform == null)
        {
            _boardTransform = new GameObject("Board").transform;
        }

        _boardTransform.gameObject.SetActive(true);
        if (_removedTransform == null)
        {
            _removedTransform = new GameObject("Removed").transform;
        }

        if (_boardCardObjects == null)
        {
            _boardCardObjects = new List<CardObject>();
        }
        else
        {
            foreach (CardObject o in _boardCardObjects)
            {
                // DOComplete jumps running tweens to their end, which also runs their OnComplete
                // callbacks before the object is destroyed.
                o.transform.DOComplete();
                Destroy(o.gameObject);
            }

            _boardCardObjects.Clear();
        }

        if (_gameCardObjects == null)
        {
            _gameCardObjects = new List<CardObject>();
        }
        else
        {
            foreach (CardObject o in _gameCardObjects)
            {
                o.transform.DOComplete();
                Destroy(o.gameObject);
            }

            _gameCardObjects.Clear();
        }

        if (_crosses == null)
        {
            _crosses = new GameObject[3];
            for (int i = 0; i != 3; i++)
            {
                _crosses[i] = Instantiate(CrossPrefab);
                if (_crosses[i] != null)
                {
                    _crosses[i].transform.parent = _boardTransform;
                }
            }
        }

        for (int i = 0; i != 3; i++)
        {
            _crosses[i].SetActive(false);
        }
    }

    /// <summary>
    /// Prepares a new deal: clears counters and old objects, reseeds Unity's global random
    /// generator, builds a Board and one card object per card, then waits for the shuffle clip
    /// before accepting taps.
    /// </summary>
    private void Reset()
    {
        _undoUsed = 0;
        _gameReady = false;
        _gameTimer = new Timer();
        _lastSeconds = 0;

        _timeSinceLastAction = 0f;
        _hintIsActive = false;
        UndoButton.SetActive(false);
        Hint.SetActive(false);
        Clear();
        ScoreText.text = "00:00";

        if (IsDailyGame)
        {
            // Daily games seed from the date, replays from _lastSeed and all others from the
            // clock's millisecond field, which ranges from 0 to 999.
            UnityEngine.Random.seed = _dailySeed;
        }
        else
        {
            UnityEngine.Random.seed = ReplayLastGame ? _lastSeed : DateTime.Now.Millisecond;
        }

        ReplayLastGame = false;
        // The seed is read back so a later ReplayLast can reuse it.
        _lastSeed = UnityEngine.Random.seed;

        _board = new Board(ShortDeck);

        List<Card> cards = _board.Cards;

        int cardsCount = cards.Count;

        int i = 0;

        foreach (Card card in cards)
        {
            CardObject go = Instantiate(CardPrefab);
            if (go != null)
            {
                // Each card sits 10 units further along negative z than the one before it: card 3
                // gets z -30.
                int zPos = -10 * i;

                go.transform.parent = _boardTransform;

                go.SetCard(card);
                go.Deselect();
                _boardCardObjects.Add(go);
                _gameCardObjects.Add(go);
                go.gameObject.name = card.ToString();

                // Later cards get shorter moves, so the deal animates from the last card to the
                // first. For example, with 36 cards, card 0 moves for 1.8 s and card 35 for 0.05 s.
                float duration = 0.05f * (cardsCount - i);
                go.Initialize(i, zPos, duration);
                i++;
            }
        }

        PlaySound(Shuffle);

        // The counter shows two fewer than the cards dealt: 34 for a 36-card deal.
        int allCardsCount = _boardCardObjects.Count - 2;

        CardCounterText.text = allCardsCount.Format("{0}");
        WonTimeCountText.text = _gameTimer.ToString();

        _cameraManager.Reset(true);

        if (_gameCardObjects != null)
        {
            foreach (CardObject card in _gameCardObjects)
            {
                card.UpdateColors();
            }
        }

        // Taps are ignored until the shuffle clip's length has passed.
        StartCoroutine(WaitForIntro(Shuffle.length));
    }

    /// <summary>
    /// force plays even with sound off; the single AudioSource means a new clip cuts off the one
    /// that is playing.
    /// </summary>
    public void PlaySound(AudioClip clip, bool force = false)
    {
        if (SoundEnabled || force)
        {
            _audioSource.clip = clip;
            _audioSource.Play();
        }
    }

    /// <summary>
    /// Asks the Board to step back; on success it rebuilds _boardCardObjects in the order of
    /// _board.Cards by finding each Card's object in _gameCardObjects, so a removed card returns
    /// from the removed root. StopAllCoroutines first cancels any pending WaitForComplete, and
    /// WaitForIntro then enables taps again after the shuffle clip's length.
    /// </summary>
    public void Undo()
    {
        StopAllCoroutines();
        bool undoComplete = _board.Undo();
        if (undoComplete)
        {
            List<Card> cards = _board.Cards;
            int i = 0;
            _undoUsed++;
            _boardCardObjects.Clear();

            foreach (Card card in cards)
            {
                // Matching compares references to the Card objects that the Board returns.
                CardObject found = _gameCardObjects.Find((CardObject c) => { return c.Card == card; });
                if (found != null)
                {
                    found.transform.parent = _boardTransform;

                    found.Deselect();
                    _boardCardObjects.Add(found);

                    found.UpdateCardPosition(i, 0.35f);
                    i++;
                }
            }

            CardCounterText.text = (_boardCardObjects.Count - 2).Format("{0}");
            WonCardsLeftCountText.text = CardCounterText.text;
            CardCounterAminAnimation.Play();

            // Daily games never offer undo; other games show the button while the Board reports an
            // undo step left.
            if (IsDailyGame)
            {
                UndoButton.SetActive(false);
            }
            else
            {
                UndoButton.SetActive(_board.HasUndo);
            }

            StartCoroutine(WaitForIntro(Shuffle.length));
        }
    }

    private IEnumerator WaitForIntro(float time)
    {
        yield return new WaitForSeconds(time);
        _gameReady = true;
    }

    public void PlayTick(bool force = false)
    {
        PlaySound(TickClip, force);
    }

    /// <summary>
    /// Moves every board card to the slot for its list index over 0.45 seconds, closing the gap
    /// left by a removal.
    /// </summary>
    private void UpdateCardsPositions()
    {
        int count = _boardCardObjects.Count;
        for (int i = 0; i != count; i++)
        {
            _boardCardObjects[i].UpdateCardPosition(i, 0.45f);
        }
    }

    /// <summary>
    /// Returns the first two cards two places apart that share a number or suit, or null. With 36
    /// cards it checks index pairs (0,2) through (33,35); with exactly two cards the loop does not
    /// run.
    /// </summary>
    private Card[] FindPair()
    {
        List<Card> cards = _board.Cards;

        int count = cards.Count - 2;

        for (int i = 0; i != count; i++)
        {
            Card card = cards[i];
            Card next = cards[i + 2];
            if (card.Number == next.Number || card.Suit == next.Suit)
            {
                return new[] { card, next };
            }
        }

        return null;
    }

    /// <summary>
    /// A tapped card is removed when it matches, by number or suit, the card two places before or
    /// two places after it. Otherwise crosses flash on the tapped card and on whichever of those
    /// two neighbours exist, and the error sound plays.
    /// </summary>
    public void SelectCard(CardObject selectedCardObj)
    {
        if (_cardsInMovement > 0)
        {
            return;
        }

        if (!_gameReady)
        {
            return;
        }

        // Clears any earlier highlight on every board card.
        foreach (CardObject card in _boardCardObjects)
        {
            card.Deselect();
        }

        int index = _boardCardObjects.FindIndex((CardObject c) => c == selectedCardObj);
        int prevIndex = index - 2;
        int nextIndex = index + 2;

        CardObject prevCardObj = null, nextCardObj = null;
        bool canRemove = false;

        if (prevIndex >= 0)
        {
            prevCardObj = _boardCardObjects[prevIndex];
        }

        if (nextIndex < _boardCardObjects.Count)
        {
            nextCardObj = _boardCardObjects[nextIndex];
        }

        if (prevCardObj != null)
        {
            if (prevCardObj.Card.Number == selectedCardObj.Card.Number || prevCardObj.Card.Suit == selectedCardObj.Card.Suit)
            {
                canRemove = true;
            }
        }

        if (!canRemove && nextCardObj != null)
        {
            if (nextCardObj.Card.Number == selectedCardObj.Card.Number ||
                nextCardObj.Card.Suit == selectedCardObj.Card.Suit)
            {
                canRemove = true;
            }
        }

        if (canRemove)
        {
            // The board model and the object list change together so their indices keep matching;
            // the movement counter is released in the rotation's OnComplete.
            _cardsInMovement++;
            _board.RemoveCard(index);
            _boardCardObjects.RemoveAt(index);
            UpdateCardsPositions();
            _cameraManager.UpdateBounds();
            // When this removal leaves no pair, WaitForComplete ends the game after three seconds.
            _hasPairs = (FindPair() != null);

            CardCounterText.text = (_boardCardObjects.Count - 2).Format("{0}");
            WonCardsLeftCountText.text = CardCounterText.text;
            CardCounterAminAnimation.Play();
            // The card flies off toward the side it came from, spinning away from it.
            int targetX = selectedCardObj.WasLeft ? -1500 : 1500;
            int targetAngle = selectedCardObj.WasLeft ? 180 : -180;
            selectedCardObj.Select();
            selectedCardObj.PlaySound(Cards[UnityEngine.Random.Range(0, Cards.Length)]);
            selectedCardObj.transform.parent = _removedTransform;
            selectedCardObj.transform.DOComplete();
            selectedCardObj.transform.DOMoveX(targetX, 0.55f).SetEase(Ease.InOutCubic);
            selectedCardObj.transform.DOLocalRotate(new Vector3(0, 0, targetAngle), 0.55f).SetEase(Ease.InOutCubic).OnComplete(() =>
            {
                selectedCardObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                _cardsInMovement--;
            });
            if (IsDailyGame)
            {
                UndoButton.SetActive(false);
            }
            else
            {
                UndoButton.SetActive(_board.HasUndo);
            }

            _timeSinceLastAction = 0f;

            if (!_hasPairs)
            {
                StartCoroutine(WaitForComplete());
            }

            _hintIsActive = false;
            Hint.SetActive(false);
        }
        else
        {
            Vector3 targetCrossPos = selectedCardObj.position + new Vector3(110f, 170f, 0f);
            targetCrossPos.z = -700;
            _crosses[1].transform.DOComplete();
            _crosses[1].SetActive(true);
            _crosses[1].transform.position = targetCrossPos;
            _crosses[1].transform.DOPunchScale(new Vector3(0.35f, 0.35f, 0.35f), 0.55f, 2, 1f).OnComplete(() => { _crosses[1].SetActive(false); });

            // index > 1 and index < Count - 2 repeat the neighbour bounds above, so a cross
            // appears only where a neighbour exists.
            if (index > 1)
            {
                Vector3 targetPrevCrossPos = targetCrossPos + new Vector3(0f, 310f, 0f);
                _crosses[0].transform.DOComplete();
                _crosses[0].SetActive(true);
                _crosses[0].transform.position = targetPrevCrossPos;
                _crosses[0].transform.DOPunchScale(new Vector3(0.35f, 0.35f, 0.35f), 0.55f, 2, 1f).OnComplete(() => { _crosses[0].SetActive(false); });
            }

            if (index < _boardCardObjects.Count - 2)
            {
                Vector3 targetNextCrossPos = targetCrossPos - new Vector3(0f, 310f, 0f);
                _crosses[2].transform.DOComplete();
                _crosses[2].SetActive(true);
                _crosses[2].transform.position = targetNextCrossPos;
                _crosses[2].transform.DOPunchScale(new Vector3(0.35f, 0.35f, 0.35f), 0.55f, 2, 1f).OnComplete(() => { _crosses[2].SetActive(false); });
            }

            PlaySound(ErrorClip);
        }
    }

    /// <summary>
    /// Blocks taps at once, then opens the win screen after the delay; SetState or Undo cancel it
    /// by stopping all coroutines.
    /// </summary>
    private IEnumerator WaitForComplete(float time = 3f)
    {
        _gameReady = false;
        yield return new WaitForSeconds(time);
        SetState(GameState.WinMenu);
    }

    /// <summary>
    /// Scores the finished deal: cards left make it a partial result that still counts as played,
    /// while zero cards left counts as won and is also reported to the leaderboards. It then sends
    /// every card off screen, picks the headline and records the result in the charts.
    /// </summary>
    private void CompleteGame()
    {
        StartCoroutine(Tools.Instance.PrepareTexture());

        int seconds = _gameTimer.TotalSeconds;
        int leftCards = _boardCardObjects.Count - 2;
        string solvedInText = _languageManager.GetTextValue("SolvedIn");
        WonTimeCountText.text = _gameTimer.ToString();
        ShareTimeText.text = "{0} {1}".ConcatStrings(solvedInText, WonTimeCountText.text);
        ShareDeckSizeText.text = ShortDeck ? _languageManager.GetTextValue("ShortDeck") : _languageManager.GetTextValue("LongDeck");

        WonCardsLeftCountText.text = CardCounterText.text;
        _gamesPlayed++;

        PlayerPrefs.SetInt("GamesPlayed", _gamesPlayed);
        if (leftCards > 0)
        {
            string cardsLeft = _languageManager.GetTextValue("CardsLeft");
            ShareCardsLeftText.text = "{0} {1}".ConcatStrings(cardsLeft, WonCardsLeftCountText.text);
            AddAchievement(false);
        }
        else
        {
            _gamesWon++;
            // A daily deal counts toward _dailyGamesWon once per date, even if it is replayed and
            // cleared again.
            if (IsDailyGame && !_todayDailyWon)
            {
                _todayDailyWon = true;
                _dailyGamesWon++;
                PlayerPrefs.SetInt("DailyWon", _dailyGamesWon);
                string key = "DailyGame_{0}".ConcatStrings(_dailySeed.Format("{0}"));
                PlayerPrefs.SetBool(key, _todayDailyWon);
            }

            PlayerPrefs.SetInt("GamesWon", _gamesWon);
            ShareCardsLeftText.text = _languageManager.GetTextValue("NoCardsLeft");
            AddAchievement(true);
            AddLeaderboard(true);
        }

        _winResult = new WinResult(seconds, leftCards);
        PlaySound(WinClip);
        _cameraManager.Reset(false);
        Hint.SetActive(false);

        // Cards alternate sides: the first flies to x 1500, the second to x -1500, and so on.
        bool isMirroredMovement = false;
        foreach (CardObject card in _gameCardObjects)
        {
            int targetX = isMirroredMovement ? -1500 : 1500;
            int targetAngle = isMirroredMovement ? 180 : -180;
            isMirroredMovement = !isMirroredMovement;
            card.transform.DOComplete();
            card.transform.DOMoveX(targetX, 0.55f).SetEase(Ease.InOutCubic);
            card.transform.DOLocalRotate(new Vector3(0, 0, targetAngle), 0.55f).SetEase(Ease.InOutCubic).OnComplete(() =>
            {
                card.transform.localRotation = Quaternion.Euler(0, 0, 0);
                card.SetActive(false);
            });
        }

        // IsBestResult must run before SaveCharts, which writes this result into the chart arrays.
        if (IsBestResult())
        {
            ShareRecordText.text = _languageManager.GetTextValue("MyNewBest");
            WonCongratulationText.text = _languageManager.GetTextValue("NewBest");
        }
        else
        {
            ShareRecordText.text = _languageManager.GetTextValue("MyResult");
            // 0 cards left gives Fantastic, 1 to 4 gives Wonderful, 5 or more gives Nice.
            if (leftCards == 0)
            {
                WonCongratulationText.text = _languageManager.GetTextValue("Fantastic");
            }
            else if (leftCards < 5)
            {
                WonCongratulationText.text = _languageManager.GetTextValue("Wonderful");
            }
            else
            {
                WonCongratulationText.text = _languageManager.GetTextValue("Nice");
            }
        }


        SaveCharts();
        UpdateCharts();

        WinMenuButtons.SetActive(true);
    }

    /// <summary>
    /// Finds the best stored result for the current deck size and reports whether the new one beats
    /// it strictly. Empty slots read as 999 cards and 999 seconds, so with no stored results any
    /// finish with fewer than 999 cards is a new best, while a tie on both cards and time is not.
    /// </summary>
    private bool IsBestResult()
    {
        WinResult[] results = ShortDeck ? _results36 : _results52;

        WinResult best = new WinResult(999, 999);

        foreach (WinResult r in results)
        {
            if (best.CardsLeft > r.CardsLeft)
            {
                best = r;
            }
            else if (best.CardsLeft == r.CardsLeft)
            {
                if (best.Timer > r.Timer)
                {
                    best = r;
                }
            }
        }

        Debug.Log("NEW RESULT = CARDS: " + _winResult.CardsLeft + " TIME: " + _winResult.Timer);
        Debug.Log("BEST RESULT = CARDS: " + best.CardsLeft + " TIME: " + best.Timer);

        if (_winResult.CardsLeft < best.CardsLeft)
        {
            Debug.Log("WIN < BEST");
            return true;
        }

        if (_winResult.CardsLeft == best.CardsLeft)
        {
            if (_winResult.Timer < best.Timer)
            {
                Debug.Log("WIN == BEST, TIME < ");
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The new result is inserted before the first entry with the same card count and a shorter
    /// time. Otherwise it goes at the front. The list then holds 6 entries, sorted best first, and
    /// only the first 5 are persisted.
    /// </summary>
    private void SaveCharts()
    {
        if (ShortDeck)
        {
            List<WinResult> list = new List<WinResult>(_results36);
            int index = 0;

            for (int i = 0; i != 5; i++)
            {
                if (list[i].CardsLeft == _winResult.CardsLeft)
                {
                    if (list[i].Timer < _winResult.Timer)
                    {
                        index = i;
                        break;
                    }
                }
            }

            list.Insert(index, _winResult);

            // Sorting settles the final order, so a result worse than all five stored ones ends up
            // sixth and is dropped.
            list.Sort((x, y) => y.CompareTo(x));

            for (int i = 0; i != 5; i++)
            {
                string keyTime = "Best36_{0}_Time".ConcatStrings(i.ToString());
                string keyCards = "Best36_{0}_Cards".ConcatStrings(i.ToString());
                PlayerPrefs.SetInt(keyTime, list[i].Timer);
                PlayerPrefs.SetInt(keyCards, list[i].CardsLeft);
                _results36[i] = list[i];
            }
        }
        else
        {
            // Same procedure for the 52-card charts, stored under the Best52 keys.
            List<WinResult> list = new List<WinResult>(_results52);
            int index = 0;

            for (int i = 0; i != 5; i++)
            {
                if (list[i].CardsLeft == _winResult.CardsLeft)
                {
                    if (list[i].Timer < _winResult.Timer)
                    {
                        index = i;
                        break;
                    }
                }
            }

            list.Insert(index, _winResult);

            list.Sort((x, y) => y.CompareTo(x));

            for (int i = 0; i != 5; i++)
            {
                string keyTime = "Best52_{0}_Time".ConcatStrings(i.ToString());
                string keyCards = "Best52_{0}_Cards".ConcatStrings(i.ToString());
                PlayerPrefs.SetInt(keyTime, list[i].Timer);
                PlayerPrefs.SetInt(keyCards, list[i].CardsLeft);
                _results52[i] = list[i];
            }
        }
    }

    /// <summary>
    /// Reloads both charts from PlayerPrefs, with 999 marking an empty slot, sorts them best first
    /// and fills the chart rows, hiding each row whose slot is empty.
    /// </summary>
    private void UpdateCharts()
    {
        if (_results36 == null)
        {
            _results36 = new WinResult[5];
        }

        if (_results52 == null)
        {
            _results52 = new WinResult[5];
        }

        for (int i = 0; i != 5; i++)
        {
            string keyTime = "Best36_{0}_Time".ConcatStrings(i.ToString());
            string keyCards = "Best36_{0}_Cards".ConcatStrings(i.ToString());
            int timer = PlayerPrefs.GetInt(keyTime, 999);
            int cards = PlayerPrefs.GetInt(keyCards, 999);
            _results36[i] = new WinResult(timer, cards);

            keyTime = "Best52_{0}_Time".ConcatStrings(i.ToString());
            keyCards = "Best52_{0}_Cards".ConcatStrings(i.ToString());
            timer = PlayerPrefs.GetInt(keyTime, 999);
            cards = PlayerPrefs.GetInt(keyCards, 999);
            _results52[i] = new WinResult(timer, cards);
        }

        Array.Sort(_results36, (x, y) => y.CompareTo(x));
        Array.Sort(_results52, (x, y) => y.CompareTo(x));

        ChartsPositions.text = string.Empty;
        for (int i = 0; i != 5; i++)
        {
            if (_results36[i].CardsLeft != 999 || _results52[i].Timer != 999)
            {
                ChartsPositions.text += (i + 1).Format("{0}\n");
            }

            GameObject parent = Charts36[i].gameObject;
            WinResult result36 = _results36[i];
            int cards = result36.CardsLeft;
            int timer = result36.Timer;
            if (cards != 999)
            {
                string cardsResult = cards.Format("{0}");
                parent.SetActive(true);
                Charts36Cards[i].text = cardsResult;
                Charts36[i].text = new Timer(timer).ToString();
            }
            else
            {
                parent.SetActive(false);
            }

            parent = Charts52[i].gameObject;
            WinResult result52 = _results52[i];
            cards = result52.CardsLeft;
            timer = result52.Timer;
            if (cards != 999)
            {
                string cardsResult = cards.Format("{0}");
                parent.SetActive(true);
                Charts52Cards[i].text = cardsResult;
                Charts52[i].text = new Timer(timer).ToString();
            }
            else
            {
                parent.SetActive(false);
            }
        }

        // When no rank number was written, the rank column shows NoResults instead.
        if (ChartsPositions.text == string.Empty)
        {
            ChartsPositions.text = _languageManager.GetTextValue("NoResults");
        }
    }

    /// <summary>
    /// Configures and activates Play Games as the active platform, then signs in; silent is passed
    /// through to Authenticate, and the outcome arrives in PlayGamesAuthenticationComplete.
    /// </summary>
    public void GooglePlayAuthenticate(bool silent = true)
    {
        if (!UseGooglePlay)
        {
            return;
        }

        PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(configuration);

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        PlayGamesPlatform.Instance.Authenticate(PlayGamesAuthenticationComplete, silent);
    }

    /// <summary>
    /// When signed in, the platform leaderboard UI opens and the main menu stays on screen behind
    /// it; otherwise the local charts panel opens.
    /// </summary>
    private void ShowCharts()
    {
        if (UseGooglePlay && PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
            MainMenuGUI.SetActive(true);
        }
        else
        {
            ChartsGUI.SetActive(true);
        }
    }

    public void ShowAchievements()
    {
        if (UseGooglePlay && PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
    }

    public void ShowLeaderboard()
    {
        if (UseGooglePlay && PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
    }

    /// <summary>
    /// Shows the matching sign-in state and remembers the outcome, so LoadSettings signs in
    /// automatically at the next launch only after a success.
    /// </summary>
    private void PlayGamesAuthenticationComplete(bool success)
    {
        WithGooglePlayOn.SetActive(success);
        WithGooglePlayOff.SetActive(!success);
        NoGooglePlay.SetActive(false);
        Debug.Log("GPG AUTH COMPLETED " + success);
        PlayerPrefs.SetBool("autoAuthenticateGooglePlay", success);
    }

    private enum AchievementType
    {
        First36,
        First52,
        Full36,
        Full52,
        Daily,
        HardWeek,
        TenGames,
        GotIt,
        NoUndo,
    }

    private enum LeaderboardType
    {
        Full36Time,
        Full52Time,
        DailyTime,
        DailyCount,
    }

    /// <summary>
    /// Reports each earned achievement at 100 progress whenever its condition holds, even if it was
    /// reported before. Any finish reports the deck's First achievement, and TenGames once
    /// _gamesPlayed (already incremented by CompleteGame) reaches 10. A full clear also reports the
    /// deck's Full achievement, Daily, HardWeek after 7 daily wins, NoUndo when no undo was used,
    /// and GotIt after 10 wins.
    /// </summary>
    private void AddAchievement(bool fullGame)
    {
        if (!UseGooglePlay)
        {
            return;
        }

        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            return;
        }

        if (ShortDeck)
        {
            PlayGamesPlatform.Instance.ReportProgress(_achievementsKeys[AchievementType.First36], 100, (bool success) =>
            {
                Debug.Log("POSTING ACHIEVEMENT First36" + success);
            });

            if (fullGame)
            {
                PlayGamesPlatform.Instance.ReportProgress(_achievementsKeys[AchievementType.Full36], 100, (bool success) =>
                {
                    Debug.Log("POSTING ACHIEVEMENT Full36" + success);
                });
            }
        }
        else
        {
            PlayGamesPlatform.Instance.ReportProgress(_achievementsKeys[AchievementType.First52], 100, (bool success) =>
            {
                Debug.Log("POSTING ACHIEVEMENT First52" + success);
            });

            if (fullGame)
            {
                PlayGamesPlatform.Instance.ReportProgress(_achievementsKeys[AchievementType.Full52], 100, (bool success) =>
                {
                    Debug.Log("POSTING ACHIEVEMENT Full52" + success);
                });
            }
        }

        if (_gamesPlayed >= 10)
        {
            PlayGamesPlatform.Instance.ReportProgress(_achievementsKeys[AchievementType.TenGames], 100, (bool success) =>
            {
                Debug.Log("POSTING ACHIEVEMENT TenGames" + success);
            });
        }

        if (fullGame)
        {
            if (IsDailyGame)
            {
                PlayGamesPlatform.Instance.ReportProgress(_achievementsKeys[AchievementType.Daily], 100, (bool success) =>
                {
                    Debug.Log("POSTING ACHIEVEMENT Daily" + success);
                });
                if (_dailyGamesWon >= 7)
                {
                    PlayGamesPlatform.Instance.ReportProgress(_achievementsKeys[AchievementType.HardWeek], 100, (bool success) =>
                    {
                        Debug.Log("POSTING ACHIEVEMENT HardWeek" + success);
                    });
                }
            }

            if (_undoUsed == 0)
            {
                PlayGamesPlatform.Instance.ReportProgress(_achievementsKeys[AchievementType.NoUndo], 100, (bool success) =>
                {
                    Debug.Log("POSTING ACHIEVEMENT NoUndo" + success);
                });
            }

            if (_gamesWon >= 10)
            {
                PlayGamesPlatform.Instance.ReportProgress(_achievementsKeys[AchievementType.GotIt], 100, (bool success) =>
                {
                    Debug.Log("POSTING ACHIEVEMENT GotIt" + success);
                });
            }
        }
    }

    /// <summary>
    /// Posts a full clear's time in milliseconds and never posts partial results. A daily game goes
    /// to the daily time board along with the daily win count and skips the deck-size boards; other
    /// games go to the 36-card or 52-card time board.
    /// </summary>
    private void AddLeaderboard(bool fullGame)
    {
        if (!UseGooglePlay)
        {
            return;
        }

        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            return;
        }

        if (!fullGame)
        {
            return;
        }

        int time = _gameTimer.TotalMilliseconds;

        if (IsDailyGame)
        {
            PlayGamesPlatform.Instance.ReportScore(time, _leaderboardKeys[LeaderboardType.DailyTime],
                (bool success) =>
                {
                    Debug.Log("POSTING DAILY TIME " + success);
                });
            PlayGamesPlatform.Instance.ReportScore(_dailyGamesWon, _leaderboardKeys[LeaderboardType.DailyCount],
                (bool success) =>
                {
                    Debug.Log("POSTING DAILY WON " + success);
                });
        }
        else if (ShortDeck)
        {
            PlayGamesPlatform.Instance.ReportScore(time, _leaderboardKeys[LeaderboardType.Full36Time],
                (bool success) =>
                {
                    Debug.Log("POSTING 36 TIME " + success);
                });
        }
        else
        {
            PlayGamesPlatform.Instance.ReportScore(time, _leaderboardKeys[LeaderboardType.Full52Time],
                (bool success) =>
                {
                    Debug.Log("POSTING 52 TIME " + success);
                });
        }
    }
}
