using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// The in-app products (Resources/InappProduct.json) and their pictures, the store (Unity IAP) that
/// sells the CASH products for money, and the server calls that take a purchase's receipt and grant
/// a product.
/// </summary>
public class InappPurchaseManager : MonoBehaviour, IStoreListener
{
    public static InappPurchaseManager instance;

    /// <summary>
    /// The product the free-gold ad grants once watched to the end.
    /// </summary>
    public const string FREE_GOLD = "free_gold";

    public List<InappProduct> mProductList = new List<InappProduct>();

    private Dictionary<string, InappProductResourceScriptable> mResourceDic = new Dictionary<string, InappProductResourceScriptable>();

    private IStoreController mStoreController;

    private IExtensionProvider mStoreExtensionProvider;

    /// <summary>
    /// Told how a store purchase ended: 0 paid, with its receipts, or 1 not paid.
    /// </summary>
    private Action<int, List<GooglePlayReceipt>> mPurchaseResultAction;

    void Awake()
    {
        instance = this;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (JToken item in JObject.Parse(Resources.Load<TextAsset>("InappProduct").text)["products"])
        {
            InappProduct product = item.ToObject<InappProduct>();
            mProductList.Add(product);

            InappProductResourceScriptable resource = ScriptableObject.CreateInstance<InappProductResourceScriptable>();
            resource.productID = product.productID;
            resource.resource1 = item["resource1"].Value<string>();
            mResourceDic.Add(product.productID, resource);

            if (product.mType == PURCHASETYPE.CASH)
            {
                builder.AddProduct(product.productID, ProductType.Consumable);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// The picture's path of a product, or null for an unknown one.
    /// </summary>
    public InappProductResourceScriptable GetResource(string productID)
    {
        InappProductResourceScriptable resource;
        mResourceDic.TryGetValue(productID, out resource);
        return resource;
    }

    public bool IsInitialized()
    {
        return mStoreController != null && mStoreExtensionProvider != null;
    }

    public void SetPurchaseResultAction(Action<int, List<GooglePlayReceipt>> action)
    {
        mPurchaseResultAction = action;
    }

    /// <summary>
    /// Buys a CASH product on the store; the result goes to the action of SetPurchaseResultAction.
    /// </summary>
    public void BuyProductID(string productID)
    {
        Product product = mStoreController.products.WithID(productID);
        if (product != null && product.availableToPurchase)
        {
            mStoreController.InitiatePurchase(product);
        }
        else
        {
            mPurchaseResultAction(1, new List<GooglePlayReceipt>());
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        mStoreController = controller;
        mStoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed : " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product product = e.purchasedProduct;
        List<GooglePlayReceipt> receipts = new List<GooglePlayReceipt>();
        receipts.Add(new GooglePlayReceipt(product.definition.id, product.transactionID, Application.identifier, product.transactionID, DateTime.Now, GooglePurchaseState.Purchased));
        mPurchaseResultAction(0, receipts);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("OnPurchaseFailed : " + product.definition.id + " " + reason);
        mPurchaseResultAction(1, new List<GooglePlayReceipt>());
    }

    /// <summary>
    /// Sends a purchase's receipt ({"pid", "recpt"}) to the server and calls accepted once the
    /// server has taken it; if it has not, the loading indicator the caller showed is hidden.
    /// </summary>
    public void SendRecpt(int purchasetype, JObject data, Action accepted)
    {
        WWWForm form = new WWWForm();
        form.AddField("purchasetype", purchasetype);
        form.AddField("pid", data["pid"].Value<string>());
        form.AddField("recpt", data["recpt"].Value<string>());
        StartCoroutine(Post_Http("receipt", form, (json) =>
        {
            if (json != null)
            {
                accepted();
            }
            else
            {
                TorusNetworkManager.instance.ShowLoadingIndicator(false);
            }
        }));
    }

    /// <summary>
    /// Asks the server to grant a product: calls back 0 once it has, with the new balances in the
    /// user's info, or 1 when it has not (the balance is short, or no receipt was sent for it).
    /// </summary>
    public void SendRequestProduct(string productID, Action<int> result)
    {
        WWWForm form = new WWWForm();
        form.AddField("pid", productID);
        StartCoroutine(Post_Http("product", form, (json) =>
        {
            if (json == null)
            {
                result(1);
                return;
            }
            TorusNetworkManager.instance.mUserInfo.SetData(json["result"].Value<JObject>());
            result(0);
        }));
    }

    /// <summary>
    /// Posts to {server}/user/{guid}/{path} and answers the reply, or null after an error or a
    /// result code other than 20000.
    /// </summary>
    IEnumerator Post_Http(string path, WWWForm form, Action<JObject> answer)
    {
        string url = string.Format("{0}/user/{1}/{2}", SaveDataManager.getInstance().BaseUrl2, TorusGoogleManager.instance.GetUserGUID(), path);
        using (UnityWebRequest webRequest = UnityWebRequest.Post(url, form))
        {
            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Debug.Log(webRequest.error);
                answer(null);
            }
            else
            {
                Debug.Log(webRequest.downloadHandler.text);
                JObject json = JObject.Parse(webRequest.downloadHandler.text);
                answer(json["result_code"].Value<int>() == 20000 ? json : null);
            }
        }
    }
}
