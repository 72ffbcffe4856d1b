/*
 * Turns taps on menu and game buttons into game actions. A tap plays a tick, then a short
 * punch-scale animation, and only when that finishes does the switch on Type call into the
 * GameManager or Tools singleton. While one press is pending, every other button ignores taps. On
 * enable, each button looks up its localized label by Type.
 */
using DG.Tweening;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonGUI : ShadowBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Singletons are cached in static fields, so the first enabled button resolves them for all
    /// buttons.
    /// </summary>
    private static GameManager _gameManager;

    private static LanguageManager _languageManager;

    private static AdManager _adManager;

    /// <summary>
    /// Selects both the label key in OnEnable and the action in RunAction; a type with no case in a
    /// switch does nothing there.
    /// </summary>
    public ButtonType Type;

    public TextMeshPro Text;

    /// <summary>
    /// Static, so it is shared by every button: set on a tap and cleared when the animation ends.
    /// </summary>
    private static bool _isPressed;

    public void OnEnable()
    {
        if (_gameManager == null)
        {
            _gameManager = MonoSingleton<GameManager>.Instance;
        }

        if (_adManager == null)
        {
            _adManager = MonoSingleton<AdManager>.Instance;
        }

        if (_languageManager == null)
        {
            _languageManager = LanguageManager.Instance;
        }

        // The label is refetched on each enable; types with no case here, such as Colors or Sound,
        // keep whatever text they already have.
        Text = GetComponentInChildren<TextMeshPro>();

        if (Text != null)
        {
            switch (Type)
            {
                case ButtonType.Play:
                    Text.text = _languageManager.GetTextValue("GUIPlay");
                    break;
                case ButtonType.Pause:
                    Text.text = _languageManager.GetTextValue("GUIPause");
                    break;
                case ButtonType.Settings:
                    Text.text = _languageManager.GetTextValue("GUISettings");
                    break;
                case ButtonType.Undo:
                    Text.text = _languageManager.GetTextValue("GUIUndo");
                    break;
                case ButtonType.Replay:
                    Text.text = _languageManager.GetTextValue("GUIReplay");
                    break;
                case ButtonType.Quit:
                    Text.text = _languageManager.GetTextValue("GUIQuit");
                    break;
                case ButtonType.Rate:
                    Text.text = _languageManager.GetTextValue("GUIRate");
                    break;
                case ButtonType.Back:
                    Text.text = _languageManager.GetTextValue("GUIBack");
                    break;
                case ButtonType.LocalLeaderboard:
                    Text.text = _languageManager.GetTextValue("GUICharts");
                    break;
                case ButtonType.GooglePlay:
                    Text.text = _languageManager.GetTextValue("GUIGooglePlay");
                    break;
                case ButtonType.Leaderboard:
                    Text.text = _languageManager.GetTextValue("GUILeaderboard");
                    break;
                case ButtonType.Achievements:
                    Text.text = _languageManager.GetTextValue("GUIAchievements");
                    break;

                case ButtonType.Share:
                    Text.text = _languageManager.GetTextValue("GUIShare");
                    break;
            }
        }
    }

    private void RunAction()
    {
        // The action waits for the 0.25 s punch to complete. The flag is cleared before the
        // switch, so buttons respond again as soon as the action runs.
        transform.DOPunchScale(new Vector3(-0.1f, -0.1f, -0.1f), 0.25f).OnComplete(() =>
        {
            _isPressed = false;

            switch (Type)
            {
                case ButtonType.Play:
                    // Play doubles as the daily start when pressed from the daily menu: full deck,
                    // daily flag, then straight into the game. Elsewhere it opens the play menu.
                    if (_gameManager.State == GameState.DailyMenu)
                    {
                        _gameManager.ShortDeck = false;
                        _gameManager.IsDailyGame = true;
                        _gameManager.SetState(GameState.Game);
                    }
                    else
                    {
                        _gameManager.SetState(GameState.PlayMenu);
                    }

                    break;
                case ButtonType.Share:
                {
                    MonoSingleton<Tools>.Instance.Share();
                    break;
                }
                case ButtonType.Pause:
                    _gameManager.SetState(GameState.Pause);
                    break;
                case ButtonType.Colors:
                    _gameManager.SwitchColors();
                    break;
                // Quit and Back both return to the main menu.
                case ButtonType.Quit:
                    _gameManager.SetState(GameState.MainMenu);
                    break;
                case ButtonType.Back:
                    _gameManager.SetState(GameState.MainMenu);
                    break;
                case ButtonType.LocalLeaderboard:
                    _gameManager.SetState(GameState.ChartsMenu);
                    break;
                case ButtonType.GooglePlay:
                    _gameManager.GooglePlayAuthenticate(false);
                    break;
                case ButtonType.Leaderboard:
                    _gameManager.ShowLeaderboard();
                    break;
                case ButtonType.Achievements:
                    _gameManager.ShowAchievements();
                    break;
                case ButtonType.Settings:
                    _gameManager.SetState(GameState.SettingsMenu);
                    break;
                case ButtonType.Rate:
                    // Opens the store listing through a market URI.
                    Application.OpenURL("market://details?id=com.garralix.pairsolitaire");
                    break;
                case ButtonType.Help:
                    _gameManager.SetState(GameState.HelpMenu);
                    break;
                case ButtonType.Sound:
                    _gameManager.SwitchSound();
                    break;
                case ButtonType.Music:
                    _gameManager.SwitchMusic();
                    break;
                case ButtonType.Hints:
                    _gameManager.SwitchHints();
                    break;
                // Easy, Hard and Daily set the deck size and daily flag before
                // SetState(GameState.Game) is called; only Easy uses the short deck.
                case ButtonType.Easy:
                    _gameManager.ShortDeck = true;
                    _gameManager.IsDailyGame = false;
                    _gameManager.SetState(GameState.Game);
                    break;
                case ButtonType.Hard:
                    _gameManager.ShortDeck = false;
                    _gameManager.IsDailyGame = false;
                    _gameManager.SetState(GameState.Game);
                    break;
                case ButtonType.Daily:
                    _gameManager.ShortDeck = false;
                    _gameManager.IsDailyGame = true;
                    _gameManager.SetState(GameState.Game);

                    break;
                case ButtonType.Undo:
                    // Undo and Replay hand off to GameManager without changing state here.
                    _gameManager.Undo();

                    break;
                case ButtonType.Replay:
                    _gameManager.ReplayLast();

                    break;
            }
        });
    }

    /// <summary>
    /// Taps during a pending press are dropped. The tick call is told whether this is the Sound
    /// button.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (_isPressed)
        {
            return;
        }

        _isPressed = true;
        var isSound = Type == ButtonType.Sound;
        _gameManager.PlayTick(isSound);

        RunAction();
    }
}
