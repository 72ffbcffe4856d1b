/*
 * Scrolls the orthographic camera vertically through the column of cards, with momentum and a soft
 * stop at each end. Drags set a velocity in _delta, UpdateManager applies and decays it each
 * frame, and UpdateBounds recomputes the lowest position from the card count.
 */
using DG.Tweening;
using UnityEngine;

public class CameraManager : MonoSingleton<CameraManager>
{
    private const float UpperBound = -200;

    private float _lowerBound;

    private float _delta;

    private bool _isMoving;

    private Camera _camera;

    private GameManager _gameManager;

    public override void Initialize()
    {
        _camera = GetComponent<Camera>();
        _gameManager = MonoSingleton<GameManager>.Instance;
    }

    public void Reset(bool animate = true)
    {
        if (animate)
        {
            _camera.orthographicSize = 700f;

            _camera.DOOrthoSize(640f, 2f).SetEase(Ease.InOutSine);
        }
        else
        {
            _camera.orthographicSize = 640f;
        }

        position = new Vector3(position.x, UpperBound, -900f);

        UpdateBounds();
    }

    public void UpdateBounds()
    {
        int count = _gameManager.CardsCount;
        // Cards sit 155 units apart; with 10 cards, the bound is -10 * 155 + 300 = -1250.
        _lowerBound = -count * 155 + 300;

        if (position.y < _lowerBound)
        {
            _delta = _lowerBound - position.y;
            // If removals left the camera past the new bound, start an upward drift of at most 10
            // per frame.
            _delta = Mathf.Min(_delta, 10);

            _isMoving = true;
        }
    }

    protected override void UpdateManager()
    {
        if (!_isMoving)
        {
            return;
        }

        var dt = Time.smoothDeltaTime;

        var deltaSqr = _delta * _delta;

        if (deltaSqr < 1)
        {
            _delta = 0;
            _isMoving = false;
            return;
        }

        var newPosition = position;

        newPosition += new Vector3(0, _delta);

        // Past either bound, a tenth of the overshoot is applied as a pull back, replacing the
        // velocity.
        if (newPosition.y > UpperBound)
        {
            _delta = UpperBound - newPosition.y;
            _delta /= 10;

            newPosition += new Vector3(0, _delta, 0);
        }
        else if (newPosition.y < _lowerBound)
        {
            _delta = _lowerBound - newPosition.y;
            _delta /= 10;

            newPosition += new Vector3(0, _delta, 0);
        }

        position = newPosition;

        // Decay scales with frame time: at dt = 0.016, the factor is about 0.895. Movement stops
        // once |_delta| < 1.
        _delta *= 0.91f * (1 - dt);
    }

    public void Drag(float delta)
    {
        _delta = delta;
        _isMoving = true;
    }
}
