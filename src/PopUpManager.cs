using System;
using UnityEngine;

// Token: 0x0200012F RID: 303
public class PopUpManager : MonoBehaviour
{
	// Token: 0x06000745 RID: 1861 RVA: 0x000156D9 File Offset: 0x000138D9
	private void Awake()
	{
		// The last PopUpManager to wake replaces any earlier one; callers reach it through this
		// static.
		PopUpManager.instance = this;
	}

	// Token: 0x06000746 RID: 1862 RVA: 0x00002050 File Offset: 0x00000250
	private void Start()
	{
	}

	// Token: 0x06000747 RID: 1863 RVA: 0x00002050 File Offset: 0x00000250
	private void Update()
	{
	}

	// Token: 0x06000748 RID: 1864 RVA: 0x00015704 File Offset: 0x00013904
	public void CreatePopUp(string _content, bool _canceless, Action _func)
	{
		// Each pop-up is a new child of this manager and destroys itself when closed.
		PopUpFunction popUpFunction = UnityEngine.Object.Instantiate<PopUpFunction>(this.mPopUp_Prefab, base.gameObject.transform);
		popUpFunction.gameObject.SetActive(true);
		popUpFunction.SetPopUp(_content, _canceless, _func);
	}

	// Token: 0x06000749 RID: 1865 RVA: 0x00015744 File Offset: 0x00013944
	public void CreatePopUp(string _content, Action _func)
	{
		PopUpFunction popUpFunction = UnityEngine.Object.Instantiate<PopUpFunction>(this.mPopUp_Prefab, base.gameObject.transform);
		popUpFunction.gameObject.SetActive(true);
		popUpFunction.SetPopUp(_content, _func);
	}

	// Token: 0x0600074A RID: 1866 RVA: 0x00015778 File Offset: 0x00013978
	public void CreatePopUp(string _content)
	{
		PopUpFunction popUpFunction = UnityEngine.Object.Instantiate<PopUpFunction>(this.mPopUp_Prefab, base.gameObject.transform);
		popUpFunction.gameObject.SetActive(true);
		popUpFunction.SetPopUp(_content);
	}

	// Token: 0x0600074B RID: 1867 RVA: 0x000157AC File Offset: 0x000139AC
	public void CreatePopupCanceless(string _content)
	{
		PopUpFunction popUpFunction = UnityEngine.Object.Instantiate<PopUpFunction>(this.mPopUp_Prefab, base.gameObject.transform);
		popUpFunction.gameObject.SetActive(true);
		popUpFunction.SetPopUpCanceless(_content);
	}

	// Token: 0x04000516 RID: 1302
	public static PopUpManager instance;

	// Token: 0x04000517 RID: 1303
	public PopUpFunction mPopUp_Prefab;

	// Token: 0x04000518 RID: 1304
	private Action mButtonFuncListener;
}
