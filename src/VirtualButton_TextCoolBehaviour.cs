using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Button with a text label and a radial cooldown overlay; hiding the label and clearing the
/// cooldown when disabled is layered on the base press logic.
/// </summary>
public class VirtualButton_TextCoolBehaviour : VirtualButtonBehaviour
{
	// 해당 버튼을 쿨타임 시키기 위한
	//Key, 쿨타임 시간으로 쓰일 수 있다.
	private float mCurrnetCoolTime;
	private float mMaxCoolTime;
	public Image mCoolDown;
	public Text mText;
	private string mTextContent;
	private Action mTextChangeListener;

	// Start is called before the first frame update
	protected override void Start()
	{
		base.Start();
		mTextContent = mText.text;
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if (mCurrnetCoolTime > 0)
		{
			// Counts down in FixedUpdate using Time.deltaTime, which inside FixedUpdate returns
			// the fixed step. Example: a 2 s cooldown drains the fill from 1 to 0 over 2 s. The
			// last tick can leave a small negative fill, which Image clamps.
			mCurrnetCoolTime -= Time.deltaTime;
			mCoolDown.fillAmount = mCurrnetCoolTime / mMaxCoolTime;
		}
	}
	//버튼 이름을 설정하는 함수
	public void SetText(string text)
	{
		// An unchanged label returns early, so the listener fires only on a real change. A null
		// text throws here.
		if (text.CompareTo(mTextContent) == 0)
			return;
		mText.text = text;
		mTextContent = text;
		if (mTextChangeListener != null)
			mTextChangeListener();
	}
	public void SetTextChangeListener(Action action)
	{
		mTextChangeListener = action;
	}
	// 쿨타임을 넣을 수 있다.
	public void SetCoolDown(float time)
	{
		// Zero or negative clears the overlay without touching mMaxCoolTime, so the division in
		// FixedUpdate only runs after a positive time has set it.
		if (time <= 0)
		{
			mCurrnetCoolTime = 0;
			mCoolDown.fillAmount = 0;
		}
		else
		{
			mMaxCoolTime = time;
			mCurrnetCoolTime = time;
			mCoolDown.fillAmount = 1;
		}
	}

	protected override void SetAvailable_Real()
	{
		//버튼이 보여질 경우 두가지로 나뉜다.
		//A.sprite를 통해 버튼 교체
		//B.색깔값을 이용해 버튼의 색상을 조정
		if (isActive)
		{
			if (mPressType == VirtualButtonBehaviour.PRESSTYPE.SPRITE)
				mButton.sprite = mSprite_Idle;
			else if (mPressType == VirtualButtonBehaviour.PRESSTYPE.COLORTINT)
				mButton.color = mColor_Idle;
			mText.enabled = true;
		}
		//버튼이 비활성화일경우도 두가지로 나뉜다.
		else
		{
			mButtonTriggerState = 0;
			if (mPressType == VirtualButtonBehaviour.PRESSTYPE.SPRITE)
				mButton.sprite = mSprite_Disable;
			else if (mPressType == VirtualButtonBehaviour.PRESSTYPE.COLORTINT)
				mButton.color = mColor_Disable;
			mText.enabled = false;
			// Disabling also cancels any running cooldown, so re-enabling shows no stale overlay.
			SetCoolDown(0);
		}
	}



}
