/*
 * Shows a shop item copied from a showcase and lets the player choose a rental period or a
 * permanent diamond purchase using five toggles. SetPurchaseData copies display values and prices
 * and wires the buy button. PurchaseItem asks for confirmation and sends a receipt through
 * InappPurchaseManager. Its callback starts PurchaseItem_Http, which posts the purchase to the
 * server, applies the returned balances and expiry to ShopManager, and closes the popup. The
 * selected toggle index (0–4) drives both the price text and the request fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using UnityEngine.Networking;

public class Shop_PurchasePopup : MonoBehaviour
{
	private ItemShowcase_Shop mShowcase;
	public Text mNameText;
	public Text mDescription;
	public Image mItemImage;
	public Image mSpec_ATK;
	public Image mSpec_RPM;
	public Image mSpec_CAP;
	public Image mSpec_MaxAngle;
	public Image mTime;
	public Button mPurchase;
	public Toggle[] mDaySelectToggles;
	public Text[] mDaySelectCostTexts;

	public void SetItemImageSize(Vector2 size)
	{
		mItemImage.rectTransform.sizeDelta = size;
	}

	public void SetPurchaseData(ItemShowcase_Shop showcase, string description)
	{
		mShowcase = showcase;
		mNameText.text = showcase.mName.text;
		mDescription.text = description;
		if (showcase.mEquipSprite != null)
		{
			mItemImage.sprite = showcase.mEquipSprite;
		}
		else
		{
			mItemImage.sprite = showcase.mItemImage.sprite;
		}
		mSpec_ATK.fillAmount = showcase.mSpec_ATK.fillAmount;
		mSpec_RPM.fillAmount = showcase.mSpec_RPM.fillAmount;
		mSpec_CAP.fillAmount = showcase.mSpec_CAP.fillAmount;
		mSpec_MaxAngle.fillAmount = showcase.mSpec_MaxAngle.fillAmount;
		mTime.fillAmount = 0;

		// The "price" field holds a JSON string, so it is parsed a second time. Its four "price"
		// entries fill toggles 0–3, and toggle 4 shows the first original_diamond_price entry.
		JObject priceData = JObject.Parse(showcase.mJsonData["price"].Value<string>());
		mDaySelectCostTexts[0].text = priceData["price"].Value<JArray>()[0].Value<int>().ToString();
		mDaySelectCostTexts[1].text = priceData["price"].Value<JArray>()[1].Value<int>().ToString();
		mDaySelectCostTexts[2].text = priceData["price"].Value<JArray>()[2].Value<int>().ToString();
		mDaySelectCostTexts[3].text = priceData["price"].Value<JArray>()[3].Value<int>().ToString();

		mDaySelectCostTexts[4].text = priceData["original_diamond_price"].Value<JArray>()[0].Value<int>().ToString();

		// The popup is reused across items, so old listeners are cleared; otherwise one click
		// would buy earlier items as well.
		mPurchase.onClick.RemoveAllListeners();
		mPurchase.onClick.AddListener(() =>
		{
			SoundManager.instance.PlayFXMakeSound( SoundManager.instance.Click);
			if (ShopManager.instance.GetisPurchased(mShowcase.uuid) == true)
			{
				ItemDateTime data = ShopManager.instance.GetisPurchasedExpiredTime(mShowcase.uuid);
				// An expiry of DateTime.MinValue marks a permanent item, the same value stored on
				// success below. In that case the click ends without buying anything.
				if (data.ExpiredTime == DateTime.MinValue)
				{
					//무제한은 살 수 없습니다.
					return;
				}
			}
			
			PurchaseItem();
		});
	}

	private void OnDisable()
	{
		// Selection resets to the first toggle so each opening starts on the 1-day option.
		mDaySelectToggles[0].isOn = true;

		for (int i = 1; i < mDaySelectToggles.Length; i++)
		{
			mDaySelectToggles[i].isOn = false;
		}
	}

	private void OnEnable()
	{
		mDaySelectToggles[0].isOn = true;

		for (int i = 1; i < mDaySelectToggles.Length; i++)
		{
			mDaySelectToggles[i].isOn = false;
		}
	}

	/// <summary>
	/// Returns the index of the first toggle that is on, or 0 if none is.
	/// </summary>
	public int GetSelectDay()
	{
		for (int i = 0; i < mDaySelectToggles.Length; i++)
		{
			if (mDaySelectToggles[i].isOn == true)
				return i;
		}

		return 0;
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void PurchaseItem()
	{
		int day = GetSelectDay();
		int realday = 0;
		// Indices 0–3 map to 1, 3, 7 and 30 days. Index 4 leaves realday at 0, which selects the
		// diamond/unlimited message.
		if (day == 0)
		{
			realday = 1;
		}
		else if (day == 1)
		{
			realday = 3;
		}
		else if (day == 2)
		{
			realday = 7;
		}
		else if (day == 3)
		{
			realday = 30;
		}
		string description = string.Empty;
		if (realday == 0)
		{
			description = string.Format("{0}\r\n{1}다이아(무제한)로\r\n구매하시겠습니까?", mShowcase.mName.text, mDaySelectCostTexts[day].text);
		}
		else
		{
			description = string.Format("{0}\r\n{1}골드({2}일)로\r\n구매하시겠습니까?", mShowcase.mName.text, mDaySelectCostTexts[day].text, realday);
		}
		PopUpManager.instance.CreatePopUp(description, () =>
		{
			TorusNetworkManager.instance.ShowLoadingIndicator(true);
			JObject copydata = new JObject();
			copydata.Add("pid", mShowcase.uuid);
			JObject recpt = new JObject();
			recpt.Add("uuid", Guid.NewGuid().ToString());
			copydata.Add("recpt", JsonConvert.SerializeObject(recpt));
			// realday is reused as the value passed to SendRecpt: 2 for the diamond option and 3
			// for any day option, matching ptype in PurchaseItem_Http.
			if (day == 4)
			{
				realday = 2;
			}
			else
			{
				realday = 3;
			}

			InappPurchaseManager.instance.SendRecpt(realday, copydata, () =>
			{
				Debug.Log("상품지급시작");
				StartCoroutine(PurchaseItem_Http());
			});
		});
	}

	IEnumerator PurchaseItem_Http(int checkcount = 0)
	{
		// Attempts run with checkcount 0 through 4. After the fifth failure the popup offers a
		// retry, which starts over at zero.
		if (checkcount >= 5)
		{
			TorusNetworkManager.instance.ShowLoadingIndicator(false);
			PopUpManager.instance.CreatePopUp("상품지급에 실패했습니다.\r\n재시도 하시겠습니까?", () =>
			{
				StartCoroutine(PurchaseItem_Http());
			});

			yield break;
		}
		// The toggles are read again on each attempt, so the selection at request time decides
		// what is sent.
		int day = GetSelectDay();

		int ptype = 0;
		int realday = 0;
		if (day == 0)
		{
			ptype = 3;
			realday = 1;
		}
		else if (day == 1)
		{
			ptype = 3;
			realday = 3;
		}
		else if (day == 2)
		{
			ptype = 3;
			realday = 7;
		}
		else if (day == 3)
		{
			ptype = 3;
			realday = 30;
		}
		else if (day == 4)
		{
			ptype = 2;
			realday = 0;
		}

		TorusNetworkManager.instance.ShowLoadingIndicator(true);
		// Each attempt waits a short random time before sending.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));

		WWWForm form = new WWWForm();
		form.AddField("userid", TorusGoogleManager.instance.GetUserGUID());
		form.AddField("itemid", mShowcase.uuid);
		form.AddField("purchasetype", ptype);
		form.AddField("day", realday);

		// "select" carries the day index for rentals and 0 for the diamond option.
		if (day == 4)
		{
			form.AddField("select", 0);
		}
		else
		{
			form.AddField("select", day);
		}
		string getShopItemUrl = string.Format("{0}/shop/item/purchase/supply", SaveDataManager.getInstance().BaseUrl2);
		using (UnityWebRequest www = UnityWebRequest.Post(getShopItemUrl, form))
		{
			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error);
				// The nested attempt is awaited and then this one stops, so the closing steps
				// below run only in the attempt that got a response.
				yield return StartCoroutine(PurchaseItem_Http(checkcount + 1));
				yield break;
			}
			else
			{
				Debug.Log(www.downloadHandler.text);
				JObject jsondata = JObject.Parse(www.downloadHandler.text);
				// 20100 means success and 30000 means insufficient balance. Any other code shows a
				// generic error, and every parsed response closes the popup afterwards.
				if (jsondata["result_code"].Value<int>() == 20100)
				{
					Debug.Log("Form upload complete!");

					// Server timestamps use a fixed month-first format with invariant culture.
					// ParseExact throws if the format differs.
					TorusNetworkManager.instance.mCurrentTime = DateTime.ParseExact(jsondata["currentTime"].Value<string>(), "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);//서버시간 갱신

					JObject resultdata = jsondata["result"].Value<JObject>();
					string itemId = resultdata["itemId"].Value<string>();
					TorusNetworkManager.instance.mUserInfo.userCash = resultdata["userDiamond"].Value<int>();
					TorusNetworkManager.instance.mUserInfo.userCoin = resultdata["userGold"].Value<int>();
					string serverStartTime = resultdata["itemSuppliedAt"].Value<string>();
					DateTime serverStartDate = DateTime.ParseExact(serverStartTime, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
					// A null itemExpir means permanent ownership. It is stored with a MinValue
					// expiry, which the buy button checks for.
					if (resultdata["itemExpir"].Type == JTokenType.Null)
					{
						ShopManager.instance.DoPurchaseItem(mShowcase.uuid, DateTime.MinValue, serverStartDate);

						mShowcase.SetIsInfinity(true);

					}
					else
					{

						string serverEndTime = resultdata["itemExpir"].Value<string>();
						DateTime serverEndDate = DateTime.ParseExact(serverEndTime, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);


						ShopManager.instance.DoPurchaseItem(mShowcase.uuid, serverEndDate, serverStartDate);
					}
					

					SoundManager.instance.PlayFXMakeSound( SoundManager.instance.Buy);
					PopUpManager.instance.CreatePopUp("구매 완료.");
					mShowcase.SetHasItem(true);

					ShopManager.instance.RefreshGoldNJewel();
				}
				else if (jsondata["result_code"].Value<int>() == 30000)
				{
					Debug.Log(www.downloadHandler.text);
					Debug.Log("잔액부족");
					PopUpManager.instance.CreatePopUp("잔액 부족.");
				}
				else
				{
					Debug.Log(www.downloadHandler.text);
					Debug.Log("오류");
					PopUpManager.instance.CreatePopUp("예상치 못한 오류.");
				}
			}
		}

		// Reached after any parsed server response, whatever its result code.
		gameObject.SetActive(false);

		TorusNetworkManager.instance.ShowLoadingIndicator(false);
	}
}
