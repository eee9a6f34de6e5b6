/*
 * Fires M249 shots the same way as the other rifles: check the ammo, play the shot or suppressor
 * sound, raycast, draw the tracer, call back, then spend a round. It also overrides
 * Vector2FromAngleRandom, so its spread comes from ShootAngle, a random offset added to the aim
 * angle before it becomes a direction. ShootOtherPlayerLine draws a known line with sound, and the
 * reload methods play the reload sound or defer to the base.
 */
using UnityEngine;
using System;

public class Gun_M249 : BaseGun
{
	public Gun_M249 ()
	{
	}

	override
	protected void Update ()
	{
	}

	override public  bool Shoot (string socketID, float angle, Transform startTransform, Action<Vector2, string> shootAction, int count)
	{
		if (CurrentBulletCount <= 0) {
			return false;
		}
		if (!isSuppressor) 
		{
			SoundManager.instance.PlayOneShotFXSound(mAudio, mShootSound);
		} 
		else 
		{   
			SoundManager.instance.PlayOneShotFXSound(mAudio, mSupressorSound);
		}

		Vector2 direction = Vector2FromAngleRandom(angle);
		RaycastHit2D hit = Physics2D.Raycast (startTransform.position, direction, ShootLen, mRayhitMask);
		if (hit.transform == null) {
			Vector2 pos = startTransform.position;
			pos += direction * ShootLen;
			DrawShootLine (count, startTransform.position, pos);
			shootAction (pos, string.Empty);		
		} else {
			Debug.Log ("Hit Target : " + hit.transform.name);
			string socketId = string.Empty;
			Vector2 hitPos = hit.point;
			if (hit.transform.gameObject.layer == 9) { //총 hitbox 는 Gun_HitBox layer 를 사용하므로 
				PlayerManager player = hit.transform.parent.GetComponent<PlayerManager> ();
				if (player != null) {
					Vector2 playerPos = player.transform.position;
					hitPos -= (playerPos + player.mColliderHitbox.offset);
					socketId = player.m_SocketID;
				}
			}
			DrawShootLine (count, startTransform.position, hit.point);
			shootAction (hitPos, socketId);
		}

		CurrentBulletCount--;
		return true;
	}

	override
	public  bool ShootOtherPlayerLine (Vector2 startPos, Vector2 endPos, int count)
	{
		if (!isSuppressor) 
		{
			SoundManager.instance.PlayOneShotFXSound(mAudio, mShootSound);
		} 
		else 
		{   
			SoundManager.instance.PlayOneShotFXSound(mAudio, mSupressorSound);
		}
		DrawShootLine (count, startPos, endPos);
		return true;
	}

	override public void Reloading ()
	{
		SoundManager.instance.PlayOneShotFXSound(mAudio,mReloadSound);
	}

	override
	public  void Reloaded ()
	{
		base.Reloaded ();
	}

	override
	protected Vector2 Vector2FromAngleRandom (float angle)
	{
		// Random.Range on floats takes a value from -ShootAngle to ShootAngle. With ShootAngle 5,
		// an aim of 90 ends up anywhere from 85 to 95 degrees.
		angle += UnityEngine.Random.Range (-ShootAngle, ShootAngle);
		float degree = angle * Mathf.Deg2Rad;
		// The angle is in degrees, measured from +Y toward +X. An angle of 90 gives (sin 90°, cos
		// 90°) = (1,0), and an angle of 0 gives (0,1).
		return new Vector2 (Mathf.Sin (degree), Mathf.Cos (degree)).normalized;
	}
}
