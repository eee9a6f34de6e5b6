using UnityEngine;

// Token: 0x0200010F RID: 271
public class PlayerArmor : MonoBehaviour
{
	// Token: 0x06000676 RID: 1654 RVA: 0x00002050 File Offset: 0x00000250
	private void Start()
	{
		// Assumes PlayerManager sits on the same GameObject; Damage dereferences it without a null
		// check.
		this.isOwnChecker = base.gameObject.GetComponent<PlayerManager>();
		this.ResetArmor();
	}

	// Token: 0x06000677 RID: 1655 RVA: 0x00002050 File Offset: 0x00000250
	private void Update()
	{
	}

	// Token: 0x06000678 RID: 1656 RVA: 0x00002050 File Offset: 0x00000250
	public void SetIsOwn(bool isOwn)
	{
	}

	// Token: 0x06000679 RID: 1657 RVA: 0x00014A00 File Offset: 0x00012C00
	public float Damage(float _damge, float _pierce)
	{
		// Tiers by current durability: 1 to under 101 uses DamageReduce100, 101 to under 201 uses
		// DamageReduce200, 201 and up uses DamageReduce300. Example: 150 durability, 40 pierce,
		// 0.5 reduce gives 110 left and half damage.
		if (this.Durability >= 1f && this.Durability < 101f)
		{
			// Pierce is subtracted before the multiplier is returned, so the tier is chosen from
			// durability before this hit.
			this.Durability -= _pierce;
			if (this.isOwnChecker.isOwn)
			{
				// The clamp to 0 runs only for the owning player; other players' durability can go
				// negative.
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
		// Below 1 durability the armor absorbs nothing and the full damage passes through.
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

	// Token: 0x0600067A RID: 1658 RVA: 0x00014B9A File Offset: 0x00012D9A
	public void ResetArmor()
	{
		this.Durability = 100f;
		// Start may not have run yet when this is called from elsewhere, so the checker may still
		// be null.
		if (this.isOwnChecker != null && this.isOwnChecker.isOwn)
		{
			this.mArmorText.SetText(((int)this.Durability).ToString());
		}
	}

	// Token: 0x040004B2 RID: 1202
	public float DamageReduce300;

	// Token: 0x040004B3 RID: 1203
	public float DamageReduce200;

	// Token: 0x040004B4 RID: 1204
	public float DamageReduce100;

	// Token: 0x040004B5 RID: 1205
	public float Durability;

	// Token: 0x040004B6 RID: 1206
	private float ReduceUsable;

	// Token: 0x040004B7 RID: 1207
	public SpriteToNumberChange ArmorImage;

	// Token: 0x040004B8 RID: 1208
	public CustomFontText mArmorText;

	// Token: 0x040004B9 RID: 1209
	private PlayerManager isOwnChecker;
}
