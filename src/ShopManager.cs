/*
 * Keeps the player's owned shop items in memory, keyed by item id, each paired with an
 * ItemDateTime whose expiry of DateTime.MinValue means the item never expires.
 * GetPurchasedItemsFromNetwork starts a coroutine that fetches the user's item list over HTTP,
 * stores the server's current time on TorusNetworkManager, and feeds every returned item through
 * DoPurchaseItem before calling back with 0. Failed requests are retried after a short random
 * delay, and after five failures a popup offers to start over. Awake must run before any lookup,
 * because it publishes the static instance and creates the dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ItemDateTime
{
    public ItemDateTime( DateTime expir , DateTime pur )
    {
        this.ExpiredTime = expir;
        this.PurchaseTime = pur;
    }


    /// <summary>
    /// Returns the share of the purchase period still left: bought at day 0, expiring at day 10 and
    /// checked at day 7.5 gives 2.5/10 = 0.25. It goes negative once expired, and equal purchase
    /// and expiry times make the division infinite or NaN rather than throwing.
    /// </summary>
    public float DayRatio( DateTime currentDate )
    {
        if( ExpiredTime == DateTime.MinValue )
            return 1.0f;

        TimeSpan ts = ExpiredTime.Subtract(PurchaseTime);
        TimeSpan ts2 = ExpiredTime.Subtract(currentDate);
        return (float) ( ts2.TotalSeconds / ts.TotalSeconds);
    }

    public bool isInfinity()
    {
        if( ExpiredTime == DateTime.MinValue )
            return true;

        return false;
    }

    /// <summary>
    /// Does not check the MinValue sentinel, so for a never-expiring item the span is hugely
    /// negative; test isInfinity first.
    /// </summary>
    public TimeSpan DayRemain( DateTime currentDate )
    {
        return ExpiredTime.Subtract( currentDate );
    }
    
    public DateTime ExpiredTime;
    public DateTime PurchaseTime;
}

public class ShopManager : MonoBehaviour
{
    public static ShopManager instance;

    [HideInInspector]
    public string Default_Gun = "AB349509-E054-4CAB-B042-B0AFF452E040";

    [HideInInspector]
    public string Default_Grenade = "CCC569F7-E37B-477B-8AF8-D1E27E013683";

    [HideInInspector]
    public string Default_Melee = "100C3A11-EC33-4D49-959C-0EEB524E910A";

    [HideInInspector]
    public string Default_CharacterSkin = "C5C9F22E-5263-441B-9D73-19EADB856DE1";

    public Dictionary<string,ItemDateTime> mPurchasedItemDic;

    public Text mText_Jewel;

    public Text mText_Gold;

    public void RefreshGoldNJewel()
    {
        // The "#,##0" format groups thousands with the current culture's separator, for example
        // 1234567 becomes 1,234,567.
        mText_Jewel.text = TorusNetworkManager.instance.mUserInfo.userCash.ToString("#,##0");

        mText_Gold.text = TorusNetworkManager.instance.mUserInfo.userCoin.ToString("#,##0");
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;
        // Without this every lookup below throws, since the dictionary starts out null.
        mPurchasedItemDic = new Dictionary<string,ItemDateTime>();
    }


    public void DoPurchaseItem(string key , System.DateTime expiredTime , System.DateTime purchaseTime )
    {
        Debug.Log( "Purchase Expire : "+  expiredTime);
        // Existing entries are updated in place, so an ItemDateTime already handed out by
        // GetisPurchasedExpiredTime sees the new times.
        if( mPurchasedItemDic.ContainsKey( key ) )
        {
            mPurchasedItemDic[key].ExpiredTime = expiredTime;
            mPurchasedItemDic[key].PurchaseTime = purchaseTime;
        }
        else
        {
            mPurchasedItemDic.Add( key , new ItemDateTime(expiredTime , purchaseTime));    
        }
        
        

    }

    public bool GetisPurchased( string key )
    {
        return mPurchasedItemDic.ContainsKey( key );
    }

    public ItemDateTime GetisPurchasedExpiredTime( string key )
    {
        if( mPurchasedItemDic.ContainsKey( key ) )
        {
            return mPurchasedItemDic[key];
        }
        else
        {
            return null;    
        }
        
    }

    public void GetPurchasedItemsFromNetwork( System.Action<int> resultAction )
    {
        StartCoroutine( GetPurchasedItems_Http( 0,resultAction));
    }

    IEnumerator GetPurchasedItems_Http(int checkcount, System.Action<int> resultAction )
    {
        // Attempts 0 to 4 make requests; the fifth failure only shows a popup whose confirm
        // restarts counting from 0, and resultAction is not called until some attempt succeeds.
        if( checkcount >= 5 )
        {
            PopUpManager.instance.CreatePopUp( "상품정보를 받아오는데 실패했습니다.\r\n재시도 합니다." , true , ()=>
            {
                StartCoroutine( GetPurchasedItems_Http( 0, resultAction));        
            });
        }
        else
        {
            // A random 0.2 to 0.5 second wait spaces out consecutive attempts.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f,0.5f));

            string url = string.Format("{0}/user/{1}/item", SaveDataManager.getInstance().BaseUrl2, TorusGoogleManager.instance.GetUserGUID());
            using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
            {
                
                yield return webRequest.SendWebRequest();
                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    Debug.Log(webRequest.error);
                    // The retry runs as a nested coroutine inside this using block, so this
                    // request is disposed only after the retry chain finishes.
                    yield return GetPurchasedItems_Http(checkcount+1, resultAction);
                }
                else
                {
                    Debug.Log(webRequest.downloadHandler.text);
                    JObject sonObject = JObject.Parse(webRequest.downloadHandler.text);
                    // If the code differs, the dictionary is left as it was, yet resultAction
                    // below still receives 0.
                    if( sonObject["result_code"].Value<int>() == 20000 )
                    {
                        string currentTimeStr = sonObject["currentTime"].Value<string>();
                        Debug.Log( "currentTime : " + currentTimeStr );

                        // Server times must match this exact pattern, whatever the device culture.
                        // Any other shape throws.
                        TorusNetworkManager.instance.mCurrentTime = System.DateTime.ParseExact(currentTimeStr,"MM/dd/yyyy HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture);


                        JArray item = sonObject["result"].Value<JArray>();
                        for(int i = 0 ; i < item.Count;i++)
                        {
                            string itemId = item[i]["itemId"].Value<string>();


                            string suppliedAt = item[i]["itemSuppliedAt"].Value<string>();
                            // Supply and expiry times use the same fixed invariant pattern as
                            // currentTime.
                            System.DateTime purchaseTime = System.DateTime.ParseExact(suppliedAt,"MM/dd/yyyy HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture);

                            // A JSON null expiry is stored as DateTime.MinValue, the sentinel that
                            // ItemDateTime reads as no expiry.
                            if( item[i]["itemExpir"].Type == JTokenType.Null )
                            {
                                DoPurchaseItem( itemId , System.DateTime.MinValue, purchaseTime);
                            }
                            else
                            {
                                string itemExpir = item[i]["itemExpir"].Value<string>();            
                                System.DateTime expireTime = System.DateTime.ParseExact(itemExpir,"MM/dd/yyyy HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture);

                                DoPurchaseItem( itemId , expireTime ,purchaseTime);
                            }
                            
                        }
                        
                    }
                    resultAction.Invoke(0);
                }
                
            }   
        }
        
        
    }

    public void InitInappProduct()
    {
        
    }

    

    public void GetFreeGoldUnityAds( System.Action<int> resultAction )
    {
        UnityAds.getInstance().ShowRewardedAd( resultAction );
        
    }
}
