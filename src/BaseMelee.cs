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
    public bool isBusy;

    private bool isOwn;

    void OnDisable()
    {
        // Deactivation stops the attack coroutine.
        isBusy = false;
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
        if (isBusy)
        {
            return;
        }
        StartCoroutine(Attack());
    }

    IEnumerator Attack()
    {
        isBusy = true;
        float elapsed = 0f;

        if (isOwn)
        {
            List<string> hitTargets = new List<string>();
            do
            {
                Strike(hitTargets);
                yield return null;
                elapsed += Time.deltaTime;
            }
            while (elapsed < mHideHitbox);
        }

        if (elapsed < mDelay)
        {
            yield return new WaitForSeconds(mDelay - elapsed);
        }
        isBusy = false;
    }

    /// <summary>
    /// Hits each target of the strike not yet in hitTargets (by id) and adds it there.
    /// </summary>
    protected virtual void Strike(List<string> hitTargets)
    {
        PlayerManager owner = GetComponentInParent<PlayerManager>();

        foreach (Collider2D hitbox in StrikeHitboxes())
        {
            PlayerManager target = hitbox.GetComponentInParent<PlayerManager>();
            if (owner == null || target == null || target == owner || target.isDead || hitTargets.Contains(target.m_SocketID))
            {
                continue;
            }
            hitTargets.Add(target.m_SocketID);
            owner.DamageAction(target.m_SocketID, mDamage);
        }
    }

    /// <summary>
    /// The enemy hitboxes (layer 9) the strike touches.
    /// </summary>
    protected Collider2D[] StrikeHitboxes()
    {
        float radius = mRange * 0.5f;
        Vector2 center = (Vector2)transform.position + (Vector2)transform.up * radius;
        return Physics2D.OverlapCircleAll(center, radius, 1 << 9);
    }
}
