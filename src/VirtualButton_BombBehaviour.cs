/*
 * Extends the virtual button so it counts as usable only when three flags all hold: the inherited
 * isActive plus two serialized flags of its own. Each redraw shows the idle sprite or color when
 * all three are true, and otherwise shows the disable sprite or color and zeroes the trigger
 * state. SetSecondAvailable and SetThirdAvailable redraw only when their flag actually changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VirtualButton_BombBehaviour : VirtualButtonBehaviour {
    /// <summary>
    /// Both extra flags default to true, so the button acts like the base one until a setter turns
    /// one off.
    /// </summary>
    [SerializeField] private bool isSecondActive = true;
    [SerializeField] private bool isThirdActive = true;

    /// <summary>
    /// One false flag blocks activation, e.g. isActive true with isSecondActive false returns
    /// false.
    /// </summary>
    protected override bool CheckButtonActivate() {
        return isActive && isSecondActive && isThirdActive;
    }

    protected override void SetAvailable_Real() {
        if(isActive && isSecondActive && isThirdActive) {
            // A press type other than these two leaves the visual unchanged.
            switch(mPressType) {
                case PRESSTYPE.IMAGESWAP:
                   mButton.sprite = mSprite_Idle;
                   break;
                case PRESSTYPE.COLORTINT:
                    mButton.color = mColor_Idle;
                   break;
            }
        } else {
            // The inherited trigger state is reset to zero whenever the button becomes unusable.
            mButtonTriggerState = 0;

            switch(mPressType) {
                case PRESSTYPE.IMAGESWAP:
                    mButton.sprite = mSprite_Disable;
                    break;
                case PRESSTYPE.COLORTINT:
                    mButton.color = mColor_Disable;
                    break;
            }
        }
    }

    public void SetSecondAvailable(bool b) {
        // An equal value returns early, so repeating a call with the same flag redraws nothing.
        if(isSecondActive != b) {
            isSecondActive = b;
            SetSecondAvailable_Real();
        }
    }

    void SetSecondAvailable_Real() {
        // All three flags are checked, so turning the second flag back on still leaves the button
        // disabled while isActive or isThirdActive is false.
        if(isActive && isSecondActive && isThirdActive) {
            switch(mPressType) {
                case PRESSTYPE.IMAGESWAP:
                   mButton.sprite = mSprite_Idle;
                   break;
                case PRESSTYPE.COLORTINT:
                    mButton.color = mColor_Idle;
                   break;
            }
        } else {
            mButtonTriggerState = 0;

            switch(mPressType) {
                case PRESSTYPE.IMAGESWAP:
                    mButton.sprite = mSprite_Disable;
                    break;
                case PRESSTYPE.COLORTINT:
                    mButton.color = mColor_Disable;
                    break;
            }
        }
    }

    public void SetThirdAvailable(bool b) {
        if(isThirdActive != b) {
            isThirdActive = b;
            SetThirdAvailable_Real();
        }
    }

    void SetThirdAvailable_Real() {
        if(isActive && isSecondActive && isThirdActive) {
            switch(mPressType) {
                case PRESSTYPE.IMAGESWAP:
                   mButton.sprite = mSprite_Idle;
                   break;
                case PRESSTYPE.COLORTINT:
                    mButton.color = mColor_Idle;
                   break;
            }
        } else {
            mButtonTriggerState = 0;

            switch(mPressType) {
                case PRESSTYPE.IMAGESWAP:
                    mButton.sprite = mSprite_Disable;
                    break;
                case PRESSTYPE.COLORTINT:
                    mButton.color = mColor_Disable;
                    break;
            }
        }
    }
}
