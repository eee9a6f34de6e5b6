/*
 * Runs one shop entry for a product paid in diamonds. SetData fills the title, discount ribbon and
 * price from an InappProduct, looks up the product's art record and wires the buy button. Start
 * loads that art from Resources, so SetData must run before Start for the image to appear. A click
 * asks for confirmation, then sends a receipt carrying a fresh random UUID, requests the product,
 * refreshes the shown gold and jewel balances and reports either a completed purchase or an
 * insufficient balance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

public class InappProductPanel_Gold : MonoBehaviour
{
    /// <summary>
    /// Art record looked up by product ID in SetData; Start reads its resource1 path.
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
    /// <summary>
    /// Runs once before the object's first frame, and mPathData is set only by SetData, so the
    /// image loads only when SetData ran earlier.
    /// </summary>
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
        // Discount as a fraction of the original cost: cost 80 against origin 100 gives 1 - 0.8 =
        // 0.2, shown in the title as 20%.
        mSaleRate = 1f - (float)mData.mCost / (float)mData.mOriginCost;
        if (mSaleRate > 0f)
        {
            // Sprite 0 marks a discount; a ribbon value of 1 below replaces it with sprite 1.
            mRibbon.sprite = mRibbonImages[0];
            if (mRibbon.gameObject.activeSelf == false)
            {
                mRibbon.gameObject.SetActive(true);
            }
            // Appends the discount percent, rounded to a whole number by F0, inside a colored
            // rich-text tag.
            mTitle.text = string.Format("{0} <color='#ff7d7cff'>({1}%할인)</color>"
                        , mData.mTitle, (mSaleRate * 100f).ToString("F0"));
        }
        else
        {
            mTitle.text = mData.mTitle;
            // With no discount the ribbon is hidden, though a ribbon value of 1 below shows it
            // again with sprite 1.
            if (mRibbon.gameObject.activeSelf == true)
            {
                mRibbon.gameObject.SetActive(false);
            }
        }
        mBonusRate = (mData.mValue / mData.mOriginValue) - 1f;
        mPrice.text = mData.mCost.ToString();
        // Only ribbon value 1 has a case; other positive values keep whatever the discount step
        // set.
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
        // Clears earlier listeners so a panel reused through several SetData calls still runs one
        // purchase per click.
        mBtn.onClick.RemoveAllListeners();
        mBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            string desc = string.Format("{0}를 {1}다이아로\r\n구매하시겠습니까?", mData.mTitle, data.mCost);
            // The purchase steps run only if the player confirms the popup.
            PopUpManager.instance.CreatePopUp(desc, () =>
            {
                TorusNetworkManager.instance.ShowLoadingIndicator(true);
                JObject jsonBodyData = new JObject();
                jsonBodyData.Add("pid", mData.productID);
                JObject innerObj = new JObject();
                innerObj.Add("uuid", Guid.NewGuid().ToString());
                // The UUID object is serialized to a string, so recpt holds JSON text rather than
                // a nested object.
                string jsonStr = JsonConvert.SerializeObject(innerObj);
                jsonBodyData.Add("recpt", jsonStr);
                // The product is requested only inside the receipt callback, and balances are
                // refreshed whatever the result.
                InappPurchaseManager.instance.SendRecpt((int)mData.mType, jsonBodyData, () =>
                {
                    InappPurchaseManager.instance.SendRequestProduct(mData.productID, (v) =>
                    {
                        ShopManager.instance.RefreshGoldNJewel();
                        // A result of 0 means the product was granted; any other value is shown as
                        // an insufficient balance.
                        if(v == 0)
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
            });
        });
    }
    System.Collections.IEnumerator SetImage(InappProductResourceScriptable pathdata)
    {
        // Loads the sprite without blocking and checks each frame until done; a missing or
        // non-sprite asset leaves mImage.sprite null.
        ResourceRequest request = Resources.LoadAsync<Sprite>(pathdata.resource1);
        while (!request.isDone)
        {
            yield return 0;
        }
        mImage.sprite = request.asset as Sprite;
    }
}
