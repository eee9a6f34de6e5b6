using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The older gun base, of the Gun_* components. A shot casts one ray of ShootLen on mRayhitMask,
/// spread up to ShootAngle degrees, draws tracer count and reports the ray to the caller; it uses
/// one of CurrentBulletCount. Each gun has its own Update. The match uses BaseGun2.
/// </summary>
public abstract class BaseGun : MonoBehaviour
{
    public int CurrentBulletCount;
    /// <summary>
    /// The rounds a reload puts in the magazine.
    /// </summary>
    public int MaxBulletCount;

    public float ShootLen;
    public float ShootAngle;
    /// <summary>
    /// The walls and the gun hitboxes (layer 9).
    /// </summary>
    public LayerMask mRayhitMask;

    public bool isSuppressor;

    public AudioSource mAudio;
    public AudioClip mShootSound;
    public AudioClip mSupressorSound;
    public AudioClip mReloadSound;

    private List<CustomLineRenderer> mShootLines = new List<CustomLineRenderer>();

    protected virtual void Start()
    {
        mAudio = GetComponent<AudioSource>();
    }

    protected abstract void Update();

    /// <summary>
    /// Fires one shot from startTransform towards angle (degrees clockwise from up), or returns
    /// false when no rounds are left. shootAction gets the hit point relative to the hit player's
    /// hitbox centre and the player's socket id, or the end point and "" when no player is hit.
    /// </summary>
    public virtual bool Shoot(string socketID, float angle, Transform startTransform, Action<Vector2, string> shootAction, int count)
    {
        if (CurrentBulletCount <= 0)
        {
            return false;
        }
        SoundManager.instance.PlayOneShotFXSound(mAudio, isSuppressor ? mSupressorSound : mShootSound);

        Vector2 startPos = startTransform.position;
        Vector2 direction = Vector2FromAngleRandom(angle);
        RaycastHit2D hit = Physics2D.Raycast(startPos, direction, ShootLen, mRayhitMask);
        Vector2 endPos = hit.transform == null ? startPos + direction * ShootLen : hit.point;
        Vector2 hitPos = endPos;
        string socketId = string.Empty;

        // The hitbox collider must be a child of the object holding PlayerManager.
        if (hit.transform != null && hit.transform.gameObject.layer == 9)
        {
            PlayerManager player = hit.transform.parent.GetComponent<PlayerManager>();
            if (player != null)
            {
                hitPos -= (Vector2)player.transform.position + player.mColliderHitbox.offset;
                socketId = player.m_SocketID;
            }
        }
        DrawShootLine(count, startPos, endPos);
        shootAction(hitPos, socketId);

        CurrentBulletCount--;
        return true;
    }

    /// <summary>
    /// The sound and tracer count of another player's shot.
    /// </summary>
    public virtual bool ShootOtherPlayerLine(Vector2 startPos, Vector2 endPos, int count)
    {
        SoundManager.instance.PlayOneShotFXSound(mAudio, isSuppressor ? mSupressorSound : mShootSound);
        DrawShootLine(count, startPos, endPos);
        return true;
    }

    /// <summary>
    /// A reload starts.
    /// </summary>
    public virtual void Reloading()
    {
        SoundManager.instance.PlayOneShotFXSound(mAudio, mReloadSound);
    }

    /// <summary>
    /// A reload is done: the magazine is full.
    /// </summary>
    public virtual void Reloaded()
    {
        CurrentBulletCount = MaxBulletCount;
    }

    /// <summary>
    /// A unit vector angle degrees clockwise from up, spread uniformly within ShootAngle.
    /// </summary>
    protected virtual Vector2 Vector2FromAngleRandom(float angle)
    {
        float degree = (angle + UnityEngine.Random.Range(-ShootAngle, ShootAngle)) * Mathf.Deg2Rad;
        return new Vector2(Mathf.Sin(degree), Mathf.Cos(degree)).normalized;
    }

    protected void DrawShootLine(int count, Vector2 startPos, Vector2 endPos)
    {
        while (mShootLines.Count <= count)
        {
            mShootLines.Add(CustomLineRenderer.Create(transform, mShootLines.Count));
        }
        mShootLines[count].SetLine(startPos, endPos);
    }
}
