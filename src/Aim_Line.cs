/*
 * Draws a straight aiming line from GunPosition along a set angle and length, and stops it early
 * at the first collider on mRayhitMask. SetAngleNDistance stores the direction and length,
 * FixedUpdate raycasts on each physics step, and SetLine stretches, centers and rotates the sprite
 * between the two ends while mHitPointCircle marks the end point.
 */
using UnityEngine;
using UnityEngine.UI;
using Torus;

public class Aim_Line : MonoBehaviour
{
    public LayerMask mRayhitMask;
    public SpriteRenderer mRenderer;
    public Vector3 mStartPos, mEndPos;
    Vector3 mVec;
    Vector3 mCenter;
    public float Angle;
    LineRenderer line;
    public Transform GunPosition;

    Vector2 mDirection;
    float mDistance;
    public Transform mHitPointCircle;

    void Start ()
    {
        
    }

    private void OnEnable()
    {
        mRenderer.enabled = true;
    }

    private void OnDisable()
    {
        mRenderer.enabled = false;
    }
    
    float mRadian;

    /// <summary>
    /// The angle is measured from +Y toward +X, so 0 degrees gives (0,1) and 90 gives (1,0). Until
    /// this is called, the direction and distance are both zero.
    /// </summary>
    public void SetAngleNDistance(float angle, float distance)
    {

        mRadian = angle * Mathf.Deg2Rad;
        mDirection = new Vector2(Mathf.Sin(mRadian), Mathf.Cos(mRadian)).normalized;
        mDistance = distance;
    }

    void FixedUpdate ()
    {
        CheckHitObj();

    }

    public void CheckHitObj()
    {
        Vector2 start = GunPosition.position;

        RaycastHit2D hit = Physics2D.Raycast(start, mDirection, mDistance, (int)mRayhitMask);
        
        if (hit.transform == null)
        {
            mHitPointCircle.transform.position = start + mDirection * mDistance;

            SetLine(start, start + mDirection * mDistance);
        }
        else
        {
            mHitPointCircle.transform.position = hit.point;

            SetLine(start, hit.point);
        }
    }
    
    public void SetLine(Vector3 start, Vector3 end)
    {
        mStartPos = start;
        mEndPos = end;

        mVec = mEndPos - mStartPos;
        mCenter = mStartPos + mVec * 0.5f;
    
        mRenderer.transform.position = mCenter;
        mRenderer.transform.localScale = new Vector3(mVec.magnitude * 1000f, 10f, 10f);

        // Vector3.Angle is unsigned (0 to 180), and mirroring it when y is positive keeps the
        // sprite axis parallel to the segment. For example, (1,1) gives 45, which becomes 135, so
        // the rotation is -135 degrees.
        Angle = Vector3.Angle(mVec, Vector3.right);

        if (mVec.y > 0)
        {
            Angle = 180.0f - Angle;
        }

        mRenderer.transform.rotation = Quaternion.Euler(0, 0, -Angle);
    }
    


}
