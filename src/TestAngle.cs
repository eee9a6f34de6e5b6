/*
 * Checks wall reflection visually in the scene view. Q and W store the mouse position in world
 * space as start and end. E casts a ray between them against mMask and, on a hit, stores the hit
 * point, surface normal and reflected direction and turns the gizmos on; R turns them off.
 * OnDrawGizmos draws the segment in yellow, the hit in red, and the reflection in blue and the
 * normal in green, three units each.
 */
using UnityEngine;

public class TestAngle : MonoBehaviour
{
    Vector2 mStart;
    Vector2 mEnd;
    public Vector2 mArrow;
    Vector2 mHitPoint;
    Vector2 mWallNormal;
    Vector2 mMirrorArrow;
    public LayerMask mMask;

    public bool isGizMo;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            mStart = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            mEnd = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            mArrow = (mEnd - mStart).normalized;

            float dist = Vector2.Distance(mStart, mEnd);
            RaycastHit2D hit = Physics2D.Raycast(mStart, mArrow, dist, mMask);

            if (hit.transform != null)
            {
                mHitPoint = hit.point;

                mWallNormal = hit.normal;
                mMirrorArrow = Vector2.Reflect(mArrow, mWallNormal).normalized;
                Debug.Log("reflect : " + Vector2.Reflect(mArrow, mWallNormal));
                isGizMo = true;
            }
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            isGizMo = false;
        }
    }

    private void OnDrawGizmos()
    {
        if (isGizMo)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(mStart, mEnd);

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(mHitPoint, 0.1f);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(mHitPoint, mHitPoint + mMirrorArrow * 3f);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(mHitPoint, mHitPoint + mWallNormal * 3f);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        foreach (ContactPoint2D point in collision.contacts)
        {
            Vector2 p = point.normal;
            Debug.Log("normal : " + p);
        }
    }

    public float GetCollisionAngle(Transform hitobjectTransform, Vector2 contactPoint)
    {
        Vector2 objectPoint = new Vector2(hitobjectTransform.position.x, hitobjectTransform.position.y);
        Vector2 toContact = contactPoint - objectPoint;
        float radian = Mathf.Atan2(toContact.x, toContact.y);

        // Atan2(x, y) measures from +y. Contact straight above the object gives 0, and contact to
        // its right gives 360 - 90 = 270. Contact to its left gives 360 + 90 = 450, and 450 % 360
        // = 90.
        float angle = (360 - (radian * 180 / Mathf.PI)) % 360;

        return angle;
    }
}
