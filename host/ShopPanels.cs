// The Main scene's inventory and shop: the InappPurchaseManager; Equipment2 (on the lobby's
// Obj_Equip) with its Item row template and equip popup; the Shop (on Obj_Shop) with the same
// template for its cards, the purchase popup with its five day toggles (1, 3, 7, 30 days, diamonds)
// and the two product panel templates. The waiting room's Room is given the same Equipment2 and
// Shop. The four slot cards, the buttons (Reset, Shop_Obj, mFreeGold) and the lists' parents are
// Fill's placeholders.
using UnityEngine;
using UnityEngine.UI;

public static class ShopPanels
{
    public static void Build(LobbyManager lobby)
    {
        Scenes.Obj("InappPurchaseManager", null, typeof(InappPurchaseManager));

        // The children ItemShowcase finds by name.
        GameObject item = Scenes.Obj("Item", null, typeof(Button));
        Scenes.Add<Text>(item, "name");
        Scenes.Add<Text>(item, "cost");
        foreach (string gauge in new[] { "dmg_gauge", "rpm_gauge", "rounds_gauge", "recoil_gauge" })
            Scenes.Add<Image>(Scenes.Obj(gauge, item), "Image");
        foreach (string image in new[] { "img_text", "status", "Image" })
            Scenes.Add<Image>(item, image);
        Engine.MakeAsset(item);

        Equipment2 equip = lobby.Obj_Equip.GetComponent<Equipment2>();
        equip.Item = item;
        equip.Shop = lobby.Obj_Shop;
        equip.mEquipPopup = Scenes.Add<Inventory_EquipPopup>(equip.gameObject, "mEquipPopup");
        equip.mEquipPopup.mEquip = Scenes.Obj("mEquip", equip.mEquipPopup.gameObject, typeof(Image), typeof(Button)).GetComponent<Button>();
        equip.mEquipPopup.mButtonSprites = new Sprite[2];
        equip.mEquipPopup.gameObject.SetActive(false);

        Shop shop = lobby.Obj_Shop.AddComponent<Shop>();
        shop.Item = item;
        Shop_PurchasePopup popup = shop.mPurchasePopup = Scenes.Add<Shop_PurchasePopup>(shop.gameObject, "mPurchasePopup");
        ToggleGroup days = popup.gameObject.AddComponent<ToggleGroup>();
        popup.mDaySelectToggles = new Toggle[5];
        popup.mDaySelectCostTexts = new Text[5];
        for (int i = 0; i < 5; i++)
        {
            popup.mDaySelectToggles[i] = Scenes.Add<Toggle>(popup.gameObject, "mDaySelectToggles" + i);
            popup.mDaySelectToggles[i].group = days;
            popup.mDaySelectCostTexts[i] = Scenes.Add<Text>(popup.mDaySelectToggles[i].gameObject, "cost");
        }
        popup.gameObject.SetActive(false);

        // The waiting room opens the same two.
        lobby.GameRoom.mEquipUIObj = equip;
        lobby.GameRoom.mShopUIObj = shop;

        // Index 0 of the ribbons is the sale ribbon, 1 the first ribbon.
        shop.mGoldPanel = Scenes.Obj("InappProductPanel_Gold", null, typeof(InappProductPanel_Gold)).GetComponent<InappProductPanel_Gold>();
        shop.mGoldPanel.mRibbonImages = new Sprite[2];
        Engine.MakeAsset(shop.mGoldPanel.gameObject);
        shop.mJewelPanel = Scenes.Obj("InappProductPanel_Jewel", null, typeof(InappProductPanel_Jewel)).GetComponent<InappProductPanel_Jewel>();
        shop.mJewelPanel.mRibbonImages = new Sprite[2];
        Engine.MakeAsset(shop.mJewelPanel.gameObject);
    }
}
