/*
 * A gun subclass whose only overrides, Start and Update, do nothing.
 */
using UnityEngine;

public class Gun_ShotGun : BaseGun
{
	public Gun_ShotGun ()
	{
	}

	override
	protected void Start ()
	{
	}

	override
	protected void Update ()
	{
	}
}
