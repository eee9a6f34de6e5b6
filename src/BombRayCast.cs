using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The blast of an explosive grenade, on the effect the grenade leaves when it explodes. On the
/// thrower's client (isOwn) each player's gun hitbox within mRange (layer 9, the enemies, and 12,
/// the thrower) that no wall on mMask shields takes mDamage through the own player's BombAction,
/// which sends the hit and applies it. The effect then removes itself.
/// </summary>
public class BombRayCast : MonoBehaviour
{
    public bool isOwn;

    public float mRange = 2.5f;
    public float mDamage = 100f;
    public LayerMask mMask;

    void Start()
    {
        // Start, not Awake: isOwn is set just after the effect is instantiated.
        if (isOwn)
        {
            Blast();
        }
        Destroy(gameObject);
    }

    void Blast()
    {
        PlayerManager owner = TorusGameManager.instance.GetOwnPlayer();
        if (owner == null)
        {
            return;
        }

        Vector2 center = transform.position;
        List<PlayerManager> hitPlayers = new List<PlayerManager>();

        foreach (Collider2D hitbox in Physics2D.OverlapCircleAll(center, mRange, (1 << 9) | (1 << 12)))
        {
            PlayerManager target = hitbox.GetComponentInParent<PlayerManager>();
            if (target == null || target.isDead || hitPlayers.Contains(target))
            {
                continue;
            }

            Vector2 targetPos = hitbox.bounds.center;
            if (Physics2D.Linecast(center, targetPos, mMask))
            {
                continue;
            }

            hitPlayers.Add(target);
            // The hit point is sent relative to the hitbox's centre, as a gun hit is.
            owner.BombAction(Vector2.zero, target.m_SocketID, Vector2.Distance(center, targetPos), mDamage);
        }
    }
}
