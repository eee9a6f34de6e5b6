/*
 * Fades a hit marker sprite out over mTotalElapsedTime seconds, swapping to the second sprite at
 * the halfway point, then destroys its object.
 */
using UnityEngine;

public class HitPointEffect : MonoBehaviour
{
	public SpriteRenderer mRenderer;
	public Sprite[] Effects;
	public float mTotalElapsedTime;

	private float mRemainingTime;
	private float mAlpha;

	void Start ()
	{
		mAlpha = 1;
		mRemainingTime = mTotalElapsedTime;
		mRenderer.sprite = Effects [0];
	}

	void FixedUpdate ()
	{ 
		mRemainingTime -= Time.fixedDeltaTime;
		// Alpha falls linearly. With a total of 1 s, alpha is 0.5 after 0.5 s, which is also when
		// Effects[1] replaces Effects[0].
		mAlpha = mRemainingTime / mTotalElapsedTime;
		if (mAlpha < 0) {
			mAlpha = 0;
		}
		mRenderer.color = new Color (1, 1, 1, mAlpha);
		if (mRemainingTime <= mTotalElapsedTime / 2.0f) {
			mRenderer.sprite = Effects [1];
		}
		// Destroy runs once the remaining time reaches zero, which is also when alpha is clamped
		// to 0.
		if (mRemainingTime <= 0) {
			Destroy (gameObject);
		}
	}
}
