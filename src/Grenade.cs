using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Explosive grenade. It moves like FlashGrenade but bounces by reflecting off the surface normal.
/// </summary>
public class Grenade : BaseGrenade
{
    protected override void Update()
    {
        if (isReady)
        {
            ThrowGrenade(move);
        }
    }

    public override void ThrowGrenade(Vector2 move)
    {
        if (!isBomb)
        {
            StartCoroutine(Explosion());
            // Set right away so the explosion coroutine is started only once.
            isBomb = true;
        }

        if (isThrow)
        {

            if (isHit)
            {
                if (power >= 0)
                {
                    power -= power / 15;
                }
                else
                {
                    isHit = false;
                }
            }

            
            Vector2 pos1 = move * power * Time.deltaTime;

            Vector3 pos = transform.position;
            pos.x += pos1.x;
            pos.y += pos1.y;

            transform.position = pos;
        }
        else
        {
            gameObject.transform.position = gameObject.transform.parent.position;
        }
    }

    IEnumerator Explosion()
    {

        yield return new WaitForSeconds(delay);

        Exploded();
    }

    public override void Exploded()
    {
        GameObject bomb = Instantiate(Effect, transform.position, Quaternion.Euler(Vector3.zero));
        bomb.GetComponent<BombRayCast>().isOwn = isOwn;
        Destroy(this.gameObject);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        foreach (ContactPoint2D point in collision.contacts)
        {
            Vector2 contactpos = point.point;
            Vector2 currentLocation = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
            Debug.Log("angle : " + GetCollisionAngle(collision.transform, contactpos));
            // The ray is cast from the contact back toward the grenade's centre with mMask. The
            // direction is reflected only if that short ray hits something.
            Vector2 pos = currentLocation - contactpos;
            Vector2 mArrow = pos.normalized;
            float dist = Vector2.Distance(currentLocation, contactpos);
            RaycastHit2D hit = Physics2D.Raycast(currentLocation, mArrow, dist, mMask);

            if (hit.transform != null)
            {
                mHitPoint = hit.point;
                mWallNormal = hit.normal;
                // The new direction is a unit vector, so the speed comes from power alone.
                move = Vector2.Reflect(mArrow, mWallNormal).normalized;
            }
        }
    }

    public float GetCollisionAngle(Transform hitobjectTransform, Vector2 contactPoint)
    {
        Vector2 objectPoint = new Vector2(hitobjectTransform.position.x, hitobjectTransform.position.y);
        Vector2 vector = contactPoint - objectPoint;
        float radian = Mathf.Atan2(vector.x, vector.y);

        float angle = (360 - (radian * 180 / Mathf.PI)) % 360;

        return angle;
    }
}
