/*
 * Switches the HUD between observer mode and normal play, and other scripts reach it through a
 * static instance set in Awake. Turning observer mode on hides the sight mesh and the move,
 * crosshair and grenade joysticks, and disables the grenade, zoom, reload and melee buttons while
 * enabling the observe button. Turning it off reverses each of these and then rebuilds the sight
 * mesh and camera target around the own player.
 */
using UnityEngine;

public class UICtroller : MonoBehaviour
{
    /// <summary>
    /// Holds whichever instance ran Awake last.
    /// </summary>
    public static UICtroller instance = null;
    public GameObject BaseJoyStick = null;
    public GameObject CrossJoyStick = null;
    public GameObject GrenadeJoyStick = null;
    public GameObject SightMesh = null;
    public GameObject Zoom = null;
    public GameObject Grenade = null;
    public GameObject Reload = null;
    public GameObject Melee = null;
    public GameObject Observ = null;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// After this call the observe button is the only HUD control left available.
    /// </summary>
    public void ObserverModeOn()
    {
        SightMesh.SetActive(false);
        DynamicUIManager.instance.mMoveJoystick.gameObject.SetActive(false);
        DynamicUIManager.instance.mCrosshairJoystick.gameObject.SetActive(false);
        DynamicUIManager.instance.mGrenadeJoystick.gameObject.SetActive(false);

        TorusGameManager.instance.mVirtual_GrenadeBtn.SetAvailable(false);
        TorusGameManager.instance.mVirtual_ZoomBtn.SetAvailable(false);
        TorusGameManager.instance.mVirtual_ReloadBtn.SetAvailable(false);
        TorusGameManager.instance.mVirtual_MeleeBtn.SetAvailable(false);
        TorusGameManager.instance.mVirtual_Observe.SetAvailable(true);
    }

    public void ObserverModeOff()
    {
        SightMesh.SetActive(true);
        DynamicUIManager.instance.mMoveJoystick.gameObject.SetActive(true);
        DynamicUIManager.instance.mCrosshairJoystick.gameObject.SetActive(true);
        DynamicUIManager.instance.mGrenadeJoystick.gameObject.SetActive(true);

        TorusGameManager.instance.mVirtual_GrenadeBtn.SetAvailable(true);
        TorusGameManager.instance.mVirtual_ZoomBtn.SetAvailable(true);
        TorusGameManager.instance.mVirtual_ReloadBtn.SetAvailable(true);
        TorusGameManager.instance.mVirtual_MeleeBtn.SetAvailable(true);
        TorusGameManager.instance.mVirtual_Observe.SetAvailable(false);

        // 시야 변경
        SightMeshGen.instance.SetSightMesh(TorusGameManager.instance.GetOwnPlayer());
        // Points the camera back at the own player, using the same player the sight mesh was just
        // built from.
        CameraManager.instance.SetTarget(TorusGameManager.instance.GetOwnPlayer());
    }
}
