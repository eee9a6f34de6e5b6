using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop screen, opened from the inventory and the waiting room. Each time it opens it lays out
/// a card per catalogue item, in catalogue order (a card's click opens the purchase popup), and a
/// panel per in-app product: DIAMOND products on the gold panel, CASH products on the jewel panel.
/// The free-gold button shows a rewarded ad.
/// </summary>
public class Shop : MonoBehaviour
{
    public Transform Item_Parent;
    public GameObject Item;
    public Shop_PurchasePopup mPurchasePopup;
    public Transform mProductParent;
    public InappProductPanel_Gold mGoldPanel;
    public InappProductPanel_Jewel mJewelPanel;
    public Button mFreeGold;

    /// <summary>
    /// The cards and panels made on opening, destroyed on closing.
    /// </summary>
    private List<GameObject> mList = new List<GameObject>();

    private void Start()
    {
        mFreeGold.onClick.RemoveAllListeners();
        mFreeGold.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            ShopManager.instance.GetFreeGoldUnityAds((result) =>
            {
                // 0: the ad was watched to the end.
                if (result == 0)
                {
                    InappPurchaseManager.instance.SendRequestProduct(InappPurchaseManager.FREE_GOLD, (v) =>
                    {
                        ShopManager.instance.RefreshGoldNJewel();
                    });
                }
            });
        });
    }

    private void OnEnable()
    {
        // Popup image sizes per category as in the inventory: gun 413x127, grenade 117x168, melee
        // 268x68, skin 431x201.
        foreach (string uuid in GunManager.getInstance().GetAllGun())
        {
            BaseGun2 gun = GunManager.getInstance().GetGun(uuid);
            AddCard<ItemShowcase_Shop_Gun>(gun.mShopImage, GunManager.getInstance().GetGunScriptable(uuid).GetInventoryDataToJson(), gun.mShopDescription, new Vector2(413f, 127f));
        }
        foreach (string uuid in GrenadeManager.getInstance().GetAllGrenade())
        {
            BaseGrenade2 grenade = GrenadeManager.getInstance().GetGrenade(uuid);
            AddCard<ItemShowcase_Shop_Grenade>(grenade.mShopImage, GrenadeManager.getInstance().GetGrenadeScriptable(uuid).GetInventoryDataToJson(), grenade.mShopDescription, new Vector2(117f, 168f));
        }
        foreach (string uuid in MeleeManager.getInstance().GetAllMelee())
        {
            BaseMelee melee = MeleeManager.getInstance().GetMelee(uuid);
            AddCard<ItemShowcase_Shop_Melee>(melee.mShopImage, MeleeManager.getInstance().GetMeleeScriptable(uuid).GetInventoryDataToJson(), melee.mShopDescription, new Vector2(268f, 68f));
        }
        foreach (string uuid in CharacterSkinManager.getInstance().GetAllCharacterSkin())
        {
            CharacterSkin skin = CharacterSkinManager.getInstance().GetCharacterSkin(uuid);
            AddCard<ItemShowcase_Shop_CharacterSkin>(skin.mShopImage, CharacterSkinManager.getInstance().GetCharacterSkinScriptable(uuid).GetInventoryDataToJson(), skin.mShopDescription, new Vector2(431f, 201f))
                .SetEquipImage(skin.mInvenImage);
        }

        foreach (InappProduct product in InappPurchaseManager.instance.mProductList)
        {
            if (product.mType == PURCHASETYPE.DIAMOND)
            {
                InappProductPanel_Gold panel = Instantiate(mGoldPanel, mProductParent);
                panel.SetData(product);
                mList.Add(panel.gameObject);
            }
            else if (product.mType == PURCHASETYPE.CASH)
            {
                InappProductPanel_Jewel panel = Instantiate(mJewelPanel, mProductParent);
                panel.SetData(product);
                mList.Add(panel.gameObject);
            }
        }
    }

    private void OnDisable()
    {
        foreach (GameObject item in mList)
        {
            Destroy(item);
        }
        mList.Clear();
        mPurchasePopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// A card from the Item template: picture, the values of data, the 1-day gold price, and a click
    /// that opens the purchase popup for it.
    /// </summary>
    private T AddCard<T>(Sprite image, JObject data, string description, Vector2 size) where T : ItemShowcase_Shop
    {
        GameObject itemObject = Instantiate(Item, Vector3.zero, Quaternion.Euler(Vector3.zero));
        itemObject.transform.SetParent(Item_Parent, false);
        T showcase = itemObject.AddComponent<T>();
        showcase.SetImage(image);
        showcase.SetData(data);
        showcase.mCost.text = JObject.Parse(data["price"].Value<string>())["price"][0].ToString();
        showcase.InitListener(() =>
        {
            mPurchasePopup.SetItemImageSize(size);
            mPurchasePopup.SetPurchaseData(showcase, description);
            mPurchasePopup.gameObject.SetActive(true);
        });
        mList.Add(itemObject);
        return showcase;
    }
}
