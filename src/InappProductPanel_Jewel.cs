/*
 * Runs one shop entry for a product bought through InappPurchaseManager.BuyProductID. The display
 * setup matches the gold panel, except that the price gets thousands separators. A click plays a
 * sound, shows the loading indicator, registers a result handler and starts the purchase once the
 * manager reports it is initialized. On result 0 the handler packs each returned purchase into a
 * JSON array, sends it as the receipt, requests the product and reports the outcome. Result 1 only
 * hides the indicator.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InappProductPanel_Jewel : MonoBehaviour
{
    /// <summary>
    /// Art record looked up by product ID in SetData; Start loads its resource1 path.
    /// </summary>
    private InappProductResourceScriptable mPathData;
    public InappProduct mData = null;
    private float mSaleRate = 0f;
    private float mBonusRate = 0f;
    public Image mImage = null;
    public Text mTitle = null;
    public Image mRibbon = null;
    public Button mBtn = null;
    public Text mPrice = null;
    public Sprite[] mRibbonImages = null;
    private void Start()
    {
        if (mPathData != null && mPathData.resource1 != null && mPathData.resource1.Length > 0)
        {
            StartCoroutine(SetImage(mPathData));
        }
    }
    public void SetData(InappProduct data)
    {
        mData = data;
        mPathData = InappPurchaseManager.instance.GetResource(mData.productID);
        // Same discount math as the gold panel: cost 450 against origin 500 gives 0.1, shown as
        // 10%.
        mSaleRate = 1f - (float)mData.mCost / (float)mData.mOriginCost;
        if (mSaleRate > 0f)
        {
            mRibbon.sprite = mRibbonImages[0];
            if (mRibbon.gameObject.activeSelf == false)
            {
                mRibbon.gameObject.SetActive(true);
            }
            mTitle.text = string.Format("{0} <color='#ff7d7cff'>({1}%할인)</color>"
                        , mData.mTitle, (mSaleRate * 100f).ToString("F0"));
        }
        else
        {
            mTitle.text = mData.mTitle;
            if (mRibbon.gameObject.activeSelf == true)
            {
                mRibbon.gameObject.SetActive(false);
            }
        }
        mBonusRate = (mData.mValue / mData.mOriginValue) - 1f;
        // Formats with thousands separators, so 12000 becomes 12,000.
        mPrice.text = mData.mCost.ToString("#,##0");
        if (data.mRibbon > 0)
        {
            switch (data.mRibbon)
            {
                case 1:
                    mRibbon.sprite = mRibbonImages[1];
                    if (mRibbon.gameObject.activeSelf == false)
                    {
                        mRibbon.gameObject.SetActive(true);
                    }
                    break;
                default:
                    break;
            }
        }
        // Clears earlier listeners so repeated SetData calls leave a single purchase handler on
        // the button.
        mBtn.onClick.RemoveAllListeners();
        mBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            TorusNetworkManager.instance.ShowLoadingIndicator(true);
            // Registered before BuyProductID runs so that this purchase's result reaches this
            // handler; it receives a result code and the list of purchases.
            InappPurchaseManager.instance.SetPurchaseResultAction((resultnumber, l) =>
            {
                if (resultnumber == 0)
                {
                    // Each purchase in the returned list becomes one object, and the whole array
                    // is serialized to a string for recpt.
                    JArray _jarray = new JArray();
                    for (int i = 0; i < l.Count; i++)
                    {
                        JObject innerObj = new JObject();
                        innerObj.Add("productID", l[i].productID);
                        innerObj.Add("transactionID", l[i].transactionID);
                        innerObj.Add("packageName", l[i].packageName);
                        innerObj.Add("purchaseToken", l[i].purchaseToken);
                        // Month/day/year pattern with a 24-hour clock.
                        innerObj.Add("purchaseDate", l[i].purchaseDate.ToString("MM/dd/yyyy HH:mm:ss"));
                        innerObj.Add("purchaseState", l[i].purchaseState.ToString());
                        _jarray.Add(innerObj);
                    }

                    JObject jsonBodyData = new JObject();
                    jsonBodyData.Add("pid", mData.productID);
                    jsonBodyData.Add("recpt", JsonConvert.SerializeObject(_jarray));
                    // The product is requested only after the receipt call completes, and balances
                    // are refreshed whatever the result.
                    InappPurchaseManager.instance.SendRecpt((int)mData.mType, jsonBodyData, () =>
                    {
                        InappPurchaseManager.instance.SendRequestProduct(mData.productID, (v) =>
                        {
                            ShopManager.instance.RefreshGoldNJewel();
                            // 0 means the product was granted; any other value is shown as an
                            // insufficient balance.
                            if (v == 0)
                            {
                                Debug.Log("상품지급");
                                SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Buy);
                                PopUpManager.instance.CreatePopUp("구매 완료.");
                            }
                            else
                            {
                                PopUpManager.instance.CreatePopUp("잔액 부족.");
                            }
                            TorusNetworkManager.instance.ShowLoadingIndicator(false);
                        });
                    });
                }
                else if (resultnumber == 1)
                {
                    TorusNetworkManager.instance.ShowLoadingIndicator(false);
                }
            });
            // Waits until the manager reports it is initialized before buying, so a click made too
            // early is delayed rather than sent.
            StartCoroutine(CheckGooglePurchaseInitialized(()=>
            {
                InappPurchaseManager.instance.BuyProductID(mData.productID);
            }));
        });
    }
    IEnumerator SetImage(InappProductResourceScriptable pathdata)
    {
        // Same non-blocking Resources load as the gold panel, started from Start.
        ResourceRequest request = Resources.LoadAsync<Sprite>(pathdata.resource1);
        while (!request.isDone)
        {
            yield return 0;
        }
        mImage.sprite = request.asset as Sprite;
    }
    IEnumerator CheckGooglePurchaseInitialized(System.Action result)
    {
        // Polls once per physics step. If initialization never completes, result is never called,
        // and the wait stops if this object is disabled or destroyed.
        while (!InappPurchaseManager.instance.IsInitialized())
        {
            yield return new WaitForFixedUpdate();
        }
        result();
    }
}
