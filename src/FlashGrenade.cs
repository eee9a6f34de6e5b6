/*
 * Runs a flash grenade on BaseGrenade's fields. Once isReady is set, each Update calls
 * ThrowGrenade, whose first call starts the fuse coroutine; isBomb keeps it from starting twice.
 * While isThrow is false, the grenade follows its parent. Once thrown, it moves by move times
 * power per second. A trigger contact reverses move and sets isHit. Exploded spawns Effect, passes
 * isOwn on to it and destroys the grenade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlashGrenade : BaseGrenade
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
        }

        if (isThrow)
        {
            if (isHit)
            {
                if (power >= 0)
                {
                    // Each frame removes one fifteenth of power, so 15 becomes 14, then about
                    // 13.07.
                    power -= power / 15;
                }
                else
                {
                    isHit = false;
                }
            }

            Vector2 displacement = move * power * Time.deltaTime;

            Vector3 pos = transform.position;
            pos.x += displacement.x;
            pos.y += displacement.y;

            transform.position = pos;
        }
        else
        {
            gameObject.transform.position = gameObject.transform.parent.position;
        }
    }

    IEnumerator Explosion()
    {
        isBomb = true;
        yield return new WaitForSeconds(delay);
        Exploded();
    }

    public override void Exploded()
    {
        // Clears the own player's grenade flag when the own player threw this grenade.
        if (isOwn)
        {
            TorusGameManager.instance.GetOwnPlayer().isGrenade = false;
        }

        GameObject bomb = Instantiate(Effect, transform.position, Quaternion.Euler(Vector3.zero));
        bomb.GetComponent<FlashRayCast>().isOwn = isOwn;
        Destroy(this.gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("팅");
        move = -move;

        isHit = true;
    }
}
