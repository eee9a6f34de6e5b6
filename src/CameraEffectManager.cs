using UnityEngine;

/// <summary>
/// Holds the screen effects played on the game camera; the flashbang's white-out for now.
/// </summary>
public class CameraEffectManager : MonoBehaviour
{
    public static CameraEffectManager instance;

    public FlashBang mFlashbang;

    void Awake()
    {
        instance = this;
    }
}
