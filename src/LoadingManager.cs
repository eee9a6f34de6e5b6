using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a loading picture and tip, then hides them itself after two seconds.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	public static LoadingManager instance;

	public Text mText;
	public Image mImage;

	public Sprite[] mSprImage;

	public string[] mTips;

	// Start is called before the first frame update
	void Start()
	{
		// Set in Start, not Awake, so it is null for any caller that runs earlier.
		instance = this;
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void mShowLoadingImage(bool _isShow)
	{
		mImage.gameObject.SetActive(_isShow);
		// Range with integer bounds excludes the upper one, so only the first two sprites are ever
		// picked.
		mImage.sprite = mSprImage[UnityEngine.Random.Range(0,2)];
		mText.text = mTips[UnityEngine.Random.Range(0, mTips.Length)];

		// Each call restarts the timer, so the image stays two seconds after the last call.
		StopAllCoroutines();
		StartCoroutine(HideDelay());
	}

	public bool GetShowLoadingState()
	{
		return mImage.gameObject.activeSelf;
	}

	IEnumerator HideDelay()
    {
		yield return new WaitForSeconds(2.0f);

		mImage.gameObject.SetActive(false);
	}
}
