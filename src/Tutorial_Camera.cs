using UnityEngine;

/// <summary>
/// The tutorial's camera. Like CameraManager in the match, it follows its target player after the
/// frame's movement, or the player's zoom point while the player is zoomed in.
/// </summary>
public class Tutorial_Camera : MonoBehaviour
{
    public static Tutorial_Camera instance;

    private TutorialPlayerManager mTarget;

    void Awake()
    {
        instance = this;
    }

    public void SetTarget(TutorialPlayerManager target)
    {
        mTarget = target;
    }

    void LateUpdate()
    {
        if (mTarget != null)
        {
            Transform follow = mTarget.isZoom ? mTarget.ZoomTarget : mTarget.transform;
            transform.position = new Vector3(follow.position.x, follow.position.y, -10);
        }
    }
}
