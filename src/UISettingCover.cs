/*
 * Drives an overlay that edits the placement and scale of a target UI element. Init copies the
 * target's anchors, pivot, position, size and scale onto this cover and registers pointer enter,
 * drag and up handlers; UpdateData re-copies the same values. mState is 0 while idle and 1 after
 * pointer enter. Dragging moves cover and target together. With click-resize on, a release within
 * 0.15 s cycles the scale through 1, 1.25 and 1.5, while a longer hold drags instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISettingCover : MonoBehaviour
{
    /// <summary>
    /// 0 means idle and 1 means armed by pointer enter. Update counts hold time only in state 1,
    /// and CoverUp returns the state to 0.
    /// </summary>
    int mState;

    public string mKey;
    public Image mThisImage;
    public RectTransform mTargetRt;
    public Image mTargetImage;

    public bool mIsClickResize;
    /// <summary>
    /// Seconds spent in state 1, reset on every pointer up and compared with 0.15 to tell a tap
    /// from a drag.
    /// </summary>
    float mClickElapsedTime;
    float[] TARGETSCALEARR = { 1, 1.25f, 1.5f };

    [HideInInspector]
    public int mTargetScaleIndex;

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(mIsClickResize && mState == 1)
        {
            mClickElapsedTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Needs Image and EventTrigger components on this object. Each call appends three more trigger
    /// entries, so calling it twice makes every handler run twice per event.
    /// </summary>
    public void Init(string key, RectTransform rt, Image targetimg, bool isClickResize)
    {
        mState = 0;

        mKey = key;
        mThisImage = GetComponent<Image>();
        mTargetRt = rt;
        mTargetImage = targetimg;

        mIsClickResize = isClickResize;

        // Enter
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry_PointerEnter = new EventTrigger.Entry();
        entry_PointerEnter.eventID = EventTriggerType.PointerEnter;
        entry_PointerEnter.callback.AddListener((e) => CoverEnter(e as PointerEventData));
        trigger.triggers.Add(entry_PointerEnter);

        // Drag
        EventTrigger trigger_Drag = GetComponent<EventTrigger>();
        EventTrigger.Entry entry_PointerDrag = new EventTrigger.Entry();
        entry_PointerDrag.eventID = EventTriggerType.Drag;
        entry_PointerDrag.callback.AddListener((e) => CoverDrag(e as PointerEventData));
        trigger_Drag.triggers.Add(entry_PointerDrag);

        // Up
        EventTrigger trigger_Up = GetComponent<EventTrigger>();
        EventTrigger.Entry entry_PointerUp = new EventTrigger.Entry();
        entry_PointerUp.eventID = EventTriggerType.PointerUp;
        entry_PointerUp.callback.AddListener((e) => CoverUp(e as PointerEventData));
        trigger_Up.triggers.Add(entry_PointerUp);

        mThisImage.rectTransform.anchorMin = mTargetRt.anchorMin;
        mThisImage.rectTransform.anchorMax = mTargetRt.anchorMax;
        mThisImage.rectTransform.pivot = mTargetRt.pivot;
        mThisImage.rectTransform.anchoredPosition = mTargetRt.anchoredPosition;
        mThisImage.rectTransform.sizeDelta = mTargetImage.rectTransform.sizeDelta;
        mThisImage.rectTransform.localScale = mTargetRt.localScale;

        // InitScaleIndex
        if(mTargetRt.localScale.x <= 1)
        {
            // The index comes from the target's x scale: 1 or less gives 0, 1.49 or more gives 2,
            // and anything between gives 1. For example, 1.25 maps to 1.
            mTargetScaleIndex = 0;
        }
        else if(mTargetRt.localScale.x >= 1.49f)
        {
            mTargetScaleIndex = 2;
        }
        else
        {
            mTargetScaleIndex = 1;
        }
    }

    /// <summary>
    /// Re-syncs the cover after the target changed elsewhere, without adding handlers again.
    /// </summary>
    public void UpdateData()
    {
        mThisImage.rectTransform.anchorMin = mTargetRt.anchorMin;
        mThisImage.rectTransform.anchorMax = mTargetRt.anchorMax;
        mThisImage.rectTransform.pivot = mTargetRt.pivot;
        mThisImage.rectTransform.anchoredPosition = mTargetRt.anchoredPosition;
        mThisImage.rectTransform.sizeDelta = mTargetImage.rectTransform.sizeDelta;
        mThisImage.rectTransform.localScale = mTargetRt.localScale;


        // InitScaleIndex
        if (mTargetRt.localScale.x <= 1)
        {
            mTargetScaleIndex = 0;
        }
        else if (mTargetRt.localScale.x >= 1.49f)
        {
            mTargetScaleIndex = 2;
        }
        else
        {
            mTargetScaleIndex = 1;
        }
    }

    /// <summary>
    /// Makes the cover a square of the given side, replacing the size copied from the target image.
    /// </summary>
    public void SetCoverSize(float size)
    {
        mThisImage.rectTransform.sizeDelta = new Vector2(size, size);
    }

    private void CoverEnter(PointerEventData e)
    {
        Debug.Log("Cover Enter");

        // Only an idle cover is armed, and half alpha marks it as selected.
        if (mState == 0)
        {
            mThisImage.color = new Color(mThisImage.color.r, mThisImage.color.g, mThisImage.color.b, 0.5f);
            mState = 1;
        }
    }

    private void CoverDrag(PointerEventData e)
    {
        Debug.Log("Cover Drag");

        if (mState == 1)
        {
            if(mIsClickResize)
            {
                // In click-resize mode, moving starts only after 0.15 s of hold, so a quick tap is
                // not taken as a drag.
                if(mClickElapsedTime >= 0.15f)
                {
                    e.position = PressPosRecalc(e.position);
                    mThisImage.rectTransform.anchoredPosition = e.position;
                    mTargetRt.anchoredPosition = e.position;
                }
            }
            else
            {
                e.position = PressPosRecalc(e.position);
                mThisImage.rectTransform.anchoredPosition = e.position;
                mTargetRt.anchoredPosition = e.position;
            }
        }
    }

    private void CoverUp(PointerEventData e)
    {
        Debug.Log("Cover Up : " + mKey);

        if (mState == 1)
        {
            if(mIsClickResize)
            {
                if(mClickElapsedTime < 0.15f)
                {
                    // A tap steps the scale. From index 2 the index becomes 3, wraps to 0, and the
                    // scale returns from 1.5 to 1.
                    mTargetScaleIndex++;

                    if(mTargetScaleIndex >= TARGETSCALEARR.Length)
                    {
                        mTargetScaleIndex = 0;
                    }

                    mTargetRt.localScale = new Vector3(TARGETSCALEARR[mTargetScaleIndex], TARGETSCALEARR[mTargetScaleIndex], 1);

                    mThisImage.rectTransform.localScale = mTargetRt.localScale;
                }
            }

            mState = 0;
        }

        // This runs even when not armed, so any pointer up hides the cover and clears the hold
        // timer.
        mThisImage.color = new Color(mThisImage.color.r, mThisImage.color.g, mThisImage.color.b, 0);
        mClickElapsedTime = 0;
    }

    // pos는 UI의 anchor가 left, bottom이 0, 0인 값으로 계산됨. 따라서 변동시킴.
    private Vector2 PressPosRecalc(Vector2 pos)
    {
        // 보정 연산
        // world pos
        pos = CameraManager.instance.mUICamera.ScreenToWorldPoint(pos);

        // Only when both anchor x values are 1 is 1280 subtracted. For example, a world x of 1200
        // becomes -80.
        if(mThisImage.rectTransform.anchorMin.x == 1)
        {
            if(mThisImage.rectTransform.anchorMax.x == 1)
            {
                pos.x -= 1280;
            }
        }

        return pos;
    }
}
