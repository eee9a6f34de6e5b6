/*
 * Adds a cooldown overlay: SetCoolDown starts a countdown, and FixedUpdate drains it each tick and
 * sets the Image fill to the fraction still remaining.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VirtualButton_CoolBehaviour : VirtualButtonBehaviour {
    float mCurrnetCoolTime = 0;
    float mMaxCoolTime = 0;

    public Image mCoolDown;

    protected override void FixedUpdate() {
        base.FixedUpdate();

        if(mCurrnetCoolTime > 0) {
            mCurrnetCoolTime -= Time.deltaTime;
            // E.g. a max of 2 with 0.5 left gives a fill of 0.25.
            mCoolDown.fillAmount = mCurrnetCoolTime / mMaxCoolTime;
        }
    }

    public void SetCoolDown(float time) {
        // Zero or a negative time cancels the countdown at once and leaves mMaxCoolTime as it was.
        if(time <= 0) {
            mCurrnetCoolTime = 0;
            mCoolDown.fillAmount = 0;
        } else {
            mMaxCoolTime = time;
            mCurrnetCoolTime = time;
            mCoolDown.fillAmount = 1;
        }
    }
}
