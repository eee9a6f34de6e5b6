using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The blast of an explosive grenade, on the effect the grenade leaves when it explodes. On the
/// thrower's client (isOwn) each player's gun hitbox within mRange (layer 9, the enemies, and 12,
/// the thrower) that no wall on mMask shields takes mDamage through the own player's BombAction,
/// which sends the hit and applies it; while the tutorial runs, each zombie's hitbox in range takes
/// it through the tutorial player's BombAction. The effect then removes itself.
/// </summary>
public class BombRayCast : MonoBehaviour
{
    public bool isOwn;

    public float mRange = 2.5f;
    public float mDamage = 1000f; // 1000 or more: the receivers take the hit as a grenade's
    public LayerMask mMask;

    void Start()
    {
        // Start, not Awake: isOwn is set just after the effect is instantiated.
        if (isOwn)
        {
            // While the tutorial runs, its zombies take the blast through the tutorial player.
            if (TutorialManager.instance != null && TutorialManager.instance.isActiveAndEnabled)
            {
                BlastZombies();
            }
            else
            {
                Blast();
            }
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

        List<PlayerManager> hitPlayers = new List<PlayerManager>();

        foreach (Collider2D hitbox in HitboxesInRange((1 << 9) | (1 << 12)))
        {
            PlayerManager target = hitbox.GetComponentInParent<PlayerManager>();
            if (target == null || target.isDead || hitPlayers.Contains(target))
            {
                continue;
            }

            hitPlayers.Add(target);
            // The hit point is sent relative to the hitbox's centre, as a gun hit is.
            owner.BombAction(Vector2.zero, target.m_SocketID, Vector2.Distance(transform.position, hitbox.bounds.center), mDamage);
        }
    }

    /// <summary>
    /// Each tutorial zombie's hitbox in range is hit once, by the zombie's key.
    /// </summary>
    void BlastZombies()
    {
        List<TutorialPlayerManager> hitZombies = new List<TutorialPlayerManager>();

        foreach (Collider2D hitbox in HitboxesInRange(1 << 9))
        {
            TutorialPlayerManager zombie = hitbox.GetComponentInParent<TutorialPlayerManager>();
            if (zombie == null || zombie.isDead || hitZombies.Contains(zombie))
            {
                continue;
            }

            hitZombies.Add(zombie);
            TutorialManager.instance.mOwnPlayer.BombAction(Vector2.zero, zombie.mMyName, Vector2.Distance(transform.position, hitbox.bounds.center), mDamage);
        }
    }

    /// <summary>
    /// The hitboxes on the given layers within mRange that no wall on mMask shields.
    /// </summary>
    List<Collider2D> HitboxesInRange(int layers)
    {
        Vector2 center = transform.position;
        List<Collider2D> hitboxes = new List<Collider2D>();

        foreach (Collider2D hitbox in Physics2D.OverlapCircleAll(center, mRange, layers))
        {
            if (!Physics2D.Linecast(center, hitbox.bounds.center, mMask))
            {
                hitboxes.Add(hitbox);
            }
        }
        return hitboxes;
    }
}
