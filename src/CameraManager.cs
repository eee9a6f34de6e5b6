/*
 * Keeps the camera on the player set by SetTarget, or on the zoom object while that player is
 * zoomed. It also puts the audio listener on the player while that player is alive. It runs in
 * LateUpdate so it reads positions after that frame's Update movement, and it does nothing until a
 * target is set.
 */
using UnityEngine;
using Random = System.Random;

public class CameraManager : MonoBehaviour
{
    public static CameraManager instance;
    public PlayerManager m_target;
    public Zoom m_zoom;
    public Camera mUICamera;
    public Camera mMainCamera;
    public Transform mAudioListener;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_target = null;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetTarget(PlayerManager target)
    {
        m_target = target;
    }

    public PlayerManager GetTarget()
    {
        return m_target;
    }

    void LateUpdate()
    {
        if (m_target != null)
        {
            if (m_target.isZoom)
            {
                // z is pinned at -10 so only x and y follow the tracked object, whichever branch
                // is taken.
                gameObject.transform.position = new Vector3(m_zoom.transform.position.x, m_zoom.transform.position.y,
                    -10);
            }
            else
            {
                gameObject.transform.position = new Vector3(m_target.transform.position.x,
                    m_target.transform.position.y, -10);
            }

            if (m_target.isDead == false)
            {
                mAudioListener.transform.position =
                    new Vector3(m_target.transform.position.x, m_target.transform.position.y, -10);
            }
            else
            {
                mAudioListener.transform.position = transform.position;
            }
        }
    }
}
