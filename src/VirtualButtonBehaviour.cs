/*
 * Turns a UI Image into a press button by adding PointerDown, PointerExit and PointerUp entries to
 * its EventTrigger in Start. mButtonTriggerState is 0 when idle and 1 while pressed. Pointer down
 * sets it to 1, applies the pressed sprite or tint per mPressType, then fires Enter and In.
 * FixedUpdate keeps firing In while it stays 1, pointer up fires Up and resets it, and leaving the
 * image fires Exit and resets it. SetAvailable swaps to the disabled look and clears the state,
 * and FixedUpdate then syncs raycastTarget. Subclasses customize CheckButtonActivate and
 * SetAvailable_Real; IMAGESWAP changes no visuals here.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public partial class VirtualButtonBehaviour : MonoBehaviour
{
	public enum PRESSTYPE { SPRITE, COLORTINT, IMAGESWAP }

	/// <summary>
	/// Serialized so the initial enabled state comes from the Inspector; all event handlers read it
	/// through CheckButtonActivate.
	/// </summary>
	[SerializeField]
	protected bool isActive = true;
	/// <summary>
	/// Cached copy of raycastTarget so FixedUpdate writes it only when activation actually changes.
	/// </summary>
	private bool isPrevRaycastTarget;
	private Action mAction_Enter;
	private Action mAction_In;
	private Action mAction_Up;
	private Action mAction_Exit;
	public Image mButton;
	[SerializeField]
	protected int mButtonTriggerState;
	public PRESSTYPE mPressType;
	public Sprite mSprite_Idle;
	public Sprite mSprite_Pressed;
	public Sprite mSprite_Disable;
	public Color mColor_Idle;
	public Color mColor_Pressed;
	public Color mColor_Disable;

	private RectTransform mRectTransform;
	/// <summary>
	/// 수동으로 클릭할 수 있게 만드는 함수
	/// </summary>
	public void Call_Action_Enter()
	{
		if (mAction_Enter != null)
			mAction_Enter();
	}
	/// <summary>
	/// 수동으로 클릭할 수 있게 만드는 함수
	/// </summary>
	public void Call_Action_In()
	{
		if (mAction_In != null)
			mAction_In();
	}
	/// <summary>
	/// 수동으로 클릭할 수 있게 만드는 함수
	/// </summary>
	public void Call_Action_Up()
	{
		if (mAction_Up != null)
			mAction_Up();
	}
	/// <summary>
	/// 수동으로 클릭할 수 있게 만드는 함수
	/// </summary>
	public void Call_Action_Exit()
	{
		if (mAction_Exit != null)
			mAction_Exit();
	}
	/// <summary>
	/// Defaults the idle sprite to the image's own sprite, so restoring the idle look never assigns
	/// a null sprite when none was set.
	/// </summary>
	private void Awake()
	{
		if (mSprite_Idle == null)
			mSprite_Idle = mButton.sprite;
		isPrevRaycastTarget = mButton.raycastTarget;
	}

	// Start is called before the first frame update
	protected virtual void Start()
	{
		// mButton must already carry an EventTrigger; all three lookups return that same component
		// and each appends one entry.
		EventTrigger trigger_Enter = mButton.GetComponent<EventTrigger>();
		EventTrigger.Entry pointEnter = new EventTrigger.Entry();
		pointEnter.eventID = EventTriggerType.PointerDown;
		pointEnter.callback.AddListener((e) => ButtonEnter(e as PointerEventData));
		trigger_Enter.triggers.Add(pointEnter);

		EventTrigger trigger_Exit = mButton.GetComponent<EventTrigger>();
		EventTrigger.Entry pointExit = new EventTrigger.Entry();
		pointExit.eventID = EventTriggerType.PointerExit;
		pointExit.callback.AddListener((e) => ButtonExit(e as PointerEventData));
		trigger_Exit.triggers.Add(pointExit);

		EventTrigger trigger_Up = mButton.GetComponent<EventTrigger>();
		EventTrigger.Entry pointUp = new EventTrigger.Entry();
		pointUp.eventID = EventTriggerType.PointerUp;
		pointUp.callback.AddListener((e) => ButtonUp(e as PointerEventData));
		trigger_Up.triggers.Add(pointUp);

		// Applies the look matching the starting isActive value.
		SetAvailable_Real();
	}
	protected virtual bool CheckButtonActivate()
	{
		return isActive;
	}

	//버튼의 이벤트함수
	private void ButtonEnter(PointerEventData e)
	{
		if (!CheckButtonActivate())
			return;
		// A second pointer down while already pressed is ignored.
		if (mButtonTriggerState == 0)
		{
			mButtonTriggerState = 1;
			if (mPressType == PRESSTYPE.SPRITE)
			{
				if (mSprite_Pressed != null)
					mButton.sprite = mSprite_Pressed;
			}
			else if (mPressType == PRESSTYPE.COLORTINT)
				mButton.color = mColor_Pressed;
			// In fires here as well, so the held action runs on the press itself and not only from
			// the next FixedUpdate.
			if (mAction_Enter != null)
				mAction_Enter();
			if (mAction_In != null)
				mAction_In();
		}
	}
	private void ButtonIn()
	{
		if (!CheckButtonActivate())
			return;
		if (mButtonTriggerState == 1)
		{
			if (mAction_In != null)
				mAction_In();
		}
	}
	private void ButtonUp(PointerEventData e)
	{
		if (!CheckButtonActivate())
			return;
		if (mButtonTriggerState == 1)
		{
			if (mPressType == PRESSTYPE.SPRITE)
			{
				if (mSprite_Idle != null)
					mButton.sprite = mSprite_Idle;
			}
			else if (mPressType == PRESSTYPE.COLORTINT)
				mButton.color = mColor_Idle;
			if (mAction_Up != null)
				mAction_Up();
			mButtonTriggerState = 0;
		}
	}
	private void ButtonExit(PointerEventData e)
	{
		// Even when inactive the state is cleared, so a release after leaving never fires Up.
		if (!CheckButtonActivate())
		{
			mButtonTriggerState = 0;
			return;
		}
		// Exit only fires when the pointer leaves during a press; the state is reset either way.
		if (mButtonTriggerState == 1)
		{
			if (mPressType == PRESSTYPE.SPRITE)
			{
				if (mSprite_Idle != null)
					mButton.sprite = mSprite_Idle;
			}
			else if (mPressType == PRESSTYPE.COLORTINT)
				mButton.color = mColor_Idle;
			if (mAction_Exit != null)
				mAction_Exit();
		}
		mButtonTriggerState = 0;
	}

	/// <summary>
	/// 해당 함수를 통해 버튼의 활성/비활성을 조정할 수 있다.
	/// </summary>
	/// <param name="b"></param>
	public void SetAvailable(bool b)
	{
		// Only a real change reapplies visuals, so repeated calls with the same value do nothing.
		if (isActive != b)
		{//해당 값이 변했을 시에만 진행한다.
			isActive = b;
			SetAvailable_Real();
		}
	}
	protected virtual void SetAvailable_Real()
	{
		//버튼이 보여질 경우 두가지로 나뉜다.
		//A.sprite를 통해 버튼 교체
		//B.색깔값을 이용해 버튼의 색상을 조정
		if (isActive)
		{
			if (mPressType == PRESSTYPE.SPRITE)
				mButton.sprite = mSprite_Idle;
			else if (mPressType == PRESSTYPE.COLORTINT)
				mButton.color = mColor_Idle;
		}
		//버튼이 비활성화일경우도 두가지로 나뉜다.
		else
		{
			// Clearing the press state here means a re-enabled button always starts idle.
			mButtonTriggerState = 0;
			if (mPressType == PRESSTYPE.SPRITE)
				mButton.sprite = mSprite_Disable;
			else if (mPressType == PRESSTYPE.COLORTINT)
				mButton.color = mColor_Disable;
		}
	}
	/// <summary>
	/// 버튼이 사용중인지 검토한다
	/// </summary>
	/// <returns></returns>
	public bool isButtonTouch()
	{
		if (mButtonTriggerState > 0)
			return true;
		return false;
	}

	protected virtual void FixedUpdate()
	{
		// A disabled button stops receiving pointer events because raycastTarget follows
		// activation.
		if (isPrevRaycastTarget != CheckButtonActivate())
		{
			mButton.raycastTarget = CheckButtonActivate();
			isPrevRaycastTarget = mButton.raycastTarget;
		}

		// Runs every physics step, so the In action repeats at the fixed timestep while the button
		// is held.
		ButtonIn();
	}

	//버튼이 클릭 및 종료 시 이벤트 리스너이다
	public void SetButtonEnterAction(Action action)
	{
		mAction_Enter = action;
	}
	public void RemoveButtonEnterAction()
	{
		mAction_Enter = null;
	}
	public void SetButtonInAction(Action action)
	{
		mAction_In = action;
	}
	public void RemoveButtonInAction()
	{
		mAction_In = null;
	}
	public void SetButtonUpAction(Action action)
	{
		mAction_Up = action;
	}
	public void RemoveButtonUpAction()
	{
		mAction_Up = null;
	}
	public void SetButtonExitAction(Action action)
	{
		mAction_Exit = action;
	}
	public void RemoveButtonExitAction()
	{
		mAction_Exit = null;
	}
	public RectTransform GetRectTransform()
	{
		// The RectTransform is looked up once and cached.
		if (mRectTransform == null)
			mRectTransform = GetComponent<RectTransform>();
		return mRectTransform;
	}
}
