/*
 * Fills an equipment popup from an ItemShowcase_Equipment: the name, sprite and spec bar fills are
 * copied from the showcase, and the expiry bar and remaining-time text come from ShopManager's
 * purchase expiry measured against TorusNetworkManager's current time. SetPurchaseData must run
 * before the equip button is pressed, because EquipItem uses the showcase it stores. Pressing
 * equip plays a click sound, shows a loading indicator, waits a random 0.1–0.3 seconds, marks the
 * showcase equipped, runs the callback set through EquipButtonResultListener, then hides the popup
 * and the indicator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Inventory_EquipPopup : MonoBehaviour
{
	ItemShowcase_Equipment mShowcase;
	public Text mNameText;
	public Text mDescription;
	public Image mItemImage;

	public Image mSpec_ATK;
	public Image mSpec_RPM;
	public Image mSpec_CAP;
	public Image mSpec_MaxAngle;
	public Image mTime;
	public Text mTimeRemain_Text;

	public Button mEquip;
	public Action mEquipBtnAction = null;
	public Sprite[] mButtonSprites;

	public void SetItemImageSize(Vector2 size)
	{
		mItemImage.rectTransform.sizeDelta = size;
	}

	public void SetButtonImage(bool isequip)
	{
		if (isequip)
		{
			mEquip.interactable = false;
			// Index 1 is the equipped, non-clickable look and index 0 the clickable one, so
			// mButtonSprites needs at least two entries.
			mEquip.image.sprite = mButtonSprites[1];
		}
		else
		{
			mEquip.interactable = true;
			mEquip.image.sprite = mButtonSprites[0];
		}
	}

	public void SetPurchaseData(ItemShowcase_Equipment showcase, string description)
	{
		mShowcase = showcase;
		mNameText.text = showcase.mName.text;
		mDescription.text = description;

		// A dedicated equip sprite, when set, takes precedence over the image the showcase itself
		// shows.
		if (showcase.mEquipSprite != null)
			mItemImage.sprite = showcase.mEquipSprite;
		else
			mItemImage.sprite = showcase.mItemImage.sprite;

		mSpec_ATK.fillAmount = showcase.mSpec_ATK.fillAmount;
		mSpec_RPM.fillAmount = showcase.mSpec_RPM.fillAmount;
		mSpec_CAP.fillAmount = showcase.mSpec_CAP.fillAmount;

		mSpec_MaxAngle.fillAmount = showcase.mSpec_MaxAngle.fillAmount;
		mTime.fillAmount = ShopManager.instance.GetisPurchasedExpiredTime(mShowcase.uuid).DayRatio(TorusNetworkManager.instance.mCurrentTime);

		ItemDateTime remainTime = ShopManager.instance.GetisPurchasedExpiredTime(showcase.uuid);
		if (remainTime.isInfinity())
			mTimeRemain_Text.text = "무제한";
		else
		{
			TimeSpan remainSpan = remainTime.DayRemain(TorusNetworkManager.instance.mCurrentTime);
			// Minutes are dropped: 2 days 5 hours 40 minutes shows as 2 and 5.
			mTimeRemain_Text.text = string.Format("{0}일 {1}시간 남음", remainSpan.Days, remainSpan.Hours);
		}
		// Clearing the listener from the previous call keeps one click from starting several
		// coroutines.
		mEquip.onClick.RemoveAllListeners();
		mEquip.onClick.AddListener(() => 
		{ 
			SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
			StartCoroutine(EquipItem());
		});
	}

	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void EquipButtonResultListener(Action action)
	{
		mEquipBtnAction = action;
	}

	IEnumerator EquipItem()
	{
		TorusNetworkManager.instance.ShowLoadingIndicator(true);
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
		mShowcase.SetEquipItem(true);
		if (mEquipBtnAction != null)
		{
			mEquipBtnAction();
		}
		gameObject.SetActive(false);
		TorusNetworkManager.instance.ShowLoadingIndicator(false);			

	}
}
