using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gun prefab, built by GunManager. A shot casts mOneShootLineCount rays of mShootRange on
/// mRayhitMask, each spread up to mShootAngle degrees, draws a tracer for each and reports each
/// ray to the caller. It keeps the rounds in the magazine and in reserve.
/// </summary>
public class BaseGun2 : MonoBehaviour
{
    public string uuid;

    public string mGunName;      //상점에 표시되는 무기 이름
    public Sprite mShopImage;
    public Sprite mKillLogIcon;
    public string mShopDescription;

    public WEAPONTYPE mWeaponType;
    public GUNTYPE mGunType;
    public RELOADTYPE mReloadType;

    /// <summary>
    /// The gun prefab an SR gun is held with while not zoomed; null for other guns.
    /// </summary>
    public BaseGun2 mSubGun;

    /// <summary>
    /// Where the muzzle flash shows, from the player's centre.
    /// </summary>
    public Vector3 mEffectPos;

    public float mAtk;
    public float mArmorPierce;
    public float mShootRange;
    public float mShootAngle;
    public float mOneShootDelay;
    public int mOneShootLineCount;
    public int mOneShootUseBullet;
    public float mMaxSightLength;

    /// <summary>
    /// A reload is a row of steps: the first takes mFirstReloadTime, each later one mReloadTime.
    /// GROUP puts in the whole magazine in one step, SEQUENTIAL one round a step.
    /// </summary>
    public float mFirstReloadTime;
    public float mReloadTime;

    public int mOneMagazineCapacity;
    /// <summary>
    /// Spare magazines a fresh gun carries.
    /// </summary>
    public int mTotalMagazineCount;
    public int mCurrentMagazineCount;
    /// <summary>
    /// Rounds in reserve.
    /// </summary>
    public int mCurrentTotalMagazineCount;

    public bool isSuppressor;

    /// <summary>
    /// The walls and the enemies' gun hitboxes (layer 9).
    /// </summary>
    public LayerMask mRayhitMask;

    /// <summary>
    /// Shots sound in 3D; while its spatialBlend is 0 (the zoom sets it) they sound in 2D.
    /// </summary>
    public AudioSource mAudio;
    public AudioClip mShootSound;
    public AudioClip mSupressorSound;

    private bool isOwn;
    private float mNextShootTime;
    private Coroutine mReloadRoutine;
    private Action<float> mReloadDelayAction;
    private List<CustomLineRenderer> mShootLines = new List<CustomLineRenderer>();

    void Start()
    {
        // The tracers are made before the first shot, so their own Start has run by then.
        while (mShootLines.Count < mOneShootLineCount)
        {
            mShootLines.Add(CustomLineRenderer.Create(transform, mShootLines.Count));
        }
    }

    void OnDisable()
    {
        // Deactivation stops the reload coroutine.
        mReloadRoutine = null;
    }

    /// <summary>
    /// Only the own player's gun casts rays; the others only show shots that arrive.
    /// </summary>
    public void isOwnGun(bool isOwn)
    {
        this.isOwn = isOwn;
    }

    public bool isReloading()
    {
        return mReloadRoutine != null;
    }

    public bool isMagazineAvailable()
    {
        return mCurrentMagazineCount > 0;
    }

    /// <summary>
    /// Fires one shot from startPos towards angle (degrees clockwise from up), or returns false
    /// when the magazine is empty, the last shot is less than mOneShootDelay ago, or the gun is not
    /// the own player's. A shot breaks off a reload. shootAction gets, for each ray, the hit point
    /// relative to the hit hitbox's centre and the target's id (its PlayerManager's socket id, or
    /// the name of the object holding the hitbox), or the end point and "" when no one is hit.
    /// </summary>
    public bool Shoot(Vector2 startPos, float angle, Action<Vector2, string> shootAction)
    {
        if (!isOwn || !isMagazineAvailable() || Time.time < mNextShootTime)
        {
            return false;
        }

        ReloadStop();
        mNextShootTime = Time.time + mOneShootDelay;
        PlayShootSound();

        for (int i = 0; i < Mathf.Max(1, mOneShootLineCount); i++)
        {
            Vector2 direction = Vector2FromAngleRandom(angle);
            RaycastHit2D hit = Physics2D.Raycast(startPos, direction, mShootRange, mRayhitMask);

            if (hit.transform == null)
            {
                Vector2 endPos = startPos + direction * mShootRange;
                DrawShootLine(i, startPos, endPos);
                shootAction(endPos, string.Empty);
            }
            else
            {
                Vector2 hitPos = hit.point;
                string targetId = string.Empty;

                if (hit.transform.gameObject.layer == 9) //총 hitbox 는 Gun_HitBox layer 를 사용하므로
                {
                    targetId = GetTargetId(hit.transform);
                    hitPos -= (Vector2)hit.collider.bounds.center;
                }

                DrawShootLine(i, startPos, hit.point);
                shootAction(hitPos, targetId);
            }
        }

        mCurrentMagazineCount -= Mathf.Min(Mathf.Max(1, mOneShootUseBullet), mCurrentMagazineCount);
        return true;
    }

    /// <summary>
    /// The shot sound of another player's shot.
    /// </summary>
    public void ShootOtherPlayerSound()
    {
        PlayShootSound();
    }

    /// <summary>
    /// The tracer of ray idx of another player's shot.
    /// </summary>
    public void ShootOtherPlayerLine(Vector2 startPos, Vector2 endPos, int idx)
    {
        DrawShootLine(idx, startPos, endPos);
    }

    /// <summary>
    /// Sets what Reload tells, when a reload starts, about its length in seconds.
    /// </summary>
    public void ReloadExtention(Action<float> onReloadDelay)
    {
        mReloadDelayAction = onReloadDelay;
    }

    /// <summary>
    /// Starts filling the magazine from the reserve, unless a reload is running, the magazine is
    /// full or the reserve is empty.
    /// </summary>
    public void Reload()
    {
        if (isReloading() || mCurrentMagazineCount >= mOneMagazineCapacity || mCurrentTotalMagazineCount <= 0)
        {
            return;
        }

        mReloadRoutine = StartCoroutine(Reloading());

        if (mReloadRoutine != null && mReloadDelayAction != null)
        {
            int steps = 1;
            if (mReloadType == RELOADTYPE.SEQUENTIAL)
            {
                steps = Mathf.Min(mOneMagazineCapacity - mCurrentMagazineCount, mCurrentTotalMagazineCount);
            }
            mReloadDelayAction(mFirstReloadTime + mReloadTime * (steps - 1));
        }
    }

    /// <summary>
    /// Breaks off a reload; the rounds already put in stay.
    /// </summary>
    public void ReloadStop()
    {
        if (mReloadRoutine != null)
        {
            StopCoroutine(mReloadRoutine);
            mReloadRoutine = null;
        }
    }

    IEnumerator Reloading()
    {
        yield return new WaitForSeconds(mFirstReloadTime);

        while (true)
        {
            int count = Mathf.Min(mOneMagazineCapacity - mCurrentMagazineCount, mCurrentTotalMagazineCount);
            if (mReloadType == RELOADTYPE.SEQUENTIAL)
            {
                count = Mathf.Min(count, 1);
            }
            mCurrentMagazineCount += count;
            mCurrentTotalMagazineCount -= count;

            if (mCurrentMagazineCount >= mOneMagazineCapacity || mCurrentTotalMagazineCount <= 0)
            {
                break;
            }
            yield return new WaitForSeconds(mReloadTime);
        }

        mReloadRoutine = null;
    }

    void PlayShootSound()
    {
        AudioClip clip = isSuppressor ? mSupressorSound : mShootSound;

        if (mAudio.spatialBlend == 0f)
        {
            SoundManager.instance.PlayOneShotFX2DSound(mAudio, clip);
        }
        else
        {
            SoundManager.instance.PlayOneShotFXSound(mAudio, clip);
        }
    }

    /// <summary>
    /// The socket id of the player whose hitbox was hit; a hitbox outside a PlayerManager (the
    /// tutorial's zombies) is known by the name of the object holding it.
    /// </summary>
    string GetTargetId(Transform hitbox)
    {
        PlayerManager player = hitbox.GetComponentInParent<PlayerManager>();
        if (player != null)
        {
            return player.m_SocketID;
        }
        return hitbox.parent != null ? hitbox.parent.name : hitbox.name;
    }

    /// <summary>
    /// A unit vector angle degrees clockwise from up, spread uniformly within mShootAngle.
    /// </summary>
    Vector2 Vector2FromAngleRandom(float angle)
    {
        float degree = (angle + UnityEngine.Random.Range(-mShootAngle, mShootAngle)) * Mathf.Deg2Rad;
        return new Vector2(Mathf.Sin(degree), Mathf.Cos(degree)).normalized;
    }

    void DrawShootLine(int idx, Vector2 startPos, Vector2 endPos)
    {
        while (mShootLines.Count <= idx)
        {
            mShootLines.Add(CustomLineRenderer.Create(transform, mShootLines.Count));
        }
        mShootLines[idx].SetLine(startPos, endPos);
    }
}
