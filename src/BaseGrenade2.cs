/*
 * Moves a projectile in straight legs that bounce off surfaces until its fuse runs out. StartThrow
 * arms it. Each Update counts mDelay down and calls ThrowGrenade while time remains, or Exploded
 * once it reaches zero. It also plays the stop sound once when 1.5 seconds or less remain. SetRay
 * casts ahead to find where the current leg ends and the reflected direction for the next leg.
 * ThrowGrenade advances along the leg, scaled by mSpeedCurve, and at the leg's end snaps to the
 * hit point and starts the reflected leg. Start deactivates the object, so whoever uses it must
 * activate it again.
 */
using UnityEngine;

public class BaseGrenade2 : MonoBehaviour
{
    public string uuid;

    public AnimationCurve mSpeedCurve;
    public string mGrenadeName;      //상점에 표시되는 표창 이름
    public Sprite mShopImage;       //상점에 표시되는 표창 이미지.
    public Sprite mKillLogIcon;       //킬로그에 표시되는 표창 이미지.
    public string mShopDescription;      //상점에 표시되는 무기 설명

    public int mCost;       //무기의 값
    public int mUsableCount;

    public WEAPONTYPE mWeaponType;   //표창 종류(Flash, Emp 등)
    public GRENADETYPE mType;

    public Sprite mGrenadeSprite;

    public AudioSource mAudio;
    public AudioClip mPinSound;
    public AudioClip mThrowSound;
    public AudioClip mDropSound;
    public AudioClip mStopSound;
    public AudioClip mNotHaveSound;

    public GameObject mEffect;

    public float mShootRange;

    public Vector2 mMoveDirection;
    public Vector2 mReverseDirection;
    public float mDelay;

    public bool isOwn;
    public bool isHit;

    public LayerMask mMask;
    public Vector2 mHitPoint;
    public Vector2 mWallNormal;

    int mThrowState;       //최초에 샷을 한 이후에는..

    /// <summary>
    /// mTotalMoveLen is the current leg's length, from the position where SetRay ran to mHitPoint.
    /// mCurrentMoveLen is the distance covered on that leg, and SetRay resets it to zero.
    /// </summary>
    float mTotalMoveLen;
    float mCurrentMoveLen;

    RaycastHit2D mPrevHit;

    /// <summary>
    /// mCurveTime grows by deltaTime while moving and is clamped at mMaxCurveTime. The ratio of the
    /// two is the input to mSpeedCurve.
    /// </summary>
    public float mCurveTime;
    public float mMaxCurveTime;
    public float CurveRate;

    #region virtual 영역
    bool isStopSoundPlayed;
    protected virtual void Start()
    {
        isHit = false;
        isStopSoundPlayed = false;
        mAudio = GetComponent<AudioSource>();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Pausing or any focus change destroys the object outright, without calling Exploded.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        Destroy(this.gameObject);
    }

    private void OnApplicationFocus(bool focus)
    {
        Destroy(this.gameObject);
    }

    public void StartThrow()
    {
        // mThrowState: 0 idle, 1 needs the first raycast, 2 moving.
        mThrowState = 1;
    }

    protected virtual void Update()
    {
        // mDelay is decremented before the checks, so it can go below zero. From then on Exploded
        // is called every frame until a subclass destroys the object.
        mDelay -= Time.deltaTime;

        if (mDelay <= 0f)
        {
            Exploded();
        }
        else ThrowGrenade();

        // If mDelay starts at 3, the stop sound plays on the first frame with 1.5 or less left.
        // isStopSoundPlayed keeps it from playing again.
        if (mDelay <= 1.5f && !isStopSoundPlayed)
        {
            SetStopSound();
            isStopSoundPlayed = true;
        }

    }

    public void isOwnGrenade(bool isOwn)
    {
        this.isOwn = isOwn;
    }

    public virtual void ThrowGrenade()
    {
        // State 1 casts the first ray from the current position before any step, so mHitPoint and
        // mTotalMoveLen are valid. The state-2 block below then moves the object in that same
        // frame.
        if (mThrowState == 1)
        {
            SetRay(mMoveDirection);
            mThrowState = 2;
        }

        if (mThrowState == 2)
        {
            // The per-frame step is direction times mShootRange times deltaTime, then times the
            // curve value and CurveRate. Example: direction (1,0), mShootRange 10, deltaTime 0.02,
            // curve 0.5 and CurveRate 2 give a step of (0.2,0).
            Vector2 move = mMoveDirection * mShootRange * Time.deltaTime;

            mCurveTime += Time.deltaTime;

            if (mCurveTime > mMaxCurveTime)
            {
                mCurveTime = mMaxCurveTime;
            }

            //나이스한 커브
            move *= mSpeedCurve.Evaluate(mCurveTime / mMaxCurveTime) * CurveRate;

            Vector3 pos = transform.position;
            pos.x += move.x;
            pos.y += move.y;

            mCurrentMoveLen += move.magnitude;

            // When the accumulated length reaches the leg length, this frame's step is dropped.
            // The object snaps to mHitPoint and takes the reflected direction, and SetRay measures
            // the next leg from there.
            if (mCurrentMoveLen >= mTotalMoveLen)
            {
                mMoveDirection = mReverseDirection;
                transform.position = mHitPoint;
                SetRay(mMoveDirection);
                SetDropSound();
            }
            else
            {
                transform.position = pos;
            }
        }
    }

    public virtual void Exploded() { }
    #endregion


    /// <summary>
    /// 다시 레이케스트(setray)해줄 거리를 계산해줌
    /// </summary>
    public void SetRay(Vector2 _move)
    {
        Vector2 startpos = transform.position;
        // The ray starts 0.3 units ahead of the object. mTotalMoveLen below is measured from the
        // object's own position, so a leg is 0.3 units longer than the ray's distance to the hit.
        Vector2 rayStartPos = startpos + (_move.normalized * 0.3f) ;
      

        // If nothing is hit within 100 units, the leg ends at the ray's end and goes on straight.
        RaycastHit2D hit = Physics2D.Raycast(rayStartPos, _move.normalized, 100f, mMask);
        Debug.Log("start : " + startpos);
        Debug.Log("mdve : " + _move);

        mCurrentMoveLen = 0;
        mHitPoint = hit.transform != null ? hit.point : rayStartPos + _move.normalized * 100f;
        // On a miss, hit.normal is zero. Reflecting off a zero normal returns the direction
        // unchanged, which is why the next leg goes straight on.
        mWallNormal = hit.normal;
        // Example: moving (1,0) into a wall with normal (-1,0) gives (-1,0). Moving (1,-1) onto a
        // floor with normal (0,1) gives (1,1), normalized to about (0.71,0.71).
        mReverseDirection = Vector2.Reflect(_move.normalized, mWallNormal).normalized;

        mTotalMoveLen = Vector2.Distance(startpos, mHitPoint);
    }

    public virtual void SetPinSound()
    {
        // A sound can be requested before Start has run, so each sound method fetches the
        // AudioSource when it is still null.
        if (mAudio == null)
        {
            mAudio = GetComponent<AudioSource>();
        }
        SoundManager.instance.PlayOneShotFXSound(mAudio, mPinSound);
    }

    public virtual void SetThrowSound()
    {
        if (mAudio == null)
        {
            mAudio = GetComponent<AudioSource>();
        }
        SoundManager.instance.PlayOneShotFXSound(mAudio, mThrowSound);
    }

    public virtual void SetDropSound()
    {
        if (mAudio == null)
        {
            mAudio = GetComponent<AudioSource>();
        }
        SoundManager.instance.PlayOneShotFXSound(mAudio, mDropSound);
    }

    public virtual void SetStopSound()
    {
        if (mAudio == null)
        {
            mAudio = GetComponent<AudioSource>();
        }
        SoundManager.instance.PlayOneShotFXSound(mAudio, mStopSound);
    }
}
