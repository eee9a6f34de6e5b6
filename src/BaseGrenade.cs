/*
 * Holds the shared data for a thrown projectile: weapon kind, audio, move direction, power, fuse
 * delay, explosion effect and spin, plus flags that subclasses set and read. Start caches the
 * AudioSource. Update, ThrowGrenade and Exploded are empty here, and Shoot only returns true, so
 * subclasses supply the behaviour. Rotate adds to zAngle each frame and applies it as the Z
 * rotation.
 */
using System;
using UnityEngine;

public class BaseGrenade : MonoBehaviour
{
    public WEAPONTYPE mWeaponType;   //무기 종류(AK, Mini 등)

    public string mGunName;      //상점에 표시되는 무기 이름

    public AudioSource mAudio;
    public AudioClip mClipSound;
    public Vector2 move;

    public float power;     //field: 발사체 파워
    public float delay;

    public GameObject Effect;
    public float zRotation;
    private float zAngle;

    #region 슈팅 관련 변수
    public float ShootLen;
    #endregion

    public bool isReady;
    public bool isThrow;
    public bool isBomb;
    public bool isHit;
    public bool isOwn;

    public LayerMask mMask;
    public Vector2 mHitPoint;
    public Vector2 mWallNormal;

    #region virtual 영역
    protected virtual void Start()
    {
        mAudio = GetComponent<AudioSource>();
    }

    protected virtual void Update() { }

    public virtual bool Shoot(string socketID, float angle, Transform startTransform, Action<Vector2, string> shootAction, int count)
    {
        return true;
    }

    public void isOwnGrenade(bool isOwn)
    {
        this.isOwn = isOwn;
    }

    public virtual void ThrowGrenade(Vector2 move) { }
    #endregion

    public virtual void Exploded() { }

    /// <summary>
    /// 각도를 2차원 단위백터로 변환
    /// </summary>
    protected virtual Vector2 Vector2FromAngle(float angle)
    {
        // Sin feeds x and Cos feeds y, so 0 degrees gives (0,1), pointing up. 90 degrees gives
        // (1,0), pointing right, so angles turn clockwise.
        float radian = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Sin(radian), Mathf.Cos(radian)).normalized;
    }

    /// <summary>
    /// Adds zRotation per second to the Z Euler angle.
    /// </summary>
    public virtual void Rotate()
    {
        zAngle += zRotation * Time.deltaTime;
        transform.eulerAngles = new Vector3(0, 0, zAngle);
    }
}
