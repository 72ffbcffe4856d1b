/*
 * Forwards vertical drags on the background to CameraManager.Drag as a scroll, but only while the
 * game is in the Game state; the pointer's y delta is negated before it is passed on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Background : MonoBehaviour, IDragHandler
{
    private CameraManager _cameraManager;

    private GameManager _gameManager;

    public void OnEnable()
    {
        if (_gameManager == null)
        {
            _gameManager = MonoSingleton<GameManager>.Instance;
        }

        if (_cameraManager == null)
        {
            _cameraManager = MonoSingleton<CameraManager>.Instance;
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
