using System;
using UnityEngine;
using UnityEngine.UI;

// Token: 0x02000036 RID: 54
public class PopUpFunction : MonoBehaviour
{
	// Token: 0x06000242 RID: 578 RVA: 0x00009CF0 File Offset: 0x00007EF0
	private void Start()
	{
		if (this.mButtonConfirm_1 != null)
		{
			// Listeners are cleared first so the prefab's own wiring cannot double the handlers.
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

	// Token: 0x06000243 RID: 579 RVA: 0x00002050 File Offset: 0x00000250
	private void Update()
	{
	}

	// Token: 0x06000244 RID: 580 RVA: 0x00009DC6 File Offset: 0x00007FC6
	public void SetPopUp(string _content, Action _func)
	{
		if (this.Type1 != null)
		{
			this.Type1.SetActive(true);
		}
		this.mContent.text = _content;
		this.mButtonFuncListener = _func;
	}

	// Token: 0x06000245 RID: 581 RVA: 0x00009DF2 File Offset: 0x00007FF2
	public void SetPopUp(string _content)
	{
		if (this.Type2 != null)
		{
			this.Type2.SetActive(true);
		}
		this.mContent.text = _content;
	}

	// Token: 0x06000246 RID: 582 RVA: 0x00009E18 File Offset: 0x00008018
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

	// Token: 0x06000247 RID: 583 RVA: 0x00009E49 File Offset: 0x00008049
	public void SetPopUpCanceless(string _content)
	{
		// Hides both button groups, so the message can only be closed by code.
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

	// Token: 0x06000248 RID: 584 RVA: 0x00009E8B File Offset: 0x0000808B
	public void ClickConfirm()
	{
		// The action runs before destruction, and the field is cleared so it cannot be invoked
		// twice.
		if (this.mButtonFuncListener != null)
		{
			this.mButtonFuncListener();
		}
		this.mButtonFuncListener = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	// Token: 0x06000249 RID: 585 RVA: 0x00009EB2 File Offset: 0x000080B2
	public void ClickCancel()
	{
		this.mButtonFuncListener = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	// Token: 0x040000DF RID: 223
	public Text mContent;

	// Token: 0x040000E0 RID: 224
	public Button mButtonConfirm_1;

	// Token: 0x040000E1 RID: 225
	public Button mButtonConfirm_2;

	// Token: 0x040000E2 RID: 226
	public Button mButtonCancel;

	// Token: 0x040000E3 RID: 227
	public GameObject Type1;

	// Token: 0x040000E4 RID: 228
	public GameObject Type2;

	// Token: 0x040000E5 RID: 229
	private Action mButtonFuncListener;
}
