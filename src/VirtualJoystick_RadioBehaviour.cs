/*
 * Extends the joystick into a radial selector. Start_Child records each mRadioSub anchored
 * position, and InitJoystick, also run on enable, resets the stick and places those objects
 * mirrored in x when the joystick's anchored x exceeds 640. A press inside the base shows every
 * mRadioSub object and a release hides them. GetStickResult then maps the release direction to an
 * index of angle ranges, using mRadioReverseAngle in the mirrored case. PlaySound plays at most
 * one clip per 5-second window that Update counts down.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class VirtualJoystick_RadioBehaviour : VirtualJoystickBehaviour
{
	public AudioSource mAuido = null;
	public AudioClip[] mClips;

	public GameObject[] mRadioSub;
	[HideInInspector]
	public Vector2[] mRadioOriginPos;
	public Vector2[] mRadioAngle;
	public Vector2[] mRadioReverseAngle;
	private bool isPlaying = false;
	private float VoiceDelay;

	protected override void Start_Child()
	{
		// Runs from the base Start after the pointer entries are added, one slot per radio object.
		mRadioOriginPos = new Vector2[mRadioSub.Length];
		for (int i = 0; i < mRadioOriginPos.Length; i++)
		{
			mRadioOriginPos[i] = mRadioSub[i].GetComponent<RectTransform>().anchoredPosition;
		}
	}
	/// <summary>
	/// 조이스틱을 초기화
	/// </summary>
	public override void InitJoystick()
	{
		isPlaying = false;
		// Resetting the window and flag lets a sound play right after the joystick is re-enabled.
		VoiceDelay = 5;
		mJoystickAngle = 0;
		float totalSize = mBackSize;
		mBackSizeHalf = (totalSize) * 0.5f;

		float stickSize = mStickSize;
		if (mStickSize == 0)
			stickSize = mBackSize * 0.25f;
		else if (mStickSize > mBackSize)
			stickSize = mBackSize;

		mBack.rectTransform.sizeDelta = new Vector2(totalSize, totalSize);
		mStick.rectTransform.sizeDelta = new Vector2(stickSize, stickSize);

		mStickBasePos = transform.position;
		mStickStartPos = Vector3.zero;
		mStickDragPos = mStickStartPos;
		mStickExitPos = mStickStartPos;
		mStickTriggerState = 0;
		mStick.rectTransform.anchoredPosition = mStickStartPos;
		mStickBasePos = this.transform.position;

		// Flips each origin's x; the else branch restores the originals so a joystick moved back
		// is not left mirrored.
		if (GetRectTransform().anchoredPosition.x > 640)
		{
			for (int i = 0; i < mRadioOriginPos.Length; i++)
				mRadioSub[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(-mRadioOriginPos[i].x, mRadioOriginPos[i].y);
		}
		else
		{
			for (int i = 0; i < mRadioOriginPos.Length; i++)
				mRadioSub[i].GetComponent<RectTransform>().anchoredPosition = mRadioOriginPos[i];
		}

	}

	public int GetStickResult()
	{
		if (GetRectTransform().anchoredPosition.x > 640)
		{
			//우측 UI는 Reverse 값을 불러온다.
			for (int i = 0; i < mRadioReverseAngle.Length; i++)
			{
				// Ranges are degrees clockwise from up with x exclusive and y inclusive; when x >
				// y the range wraps past 0, e.g. (315, 45) matches 350 and 30.
				if (mRadioReverseAngle[i].x > mRadioReverseAngle[i].y)
				{
					if (GetJoystickExitAngle() > mRadioReverseAngle[i].x
						|| GetJoystickExitAngle() <= mRadioReverseAngle[i].y)
					{//0도 이상 값이 있음으로 0도가 이 조건에 표함된다.
						return i;
					}
				}
				else
				{
					if (GetJoystickExitAngle() > mRadioReverseAngle[i].x
						&& GetJoystickExitAngle() <= mRadioReverseAngle[i].y)
						return i;
				}
			}
			// The first matching range wins; -1 means no range contains the release angle.
			return -1;
		}
		else
		{
			for (int i = 0; i < mRadioAngle.Length; i++)
			{
				if (mRadioAngle[i].x > mRadioAngle[i].y)
				{
					if (GetJoystickExitAngle() > mRadioAngle[i].x
						|| GetJoystickExitAngle() <= mRadioAngle[i].y)
					{//0도 이상 값이 있음으로 0도가 이 조건에 표함된다.
						return i;
					}
				}
				else
				{
					if (GetJoystickExitAngle() > mRadioAngle[i].x
						&& GetJoystickExitAngle() <= mRadioAngle[i].y)
						return i;
				}
			}
			return -1;
		}
	}

	protected override void StickEnter(PointerEventData e)
	{
		if (mStickTriggerState == 0)
		{
			//해당 카메라를 보정해줌으로써 작동되게 하는 코드
			e.position = CameraManager.instance.mUICamera.ScreenToWorldPoint(e.position);
			//원하는 픽셀값을 해당 월드 기준 픽셀값으로 변경해준다.
			mStickDragPos = e.position - mStickBasePos;
			if (mStickDragPos.magnitude <= mBackSizeHalf)
			{//해당 조건 할당을 이유는 조이스틱이 1회 작동 후 다른 경우 작동 방지를 목표
				mStickTriggerState = 1;
				this.mStick.rectTransform.anchoredPosition = mStickDragPos;
				if (mAction_StickEnter != null)
					mAction_StickEnter();
				// Radio objects appear only when the press lands inside the base.
				for (int i = 0; i < mRadioSub.Length; i++)
					mRadioSub[i].SetActive(true);
			}
		}
	}
	protected override void StickUp(PointerEventData e)
	{
		if (mStickTriggerState >= 1)//해당 조건을 넣은 이유는 클릭 시에만 이곳을 작동하게 하기 위함이다.
		{
			//해당 카메라를 보정해줌으로써 작동되게 하는 코드
			e.position = CameraManager.instance.mUICamera.ScreenToWorldPoint(e.position);
			//원하는 픽셀값을 해당 월드 기준 픽셀값으로 변경해준다.
			mStickDragPos = e.position - mStickBasePos;
			mStickExitPos = mStickDragPos;
			mStickDragPos = Vector2.zero;
			if (mStickExitPos.magnitude > mBackSizeHalf)
			{
				if (mAction_StickUpExit != null)
					mAction_StickUpExit();
			}
			else
			{
				if (mAction_StickUpIn != null)
					mAction_StickUpIn();
			}
			if (mAction_StickUp != null)
				mAction_StickUp();
		}
		// Hidden on every release, even one not preceded by an accepted press; activeSelf avoids
		// redundant SetActive calls.
		for (int i = 0; i < mRadioSub.Length; i++)
		{
			if (mRadioSub[i].activeSelf)
				mRadioSub[i].SetActive(false);
		}
		mStickTriggerState = 0;
		this.mStick.rectTransform.anchoredPosition = mStickStartPos;
	}

	private void Update()
	{
		if (isPlaying)
		{
			// Counts down only while a sound is marked playing; after 5 seconds another PlaySound
			// is allowed.
			VoiceDelay -= Time.deltaTime;
			if (VoiceDelay <= 0)
			{
				VoiceDelay = 5;
				isPlaying = false;
			}
		}
	}

	public void PlaySound(int index)
	{
		// Calls during the window are dropped, not queued; index must be valid in mClips.
		if (!isPlaying)
		{
			SoundManager.instance.PlayOneShotFX2DSound(mAuido, mClips[index]);
			isPlaying = true;
		}
	}
}
