/*
 * Shows one Card as text, animates it to its slot in the column and reports taps to GameManager,
 * while drags scroll the camera. GameManager and CameraManager are cached in static fields shared
 * by all cards.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class CardObject : ShadowBehaviour, IDragHandler, IPointerClickHandler
{
    private static CameraManager _cameraManager;

    private static GameManager _gameManager;

    public TextMeshPro TextTop;

    public TextMeshPro TextBottom;

    public TextMeshPro MainSuit;

    public TextMeshPro MainFace;

    private Card _card;

    private bool _wasLeft;

    private AudioSource _audioSource;

    public bool WasLeft => _wasLeft;

    public Card Card => _card;

    private bool _selected;

    private float _baseXPosition;

    public void SetCard(Card card)
    {
        _card = card;

        // Corner text stacks face over suit; the large face uses the spelled-out name.
        TextTop.text = Extensions.ConcatStrings("{0}\n{1}", card.FaceString(), card.SuitString());
        TextBottom.text = TextTop.text;
        MainSuit.text = card.SuitString();
        MainFace.text = card.FaceString(true);

        UpdateColors();
    }

    public void UpdateColors()
    {
        var color = Extensions.ColorFromSuit(_card.Suit);

        TextTop.color = color;
        TextBottom.color = color;
        MainSuit.color = color;
        MainFace.color = color;
    }

    /// <summary>
    /// Snaps x and depth first, so the following tween moves the card only vertically.
    /// </summary>
    public void Initialize(int boardPosition, float newPosZ, float time = 0.45f)
    {
        position = new Vector3(_baseXPosition, position.y, newPosZ);

        UpdateCardPosition(boardPosition, time);
    }

    public void UpdateCardPosition(int boardPosition, float time = 0.45f)
    {
        // Finishing earlier tweens first keeps two moves from fighting over the transform.
        transform.DOComplete();

        _card.BoardPosition = boardPosition;

        // Slot 3 gives y = -465, matching the 155 spacing CameraManager uses for its bounds.
        var newPosY = -Card.BoardPosition * 155f;

        transform.DOMoveX(_baseXPosition, time).SetEase(Ease.InOutCubic);

        transform.DOMoveY(newPosY, time).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
            // Writes the final position once more when the y move ends.
            position = new Vector3(_baseXPosition, newPosY, position.z);
        });
    }

    public void PlaySound(AudioClip clip)
    {
        if (_gameManager.SoundEnabled)
        {
            _audioSource.clip = clip;
            _audioSource.Play();
        }
    }

    public void Select()
    {
        _selected = true;
    }

    public void Deselect()
    {
        _selected = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A selected card ignores taps until Deselect is called.
        if (_selected)
        {
            return;
        }

        transform.DOComplete();

        transform.DOPunchScale(new Vector3(-0.025f, -0.025f, -0.025f), 0.25f).OnComplete(() =>
        {
            if (_gameManager.State == GameState.Game)
            {
                // WasLeft is set from the tap's world x relative to 0 before SelectCard is called.
                _wasLeft = eventData.worldPosition.x < 0;

                _gameManager.SelectCard(this);
            }
        });
    }

    public void OnEnable()
    {
        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
        }

        if (_cameraManager == null)
        {
            _cameraManager = MonoSingleton<CameraManager>.Instance;
        }

        if (_gameManager == null)
        {
            _gameManager = MonoSingleton<GameManager>.Instance;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_gameManager.State == GameState.Game)
        {
            var delta = -eventData.delta.y;

            _cameraManager.Drag(delta);
        }
    }
}
