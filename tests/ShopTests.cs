// Inventory, shop, diamond and cash products, free-gold ad (jobs 24 to 27): the lobby's Equipment tab
// and the shop as the host builds them, against the server stand-in.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Covers the lobby's Equipment tab and the shop through taps on scene paths, checking balances
/// both on screen and in the server's profile. OpenInventory sets up the GAME_USER_ID player with
/// the given gold and diamonds and opens the Equipment tab; OpenShop then goes on into the shop.
/// Buy walks through card, day toggle, purchase and confirm, and Answered waits for the result
/// popup, dismisses it and checks that the loading indicator is gone. The tests span rentals, a
/// retry after failed supplies, another calendar, low balance, diamond and cash products, and the
/// free-gold ad.
/// </summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// E and S are the equipment and shop panels under the same parent.
    /// </summary>
    const string E = "LobbyScene/LobbyManager/mEquipNShopParent/Obj_Equip", S = "LobbyScene/LobbyManager/mEquipNShopParent/Obj_Shop";
    /// <summary>
    /// Item key the tests use for the M24 rows and rentals.
    /// </summary>
    const string M24 = "DB203957-2C90-42B2-8C60-0A1AA32A34EA";

    static string User => Environment.GetEnvironmentVariable("GAME_USER_ID");

    /// <summary>A known player with the given balances, in the lobby's Equipment tab.</summary>
    static void OpenInventory(int gold = 10000, int diamonds = 100)
    {
        // The nickname takes six characters of the id from index 5, so the id needs at least 11
        // characters.
        Users.Register(User, "shop" + User.Substring(5, 6));
        Users.GrantDefaults(User);
        // Balances are overwritten after the defaults are granted, so each test starts from known
        // amounts.
        Users.Update(User, p => { p.userCoin = gold; p.userCash = diamonds; });
        SaveDataManager.getInstance().SetFirstRunCheck(1);
        SceneManager.LoadNow(0);
        Until(() => LobbyManager.instance != null && LobbyManager.instance.isLobbyStart, "the lobby");
        Tap("LobbyScene/LobbyManager/Equipment");
    }

    static void OpenShop(int gold = 10000, int diamonds = 100)
    {
        OpenInventory(gold, diamonds);
        Tap(E + "/Shop_Obj");
    }

    static void Tap(string path)
    {
        Assert.True(Pointer.Click(Find(path)), path);
        Engine.Step(1f / 60f);
    }

    /// <summary>
    /// Names of the active ItemShowcase rows, in hierarchy order.
    /// </summary>
    static string[] Rows(string path) => Find(path + "/Item_Parent").GetComponentsInChildren<ItemShowcase>().Select(s => s.mName.text).ToArray();

    /// <summary>
    /// Null when no popup is shown; otherwise reads its content by path.
    /// </summary>
    static string Popup() => Shown("PopUpManager/PopUp(Clone)") ? Find<Text>("PopUpManager/PopUp(Clone)/mContent").text : null;

    static void Answered(string popup)
    {
        // Uses the popup text as the timeout message too.
        Until(() => Popup() == popup, popup);
        Engine.Step(1f / 60f);
        Tap("PopUpManager/PopUp(Clone)/Type2/mButtonConfirm_2");
        // The confirm must also clear the loading indicator.
        Assert.False(Shown("TorusNetworkManager/mLoadingIndicator"));
    }

    /// <summary>Card N (from 0) of the shop, the day toggle (0 to 3 for gold, 4 for diamonds), buy, confirm.</summary>
    static void Buy(int card, int day)
    {
        Tap(S + "/Item_Parent/Item(Clone)[" + card + "]");
        Tap(S + "/mPurchasePopup/mDaySelectToggles" + day);
        Tap(S + "/mPurchasePopup/mPurchase");
        // The Type1 button confirms the purchase prompt.
        Tap("PopUpManager/PopUp(Clone)/Type1/mButtonConfirm_1");
    }

    /// <summary>
    /// Balances as formatted on screen, with group separators such as "9,700".
    /// </summary>
    static string Gold => Find<Text>("ShopManager/mText_Gold").text;
    static string Diamonds => Find<Text>("ShopManager/mText_Jewel").text;

    [Fact]
    public void TheInventoryListsOwnedItemsEquipsOneForTheNextMatchAndResets()
    {
        // M24 is supplied before the lobby loads, so the inventory lists it beside M16.
        Users.Supply(User, M24, 1);
        OpenInventory();
        Assert.Equal(new[] { "M16", "M24" }, Rows(E));
        Tap(E + "/mCurrentEquip_Character/mButton");
        // The character slot's button switches the list to characters; the gun slot's button below
        // switches it back.
        Assert.Equal(new[] { "Default" }, Rows(E));
        Tap(E + "/mCurrentEquip_Gun/mButton");

        Tap(E + "/Item_Parent/Item(Clone)[1]");
        // A one-day item shows either one day and zero hours or zero days and 23 hours, depending
        // on how much time has passed when the text is read.
        Assert.Matches("^(1일 0|0일 23)시간 남음$", Find<Text>(E + "/mEquipPopup/mTimeRemain_Text").text);
        Tap(E + "/mEquipPopup/mEquip");
        Until(() => !Shown(E + "/mEquipPopup"), "the equip");
        Assert.Equal("M24", Find<Text>(E + "/mCurrentEquip_Gun/mNameText").text);
        // What the next match's PlayerManager reads.
        Assert.Equal(M24, SaveDataManager.getInstance().GetWeaponEquipment());

        Tap(E + "/Reset");
        Assert.Equal("M16", Find<Text>(E + "/mCurrentEquip_Gun/mNameText").text);
        // Reset puts back ShopManager's default gun, both on screen and in the saved equipment.
        Assert.Equal(ShopManager.instance.Default_Gun, SaveDataManager.getInstance().GetWeaponEquipment());
    }

    [Fact]
    public void TheShopShowsTheCatalogueAndRentsAGunForADay()
    {
        OpenShop();
        Assert.Equal(new[] { "M16", "M24", "MP5", "P92", "SCAR", "AWP", "DG", "BENELLI", "M249", "Grenade", "Flash Grenade", "Knife", "Default", "Soldier" }, Rows(S));
        // The status marker stays hidden until the item is owned.
        Assert.False(Find(S + "/Item_Parent/Item(Clone)[1]/status").activeSelf);

        Buy(1, 0);
        Answered("구매 완료.");
        // Starting from 10,000, a one-day rental on toggle 0 leaves 9,700, so it costs 300.
        Assert.Equal("9,700", Gold);
        Assert.True(Find(S + "/Item_Parent/Item(Clone)[1]/status").activeSelf);
        // About one day remains, compared to two decimal places.
        Assert.Equal(1.0, ShopManager.instance.GetisPurchasedExpiredTime(M24).DayRemain(TorusNetworkManager.instance.mCurrentTime).TotalDays, 2);

        // Equipment is tapped twice before the inventory is read again.
        Tap("LobbyScene/LobbyManager/Equipment");
        Tap("LobbyScene/LobbyManager/Equipment");
        Assert.Equal(new[] { "M16", "M24" }, Rows(E));
    }

    [Fact]
    public void RowsKeepTheirScaleUnderAScaledCanvas()
    {
        OpenInventory();
        // Halving the canvas root checks that newly made rows keep a scale of one.
        Find("LobbyScene").transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        Tap(E + "/mCurrentEquip_Gun/mButton");
        Assert.True(Find(E + "/Item_Parent/Item(Clone)").transform.localScale == Vector3.one);
        Tap(E + "/Shop_Obj");
        Assert.True(Find(S + "/Item_Parent/Item(Clone)[0]").transform.localScale == Vector3.one);
    }

    [Fact]
    public void ARetryAfterFiveFailedSuppliesBuysTheChosenDays()
    {
        OpenShop();
        string url = SaveDataManager.getInstance().BaseUrl2;
        Buy(1, 1);
        // From here supply calls go to a port nothing answers on, until the URL is restored before
        // the retry.
        SaveDataManager.getInstance().BaseUrl2 = "http://127.0.0.1:1";
        Until(() => Popup() == "상품지급에 실패했습니다.\r\n재시도 하시겠습니까?", "the retry popup");
        Assert.False(Shown("TorusNetworkManager/mLoadingIndicator"));
        SaveDataManager.getInstance().BaseUrl2 = url;
        Engine.Step(1f / 60f);
        Tap("PopUpManager/PopUp(Clone)/Type1/mButtonConfirm_1");
        Answered("구매 완료.");
        // Toggle 1 buys three days, and the retry keeps that choice.
        Assert.Equal(3.0, ShopManager.instance.GetisPurchasedExpiredTime(M24).DayRemain(TorusNetworkManager.instance.mCurrentTime).TotalDays, 2);
    }

    [Fact]
    public void ARentIsRecordedOnADeviceWithAnotherCalendar()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // ar-SA uses the Umm al-Qura calendar; the culture is restored in finally.
        CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
        try
        {
            OpenShop();
            Buy(1, 0);
            Answered("구매 완료.");
            Assert.True(ShopManager.instance.GetisPurchased(M24));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void TooLittleGoldBuysNothingAndDiamondsBuyForGood()
    {
        // 200 gold is below the 300 that one day costs in the rental test.
        OpenShop(gold: 200, diamonds: 100);
        Buy(1, 0);
        Answered("잔액 부족.");
        Assert.Equal("200", Gold);
        Assert.False(ShopManager.instance.GetisPurchased(M24));

        // Toggle 4 pays in diamonds: 100 diamonds buy card 3 for good, its expiry never comes, and
        // the card is disabled.
        Buy(3, 4);
        Answered("구매 완료.");
        Assert.Equal("0", Diamonds);
        Assert.True(ShopManager.instance.GetisPurchasedExpiredTime("9DCA9042-B721-4061-8BD9-504C6080838E").isInfinity());
        Assert.False(Find<Button>(S + "/Item_Parent/Item(Clone)[3]").interactable);
    }

    [Fact]
    public void ADiamondProductBuysItsGoldAndACashProductEndsUnpaid()
    {
        OpenShop();
        // The gold product turns 10 diamonds into 1,000 gold: 10,000 becomes 11,000 and 100
        // becomes 90.
        Tap(S + "/mProductParent/InappProductPanel_Gold(Clone)/mBtn");
        Tap("PopUpManager/PopUp(Clone)/Type1/mButtonConfirm_1");
        Answered("구매 완료.");
        Assert.Equal("11,000", Gold);
        Assert.Equal("90", Diamonds);

        Tap(S + "/mProductParent/InappProductPanel_Jewel(Clone)/mBtn");
        // An unpaid cash product shows no popup, leaves no indicator, and changes the diamonds
        // neither on screen nor in the profile.
        Engine.Run(0.5f);
        Assert.Null(Popup());
        Assert.False(Shown("TorusNetworkManager/mLoadingIndicator"));
        Assert.Equal("90", Diamonds);
        Assert.Equal(90, Users.GetProfile(User).userCash);
    }

    [Fact]
    public void ACashProductIsGrantedOnlyAgainstAPaidPurchasesReceipt()
    {
        OpenShop();
        int granted = -1;
        // Asks the server directly for diamond_100, and the callback receives 1.
        InappPurchaseManager.instance.SendRequestProduct("diamond_100", (v) => granted = v);
        Until(() => granted != -1, "the server's answer");
        Assert.Equal(1, granted);

        // With the next store purchase paid, the product grants 100 diamonds, taking 100 to 200.
        UnityPurchasing.PayNextPurchase();
        Tap(S + "/mProductParent/InappProductPanel_Jewel(Clone)/mBtn");
        Answered("구매 완료.");
        Assert.Equal("200", Diamonds);
    }

    [Fact]
    public void TheFreeGoldAdGrantsNothingWhenSkipped()
    {
        OpenShop();
        Tap(S + "/mFreeGold");
        // A skipped ad shows no popup and leaves the gold unchanged both on screen and in the
        // profile.
        Engine.Run(0.5f);
        Assert.Null(Popup());
        Assert.Equal("10,000", Gold);
        Assert.Equal(10000, Users.GetProfile(User).userCoin);
    }
}
