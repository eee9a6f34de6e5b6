/*
 * Tracks armor durability and scales incoming damage by a multiplier picked from the durability
 * band before the hit. The owning player's armor text is refreshed on every change.
 */
using UnityEngine;

public class PlayerArmor : MonoBehaviour
{
	private void Start()
	{
		this.isOwnChecker = base.gameObject.GetComponent<PlayerManager>();
		this.ResetArmor();
	}

	private void Update()
	{
	}

	public void SetIsOwn(bool isOwn)
	{
	}

	/// <summary>
	/// The band is chosen from Durability before _pierce is subtracted. For example, at 150 with
	/// _pierce 60, the method returns _damge * DamageReduce200 and leaves Durability at 90.
	/// </summary>
	public float Damage(float _damge, float _pierce)
	{
		if (this.Durability >= 1f && this.Durability < 101f)
		{
			this.Durability -= _pierce;
			if (this.isOwnChecker.isOwn)
			{
				// Clamping happens only for the owning player. For others, Durability can go below
				// zero, and the next hit then takes the full-damage path.
				if (this.Durability <= 0f)
				{
					this.Durability = 0f;
				}
				this.mArmorText.SetText(((int)this.Durability).ToString());
			}
			return _damge * this.DamageReduce100;
		}
		if (this.Durability >= 101f && this.Durability < 201f)
		{
			this.Durability -= _pierce;
			if (this.isOwnChecker.isOwn)
			{
				if (this.Durability <= 0f)
				{
					this.Durability = 0f;
				}
				this.mArmorText.SetText(((int)this.Durability).ToString());
			}
			return _damge * this.DamageReduce200;
		}
		if (this.Durability >= 201f)
		{
			this.Durability -= _pierce;
			if (this.isOwnChecker.isOwn)
			{
				if (this.Durability <= 0f)
				{
					this.Durability = 0f;
				}
				this.mArmorText.SetText(((int)this.Durability).ToString());
			}
			return _damge * this.DamageReduce300;
		}
		// Below 1, armor gives no reduction and Durability is not lowered further.
		if (this.isOwnChecker.isOwn)
		{
			if (this.Durability <= 0f)
			{
				this.Durability = 0f;
			}
			this.mArmorText.SetText(((int)this.Durability).ToString());
		}
		return _damge;
	}

	/// <summary>
	/// Sets Durability to 100, which falls in the DamageReduce100 band. isOwnChecker is null when
	/// this runs before Start or when the object has no PlayerManager.
	/// </summary>
	public void ResetArmor()
	{
		this.Durability = 100f;
		if (this.isOwnChecker != null && this.isOwnChecker.isOwn)
		{
			this.mArmorText.SetText(((int)this.Durability).ToString());
		}
	}

	/// <summary>
	/// Multipliers applied to damage; for example, 0.5 halves a hit in that band.
	/// </summary>
	public float DamageReduce300;

	public float DamageReduce200;

	public float DamageReduce100;

	public float Durability;

	private float ReduceUsable;

	public SpriteToNumberChange ArmorImage;

	public CustomFontText mArmorText;

	private PlayerManager isOwnChecker;
}
