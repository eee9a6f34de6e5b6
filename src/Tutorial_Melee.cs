using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial's knife: a melee weapon whose strike hits the zombies in reach, each through the
/// tutorial player's DamageAction by its key.
/// </summary>
public class Tutorial_Melee : BaseMelee
{
    protected override void Strike(List<string> hitTargets)
    {
        TutorialPlayerManager owner = GetComponentInParent<TutorialPlayerManager>();

        foreach (Collider2D hitbox in StrikeHitboxes())
        {
            TutorialPlayerManager zombie = hitbox.GetComponentInParent<TutorialPlayerManager>();
            if (owner == null || zombie == null || zombie == owner || zombie.isDead || hitTargets.Contains(zombie.mMyName))
            {
                continue;
            }
            hitTargets.Add(zombie.mMyName);
            owner.DamageAction(zombie.mMyName, mDamage);
        }
    }
}
