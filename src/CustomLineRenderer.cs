/*
 * Draws a short-lived yellow tracer between two points by centring, stretching and rotating a
 * child sprite along the segment. Create builds it hidden, SetLine places and shows it at full
 * opacity, and FixedUpdate fades its alpha to zero over 0.03 seconds, then hides it.
 */
using UnityEngine;

public class CustomLineRenderer : MonoBehaviour
{
    public Vector3 mStartPos;
    public Vector3 mEndPos;
    Vector3 mVec;
    Vector3 mCenter;
    public float Angle;
    public SpriteRenderer mRenderer;
    float mShowTime;
    float mMaxShowTime;
    /// <summary>
    /// A tracer, hidden until SetLine, made as child ShootLine idx of parent.
    /// </summary>
    public static CustomLineRenderer Create(Transform parent, int idx)
    {
        GameObject line = new GameObject("ShootLine" + idx);
        // Kept inactive while components are added, so OnEnable first runs at SetActive(true)
        // below, after mRenderer is assigned, and hides the sprite.
        line.SetActive(false);
        line.transform.SetParent(parent, false);
        CustomLineRenderer lineRenderer = line.AddComponent<CustomLineRenderer>();

        GameObject sprite = new GameObject("sprite");
        sprite.transform.SetParent(line.transform, false);
        lineRenderer.mRenderer = sprite.AddComponent<SpriteRenderer>();

        line.SetActive(true);
        return lineRenderer;
    }

    void Start()
    {
        mShowTime = 0;
    }

    void OnEnable()
    {
        mRenderer.enabled = false;
    }
    void FixedUpdate()
    {
        if (mShowTime > 0)
        {
            // In FixedUpdate, Time.deltaTime is the fixed step; alpha is remaining time over 0.03.
            mShowTime -= Time.deltaTime;
            mRenderer.color = new Color(1.0f, 0.8f, 0.0f, mShowTime / mMaxShowTime);
            if(mShowTime <= 0)
            {
                mRenderer.enabled = false;
            }
        }
    }

    public void SetLine(Vector3 start , Vector3 end)
    {
        this.mStartPos = start;
        this.mEndPos = end;
        mShowTime = 0.03f;
        mMaxShowTime = 0.03f;     
        mVec = (mEndPos - mStartPos);
        mCenter = mStartPos + mVec * 0.5f;
        mRenderer.transform.position = mCenter;
        mRenderer.transform.localScale = new Vector3(mVec.magnitude * 100f, 1.0f, 1.0f);
        Angle = Vector3.Angle( mVec, Vector3.right );         // 두 벡터간 의 각도 구하기
        // Vector3.Angle is unsigned, from 0 to 180. For direction (1,1) it gives 45, which becomes
        // 135 and a rotation of -135, the same axis as 45 degrees.
        if ( mVec.y > 0.0f )            // 윗쪽 방향이면
            Angle = 180f - Angle;
        mRenderer.transform.rotation = Quaternion.Euler(0, 0, -Angle);
        mRenderer.color = new Color(1.0f, 0.8f, 0.0f, mShowTime / mMaxShowTime);
        mRenderer.enabled = true;
    }
}
