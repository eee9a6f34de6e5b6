using UnityEngine;

/// <summary>
/// The sniper zoom point: the camera follows this object's position while the watched player is
/// zoomed in (CameraManager).
/// </summary>
public class Zoom : MonoBehaviour
{
}
