/*
 * Holds a static instance and spawns popups from a prefab as its own children. Each method
 * activates the clone and then passes the content to a different PopUpFunction setup method.
 */
using System;
using UnityEngine;

public class PopUpManager : MonoBehaviour
{
	private void Awake()
	{
		// Set in Awake, so instance is available to other scripts' Start. If several managers
		// exist, the last one to wake wins.
		PopUpManager.instance = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void CreatePopUp(string _content, bool _canceless, Action _func)
	{
		// Activated before SetPopUp so the clone is live even if the prefab asset is saved
		// inactive.
		PopUpFunction popUpFunction = UnityEngine.Object.Instantiate<PopUpFunction>(this.mPopUp_Prefab, base.gameObject.transform);
		popUpFunction.gameObject.SetActive(true);
		popUpFunction.SetPopUp(_content, _canceless, _func);
	}

	public void CreatePopUp(string _content, Action _func)
	{
		PopUpFunction popUpFunction = UnityEngine.Object.Instantiate<PopUpFunction>(this.mPopUp_Prefab, base.gameObject.transform);
		popUpFunction.gameObject.SetActive(true);
		popUpFunction.SetPopUp(_content, _func);
	}

	public void CreatePopUp(string _content)
	{
		PopUpFunction popUpFunction = UnityEngine.Object.Instantiate<PopUpFunction>(this.mPopUp_Prefab, base.gameObject.transform);
		popUpFunction.gameObject.SetActive(true);
		popUpFunction.SetPopUp(_content);
	}

	public void CreatePopupCanceless(string _content)
	{
		PopUpFunction popUpFunction = UnityEngine.Object.Instantiate<PopUpFunction>(this.mPopUp_Prefab, base.gameObject.transform);
		popUpFunction.gameObject.SetActive(true);
		popUpFunction.SetPopUpCanceless(_content);
	}

	public static PopUpManager instance;

	public PopUpFunction mPopUp_Prefab;

	private Action mButtonFuncListener;
}
