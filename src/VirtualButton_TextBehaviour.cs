/*
 * Virtual button with a text label: SetText writes the label and calls the registered listener
 * when the new text differs from the label captured at Start. The availability override also shows
 * or hides the label along with the button's enabled look.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VirtualButton_TextBehaviour : VirtualButtonBehaviour {
    public Text mText;
    string mTextContent;

    Action mTextChangeListener;

    protected override void Start() {
        base.Start();
        // This snapshot is taken once, so later SetText calls compare against the starting text,
        // not against the previous call's text.
        mTextContent = mText.text;
    }

    public void SetText(string text) {
        mText.text = text;

        if(mText.text.CompareTo(mTextContent) != 0 && mTextChangeListener != null) {
            mTextChangeListener();
        }
    }

    public void SetTextChangeListener(Action action) {
        mTextChangeListener = action;
    }

    protected override void SetAvailable_Real() {
        if(isActive == true) {
            switch(mPressType) {
                case PRESSTYPE.IMAGESWAP:
                   mButton.sprite = mSprite_Idle;
                   break;
                case PRESSTYPE.COLORTINT:
                    mButton.color = mColor_Idle;
                   break;
            }

            mText.enabled = true;
        } else {
            // Besides the disable visual, this branch zeroes the trigger state and hides the
            // label.
            mButtonTriggerState = 0;

            switch(mPressType) {
                case PRESSTYPE.IMAGESWAP:
                    mButton.sprite = mSprite_Disable;
                    break;
                case PRESSTYPE.COLORTINT:
                    mButton.color = mColor_Disable;
                    break;
            }

            mText.enabled = false;
        }
    }
}
