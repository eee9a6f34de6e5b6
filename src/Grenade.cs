using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Explosive grenade: it flies and bounces as BaseGrenade2 does, and when its fuse runs out it
/// leaves its blast (mEffect, with BombRayCast). A physical contact also turns it by reflecting off
/// the surface normal.
/// </summary>
public class Grenade : BaseGrenade2
{
    public override void Exploded()
    {
        GameObject bomb = Instantiate(mEffect, transform.position, Quaternion.Euler(Vector3.zero));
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
            // The ray is cast from the grenade's centre toward the contact with mMask. The
            // direction is reflected only if that short ray hits something.
            Vector2 direction = (contactpos - currentLocation).normalized;
            float dist = Vector2.Distance(currentLocation, contactpos);
            RaycastHit2D hit = Physics2D.Raycast(currentLocation, direction, dist, mMask);

            if (hit.transform != null)
            {
                mHitPoint = hit.point;
                mWallNormal = hit.normal;
                mMoveDirection = Vector2.Reflect(direction, mWallNormal).normalized;
            }
        }
    }

    public float GetCollisionAngle(Transform hitobjectTransform, Vector2 contactPoint)
    {
        Vector2 objectPoint = new Vector2(hitobjectTransform.position.x, hitobjectTransform.position.y);
        Vector2 toContact = contactPoint - objectPoint;
        float radian = Mathf.Atan2(toContact.x, toContact.y);

        return (360 - (radian * 180 / Mathf.PI)) % 360;
    }
}
