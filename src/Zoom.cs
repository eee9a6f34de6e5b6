using UnityEngine;

/// <summary>
/// The sniper zoom point: the camera follows this object's position while the watched player is
/// zoomed in (CameraManager), and the zoomed own player turns towards it. While the own player is
/// zoomed, the move stick moves it (the player stands still) at mSpeed world units a second.
/// </summary>
public class Zoom : MonoBehaviour
{
    public float mSpeed = 5f;

    void Update()
    {
        PlayerManager player = TorusGameManager.instance.GetOwnPlayer();
        if (player != null && player.isZoom && player.m_joystick.isJoystickTouch())
        {
            transform.position += (Vector3)(player.m_joystick.GetJoystickDragNormal() * mSpeed * Time.deltaTime);
        }
    }
}
