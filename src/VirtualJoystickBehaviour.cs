using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Base virtual joystick. It tracks the stick offset from the base centre in UI camera world space
/// and reports direction, angle and length.
/// </summary>
public class VirtualJoystickBehaviour : MonoBehaviour
{
	public int mBackSize;
	public int mStickSize;
	public Image mBack;
	public Image mStick;
	protected float mBackSizeHalf;
	protected Vector2 mStickBasePos;
	protected Vector2 mStickStartPos;
	protected Vector2 mStickDragPos;
	protected Vector2 mStickExitPos;

	protected int mStickTriggerState;
	protected Action mAction_StickEnter;//스틱이 들어가면 진행할 이벤트
	protected Action mAction_StickDrag;//스틱이 끌고가는 중에 진행할 이벤트
	protected Action mAction_StickDragIn;//스틱이 끌고가는 중에 진행할 이벤트 - 베이스 내부에서 작동시
	protected Action mAction_StickDragExit;//스틱이 끌고가는 중에 진행할 이벤트 - 베이스 이탈 작동시
	protected Action mAction_StickUp;//스틱을 놓으면 진행할 이벤트
	protected Action mAction_StickUpIn;//스틱을 놓으면 진행할 이벤트 - 베이스 내부에서 작동시
	protected Action mAction_StickUpExit;//스틱을 놓으면 진행할 이벤트 - 베이스 이탈 작동시
	protected float mJoystickAngle;
	protected RectTransform mRectTransform;
	//베이스 기본 좌표는 자신의 트랜스폼으로 설정한다.

	void Awake()
	{

	}
	public RectTransform GetRectTransform()
	{
		if (mRectTransform == null)
			mRectTransform = GetComponent<RectTransform>();
		return mRectTransform;
	}
	/// <summary>
	/// Re-initialised on every enable, so a joystick hidden mid-drag comes back released and
	/// centred.
	/// </summary>
	private void OnEnable()
	{
		InitJoystick();
	}
	/// <summary>
	/// 조이스틱을 초기화
	/// </summary>
	public virtual void InitJoystick()
	{
		mJoystickAngle = 0;
		float totalSize = mBackSize;
		mBackSizeHalf = (totalSize) * 0.5f;

		float stickSize = mStickSize;
		// A stick size of 0 defaults to a quarter of the base, and a stick larger than the base is
		// clamped to it. Example: base 200 gives a stick of 50.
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
	}

	protected virtual void Start_Child()
	{

	}
	// Start is called before the first frame update
	void Start()
	{
		// As with the button, all entries share one EventTrigger on mBack, which must exist.
		EventTrigger trigger_Enter = mBack.GetComponent<EventTrigger>();
		EventTrigger.Entry pointEnter = new EventTrigger.Entry();
		pointEnter.eventID = EventTriggerType.PointerDown;
		pointEnter.callback.AddListener((e) => StickEnter(e as PointerEventData));
		trigger_Enter.triggers.Add(pointEnter);

		EventTrigger trigger_Drag = mBack.GetComponent<EventTrigger>();
		EventTrigger.Entry pointDrag = new EventTrigger.Entry();
		pointDrag.eventID = EventTriggerType.Drag;
		pointDrag.callback.AddListener((e) => StickDrag(e as PointerEventData));
		trigger_Drag.triggers.Add(pointDrag);

		EventTrigger trigger_Up = mBack.GetComponent<EventTrigger>();
		EventTrigger.Entry pointUp = new EventTrigger.Entry();
		pointUp.eventID = EventTriggerType.PointerUp;
		pointUp.callback.AddListener((e) => StickUp(e as PointerEventData));
		trigger_Up.triggers.Add(pointUp);

		// Start_Child runs before the base position is re-read, because subclasses rely on layout
		// being set up first.
		Start_Child();
		mStickBasePos = transform.position;
	}

	// Update is called once per frame
	void Update()
	{
	}

	//버튼의 이벤트함수
	protected virtual void StickEnter(PointerEventData e)
	{
		if (mStickTriggerState == 0)
		{
			//해당 카메라를 보정해줌으로써 작동되게 하는 코드
			e.position = CameraManager.instance.mUICamera.ScreenToWorldPoint(e.position);
			//원하는 픽셀값을 해당 월드 기준 픽셀값으로 변경해준다.
			mStickDragPos = e.position - mStickBasePos;
			// A press outside the base circle is ignored, so the stick only grabs touches that
			// start on it.
			if (mStickDragPos.magnitude <= mBackSizeHalf)
			{//해당 조건 할당을 이유는 조이스틱이 1회 작동 후 다른 경우 작동 방지를 목표
				mStickTriggerState = 1;
				this.mStick.rectTransform.anchoredPosition = mStickDragPos;
				if (mAction_StickEnter != null)
					mAction_StickEnter();
			}
		}
	}

	private void StickDrag(PointerEventData e)
	{
		if (mStickTriggerState == 1)//해당 조건을 넣은 이유는 클릭 시에만 이곳을 작동하게 하기 위함이다.
		{
			//해당 카메라를 보정해줌으로써 작동되게 하는 코드
			e.position = CameraManager.instance.mUICamera.ScreenToWorldPoint(e.position);
			//원하는 픽셀값을 해당 월드 기준 픽셀값으로 변경해준다.
			mStickDragPos = e.position - mStickBasePos;

			// The stick is clamped to the rim of the base. Example: half-size 100 with a drag to
			// (300, 0) places the stick at (100, 0), and the exit callback fires.
			if (mStickDragPos.magnitude > mBackSizeHalf)
			{
				mStickDragPos = mStickDragPos.normalized * mBackSizeHalf;
				if (mAction_StickDragExit != null)
					mAction_StickDragExit();
			}
			else
			{
				if (mAction_StickDragIn != null)
					mAction_StickDragIn();
			}
			this.mStick.rectTransform.anchoredPosition = mStickDragPos;
			if (mAction_StickDrag != null)
				mAction_StickDrag();
		}
	}
	protected virtual void StickUp(PointerEventData e)
	{
		if (mStickTriggerState >= 1)//해당 조건을 넣은 이유는 클릭 시에만 이곳을 작동하게 하기 위함이다.
		{
			//해당 카메라를 보정해줌으로써 작동되게 하는 코드
			e.position = CameraManager.instance.mUICamera.ScreenToWorldPoint(e.position);
			//원하는 픽셀값을 해당 월드 기준 픽셀값으로 변경해준다.
			mStickDragPos = e.position - mStickBasePos;
			// The exit position is kept unclamped, so a release beyond the rim reports a length
			// ratio above 1 until GetJoystickExitLengthNormal caps it.
			mStickExitPos = mStickDragPos;
			// Drag queries return zero once released. Only the exit values keep the last
			// direction.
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
		mStickTriggerState = 0;
		this.mStick.rectTransform.anchoredPosition = mStickStartPos;
	}

	/// <summary>
	/// 조이스틱이 터치 중인지 확인
	/// </summary>
	/// <returns></returns>
	public bool isJoystickTouch()
	{
		if (mStickTriggerState > 0)
			return true;
		return false;
	}

	public Vector2 GetJoystickDragNormal()
	{
		return mStickDragPos.normalized;
	}
	public float GetJoystickDragAngle()
	{
		// Converts to 0–360 degrees clockwise from up. Example: right gives SignedAngle -90, which
		// becomes 90; left gives +90, which becomes 270.
		float signedAngle = Vector2.SignedAngle(Vector2.up, mStickDragPos.normalized);
		if (signedAngle <= 0)
		{
			mJoystickAngle = (-signedAngle);
		}
		else
		{
			mJoystickAngle = (360 - signedAngle);
		}
		return mJoystickAngle;
	}
	public float GetJoystickDragLengthNormal()
	{
		float len = mStickDragPos.magnitude / mBackSizeHalf;
		// Ratios of 0.99 and above snap to 1, so a stick at the rim reads as full tilt despite
		// float error.
		if (len >= 0.99f)
			len = 1;
		return len;
	}
	public bool GetJoystickDragisExit()
	{
		float len = mStickDragPos.magnitude / mBackSizeHalf;
		if (len >= 0.99f)
			return true;
		return false;
	}

	public Vector2 GetJoystickExitNormal()
	{
		return mStickExitPos.normalized;
	}
	public float GetJoystickExitAngle()
	{
		float signedAngle = Vector2.SignedAngle(Vector2.up, mStickExitPos.normalized);
		if (signedAngle <= 0)
		{
			mJoystickAngle = (-signedAngle);
		}
		else
		{
			mJoystickAngle = (360 - signedAngle);
		}
		return mJoystickAngle;
	}
	public float GetJoystickExitLengthNormal()
	{
		float len = mStickExitPos.magnitude / mBackSizeHalf;
		if (len >= 0.99f)
			len = 1;
		return len;
	}

	public void SetStickEnterAction(Action action)
	{
		mAction_StickEnter = action;
	}
	public void RemoveStickEnterAction()
	{
		mAction_StickEnter = null;
	}
	public void SetStickDragAction(Action action)
	{
		mAction_StickDrag = action;
	}
	public void RemoveStickDragAction()
	{
		mAction_StickDrag = null;
	}
	public void SetStickDragInAction(Action action)
	{
		mAction_StickDragIn = action;
	}
	public void RemoveStickDragInAction()
	{
		mAction_StickDragIn = null;
	}
	public void SetStickDragExitAction(Action action)
	{
		mAction_StickDragExit = action;
	}
	public void RemoveStickDragExitAction()
	{
		mAction_StickDragExit = null;
	}
	public void SetStickUpAction(Action action)
	{
		mAction_StickUp = action;
	}
	public void RemoveStickUpAction()
	{
		mAction_StickUp = null;
	}
	public void SetStickUpInAction(Action action)
	{
		mAction_StickUpIn = action;
	}
	public void RemoveStickUpInAction()
	{
		mAction_StickUpIn = null;
	}
	public void SetStickUpExitAction(Action action)
	{
		mAction_StickUpExit = action;
	}
	public void RemoveStickUpExitAction()
	{
		mAction_StickUpExit = null;
	}
}
