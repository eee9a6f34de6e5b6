/*
 * Makes a flash variant of BaseGrenade2. Its explosion spawns mEffect under the bullet pool with
 * isOwn copied on. A physical collision switches to the reflected direction and recasts the next
 * leg.
 */
using UnityEngine;

public class FlashGrenade1 : BaseGrenade2
{
    public override void Exploded()
    {
        GameObject bomb = Instantiate(mEffect, transform.position, Quaternion.Euler(Vector3.zero));
        bomb.GetComponent<FlashRayCast>().isOwn = isOwn;
        bomb.transform.SetParent(TorusGameManager.instance.mBulletPool.transform);
        Destroy(this.gameObject);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        mMoveDirection = mReverseDirection;
        SetRay(mMoveDirection);
    }
}
