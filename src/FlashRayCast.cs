using UnityEngine;

/// <summary>
/// The blast of a flash grenade, on the effect the grenade leaves when it explodes: it reaches the
/// players BombRayCast's blast would, with a negative damage, which a player takes as a flash
/// instead of a hit (PlayerManager.ReceiveHitDamage starts the own player's
/// CameraEffectManager flash).
/// </summary>
public class FlashRayCast : BombRayCast
{
    void Awake()
    {
        mDamage = -1f;
    }
}
