/*
 * Controls one popup instance: it shows a message, keeps an optional callback, and destroys its
 * own GameObject when confirmed or cancelled. Type1 and Type2 are alternative layouts switched on
 * by the SetPopUp overloads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopUpFunction : MonoBehaviour
{
	/// <summary>
	/// RemoveAllListeners clears any earlier code-added handlers first, so each button fires once.
	/// Both confirm buttons share ClickConfirm.
	/// </summary>
	private void Start()
	{
		if (this.mButtonConfirm_1 != null)
		{
			this.mButtonConfirm_1.onClick.RemoveAllListeners();
			this.mButtonConfirm_1.onClick.AddListener(delegate()
			{
				SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
				this.ClickConfirm();
			});
		}
		if (this.mButtonConfirm_2 != null)
		{
			this.mButtonConfirm_2.onClick.RemoveAllListeners();
			this.mButtonConfirm_2.onClick.AddListener(delegate()
			{
				SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
				this.ClickConfirm();
			});
		}
		if (this.mButtonCancel != null)
		{
			this.mButtonCancel.onClick.RemoveAllListeners();
			this.mButtonCancel.onClick.AddListener(delegate()
			{
				SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
				this.ClickCancel();
			});
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Shows the Type1 layout and stores _func for ClickConfirm.
	/// </summary>
	public void SetPopUp(string _content, Action _func)
	{
		if (this.Type1 != null)
		{
			this.Type1.SetActive(true);
		}
		this.mContent.text = _content;
		this.mButtonFuncListener = _func;
	}

	/// <summary>
	/// Shows Type2 without a callback, so confirming only closes the popup.
	/// </summary>
	public void SetPopUp(string _content)
	{
		if (this.Type2 != null)
		{
			this.Type2.SetActive(true);
		}
		this.mContent.text = _content;
	}

	/// <summary>
	/// With true, shows Type2 while keeping _func. With false, falls back to the Type1 overload
	/// above.
	/// </summary>
	public void SetPopUp(string _content, bool _canceless, Action _func)
	{
		if (_canceless)
		{
			if (this.Type2 != null)
			{
				this.Type2.SetActive(true);
			}
			this.mContent.text = _content;
			this.mButtonFuncListener = _func;
		}
		else
		{
			this.SetPopUp(_content, _func);
		}
	}

	/// <summary>
	/// Hides both layouts and sets only the text. No callback is stored.
	/// </summary>
	public void SetPopUpCanceless(string _content)
	{
		if (this.Type1 != null)
		{
			this.Type1.SetActive(false);
		}
		if (this.Type2 != null)
		{
			this.Type2.SetActive(false);
		}
		this.mContent.text = _content;
	}

	/// <summary>
	/// Runs the stored callback at most once, clears it, then destroys the popup.
	/// </summary>
	public void ClickConfirm()
	{
		if (this.mButtonFuncListener != null)
		{
			this.mButtonFuncListener();
		}
		this.mButtonFuncListener = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Discards the callback without running it.
	/// </summary>
	public void ClickCancel()
	{
		this.mButtonFuncListener = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public Text mContent;

	public Button mButtonConfirm_1;

	public Button mButtonConfirm_2;

	public Button mButtonCancel;

	public GameObject Type1;

	public GameObject Type2;

	private Action mButtonFuncListener;
}
