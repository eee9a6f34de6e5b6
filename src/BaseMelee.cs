using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A melee weapon prefab, built by MeleeManager and held as a child of its player. An attack
/// strikes the circle of diameter mRange just in front of the player for mHideHitbox seconds and
/// is then busy until mDelay has passed since it started.
/// </summary>
public class BaseMelee : MonoBehaviour
{
    public string uuid;

    /// <summary>
    /// The shown name; it also names the Spine knife asset (character_resource/knife_asset/).
    /// </summary>
    public string mName;
    public Sprite mShopImage;
    public Sprite mKillLogIcon;
    public string mShopDescription;

    public WEAPONTYPE mWeaponType;

    public float mDamage;
    public float mDelay;
    public float mRange;
    public float mHideHitbox;

    /// <summary>
    /// True while an attack runs or cools down.
    /// </summary>
    public bool isFlag;

    private bool isOwn;

    void OnDisable()
    {
        // Deactivation stops the attack coroutine.
        isFlag = false;
    }

    /// <summary>
    /// Only the own player's weapon deals damage; the others only play the attack.
    /// </summary>
    public void isOwnMelee(bool isOwn)
    {
        this.isOwn = isOwn;
    }

    /// <summary>
    /// Each enemy hitbox (layer 9) the strike touches is hit once, through the holder's
    /// DamageAction, which sends the hit and applies it.
    /// </summary>
    public void StartAttack()
    {
        if (isFlag)
        {
            return;
        }
        StartCoroutine(Attack());
    }

    IEnumerator Attack()
    {
        isFlag = true;
        float elapsed = 0f;

        PlayerManager owner = GetComponentInParent<PlayerManager>();
        if (isOwn && owner != null)
        {
            List<PlayerManager> hitPlayers = new List<PlayerManager>();
            do
            {
                Strike(owner, hitPlayers);
                yield return null;
                elapsed += Time.deltaTime;
            }
            while (elapsed < mHideHitbox);
        }

        if (elapsed < mDelay)
        {
            yield return new WaitForSeconds(mDelay - elapsed);
        }
        isFlag = false;
    }

    void Strike(PlayerManager owner, List<PlayerManager> hitPlayers)
    {
        float radius = mRange * 0.5f;
        Vector2 center = (Vector2)transform.position + (Vector2)transform.up * radius;

        foreach (Collider2D hitbox in Physics2D.OverlapCircleAll(center, radius, 1 << 9))
        {
            PlayerManager target = hitbox.GetComponentInParent<PlayerManager>();
            if (target == null || target == owner || target.isDead || hitPlayers.Contains(target))
            {
                continue;
            }
            hitPlayers.Add(target);
            owner.DamageAction(target.m_SocketID, mDamage);
        }
    }
}
