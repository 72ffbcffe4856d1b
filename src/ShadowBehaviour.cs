using UnityEngine;

/// <summary>
/// A behaviour that reaches its transform's world position and its game object's active state
/// directly.
/// </summary>
public class ShadowBehaviour : MonoBehaviour
{
    public Vector3 position
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
