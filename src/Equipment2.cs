/*
 * Builds an inventory screen that checks the saved gun, grenade, melee and skin choices against
 * what the shop reports as purchased, then lists the owned items of one category as cloned rows.
 * OnEnable runs FirstEquipmentCheck before GenerateEquipmentList, so each slot shows a purchased
 * item, or the shop default (which is also saved back), before the list appears. Clicking a slot
 * switches mItemType and rebuilds the rows. Clicking a row opens mEquipPopup, whose equip callback
 * writes the choice to SaveDataManager, updates the slot and rebuilds again. A separate
 * index-based path (GetCount, EquipItemPage, EquipItem) lays all four Resources folders out in one
 * flat index range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Inventory screen. It shows the equipped gun, grenade, melee weapon and skin in four slots, and
/// lists the owned items of the category held in mItemType. Equipping an item writes straight to
/// SaveDataManager.
/// </summary>
public class Equipment2 : MonoBehaviour
{
  /// <summary>
  /// Gauge denominators for EquipItemPage. A stat divided by its MAX gives a 0..1 fill. MAX_RPM
  /// works the other way round: it is divided by the shot delay, so a shorter delay fills more.
  /// </summary>
  private static float MAX_DAMAGE = 100f;
  private static float MAX_RPM = 0.03f;
  private static float MAX_ROUNDS = 100f;
  private static float MAX_RECOIL = 10f;
  /// <summary>
  /// The category the item list shows. The slot listeners set it and EquipmentList branches on it.
  /// Until a slot is clicked it holds WEAPONTYPE's default value.
  /// </summary>
  private WEAPONTYPE mItemType;
  public GameObject Shop;
  public Transform Item_Parent;
  /// <summary>
  /// Row template, cloned once per owned item. The category's showcase component is added to each
  /// clone at runtime.
  /// </summary>
  public GameObject Item;
  /// <summary>
  /// Detail panel that EquipItemPage activates.
  /// </summary>
  public GameObject Equipt;
  public Button Equip;
  public Button Reset;
  public Button Shop_Obj;
  /// <summary>
  /// Rows created by EquipmentList. This list is the only record of them, so DeleteEquipmentList
  /// can destroy every row before a rebuild.
  /// </summary>
  private List<GameObject> Item_List;
  /// <summary>
  /// Set by EquipItemPage and read by EquipItem, which uses the index range to pick the
  /// SaveDataManager setter that receives selectedWeaponName.
  /// </summary>
  private int selectedWeaponIndex;
  private string selectedWeaponName;
  /// <summary>
  /// Filled only by GetCount. LIMIT_COUNT, LIMIT_MELEE_COUNT and LIMIT_SKIN_COUNT are the first
  /// flat indices of grenades, melee and skins.
  /// </summary>
  private int MAX_COUNT;
  private int LIMIT_SKIN_COUNT;
  private int LIMIT_MELEE_COUNT;
  private int LIMIT_COUNT;
  private int GunCount;
  private int GrenadeCount;
  private int MeleeCount;
  private int SkinCount;
  public Button Btn_Character;
  public Button Btn_Gun;
  public Button Btn_Melee;
  public Button Btn_Grenade;
  public InventoryCurrentEquipment mCurrentEquip_Gun;
  public InventoryCurrentEquipment mCurrentEquip_Grenade;
  public InventoryCurrentEquipment mCurrentEquip_Melee;
  public InventoryCurrentEquipment mCurrentEquip_Character;
  public Inventory_EquipPopup mEquipPopup;
  public Text mName;
  public Text mDiscription;
  public Image mShopImg;
  public Image mDamage_Gauge;
  public Image mRpm_Gauge;
  public Image mRounds_Gauge;
  public Image mRecoil_Gauge;
  public Image mTime_Gauge;
  /// <summary>
  /// Read only by the Shop_Obj handler. HideInInspector keeps it off the Inspector while leaving it
  /// public.
  /// </summary>
  [HideInInspector] public bool isWaitRoom;

  private void Awake()
  {
    // Created in Awake because Unity calls OnEnable before Start, and OnEnable's
    // GenerateEquipmentList already adds rows to this list.
    Item_List = new List<GameObject>();
  }

  private void Start()
  {
    // Removing runtime listeners first means one click runs ResetData once, even if a handler was
    // added before.
    Reset.onClick.RemoveAllListeners();
    Reset.onClick.AddListener(() =>
    {
      SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
      ResetData();
    });

    Shop_Obj.onClick.RemoveAllListeners();
    Shop_Obj.onClick.AddListener(() =>
    {
      SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
      // Acts only while the shop is hidden. Both branches put the shop under this screen's parent,
      // show it and deactivate this screen. That deactivation runs OnDisable, which destroys the
      // rows.
      if (Shop.activeSelf == false)
      {
        if (isWaitRoom)
        {
          Shop.transform.SetParent(transform.parent);
          Shop.SetActive(true);
          gameObject.SetActive(false);
        }
        else
        {
          Shop.transform.SetParent(transform.parent);
          Shop.SetActive(true);
          gameObject.SetActive(false);
        }
      }
    });

    // Each equipped slot doubles as a category tab. It switches mItemType and rebuilds the list for
    // that category.
    mCurrentEquip_Character.AddButtonListener(() =>
    {
      SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
      mItemType = WEAPONTYPE.CHARACTER;
      GenerateEquipmentList();
    });

    mCurrentEquip_Gun.AddButtonListener(() =>
    {
      SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
      mItemType = WEAPONTYPE.GUN;
      GenerateEquipmentList();
    });

    mCurrentEquip_Grenade.AddButtonListener(() =>
    {
      SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
      mItemType = WEAPONTYPE.GRENADE;
      GenerateEquipmentList();
    });

    mCurrentEquip_Melee.AddButtonListener(() =>
    {
      SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
      mItemType = WEAPONTYPE.MELEE;
      GenerateEquipmentList();
    });
  }

  private void Update()
  {
  }

  private void OnEnable()
  {
    // Runs before the list is built, so the slots show purchased items and the saved choices are
    // corrected before any row or popup reads them.
    FirstEquipmentCheck();
    GenerateEquipmentList();
  }

  private void OnDisable()
  {
    // Destroys the rows and closes an open popup, so the next OnEnable starts with no rows and no
    // popup left from this visit.
    DeleteEquipmentList();
    if (mEquipPopup.gameObject.activeSelf)
    {
      mEquipPopup.gameObject.SetActive(false);
    }
  }

  public void GenerateEquipmentList()
  {
    // Deleting before building keeps Item_List from piling up rows. Each equip callback calls this
    // again, which also destroys the row that was just clicked.
    DeleteEquipmentList();
    EquipmentList();
  }

  private void DeleteEquipmentList()
  {
    if (Item_List == null)
      return;
    for (int index = 0; index < Item_List.Count; ++index)
      UnityEngine.Object.Destroy(Item_List[index].gameObject);
    // Clearing makes the next build start at index 0, which the index-based handlers rely on.
    Item_List.Clear();
  }

  private void OnEquipPopup(ItemShowcase_Equipment showcase, string description)
  {
    // The popup gets the clicked row and its description before it is shown, so its content is set
    // when it becomes active.
    mEquipPopup.SetPurchaseData(showcase, description);
    mEquipPopup.gameObject.SetActive(true);
  }

  private void FirstEquipmentCheck()
  {
    // Resizes the grenade and melee slot images each time the screen opens. The gun and skin slots
    // keep their layout sizes.
    mCurrentEquip_Grenade.mItemImage.rectTransform.sizeDelta = new Vector2(44f, 63.25f);
    mCurrentEquip_Melee.mItemImage.rectTransform.sizeDelta = new Vector2(134f, 34f);

    // Same pattern for each category. Find the saved id among all ids. If it is purchased, show it
    // in the slot. If not, show the shop default and overwrite the save with it. Example: the
    // saved gun X is listed but not purchased, so the slot shows Default_Gun and
    // SetWeaponEquipment(Default_Gun) runs. If the saved id matches no entry, the loop ends
    // without touching the slot or the save.
    List<string> allGun = GunManager.getInstance().GetAllGun();
    for (int index = 0; index < allGun.Count; ++index)
    {
      if (SaveDataManager.getInstance().GetWeaponEquipment().CompareTo(allGun[index]) == 0)
      {
        if (ShopManager.instance.GetisPurchased(allGun[index]))
        {
          BaseGun2 gun = GunManager.getInstance().GetGun(allGun[index]);
          mCurrentEquip_Gun.SetData(gun.mGunName, gun.mShopImage, allGun[index]);
        }
        else
        {
          BaseGun2 gun = GunManager.getInstance().GetGun(ShopManager.instance.Default_Gun);
          mCurrentEquip_Gun.SetData(gun.mGunName, gun.mShopImage, ShopManager.instance.Default_Gun);
          SaveDataManager.getInstance().SetWeaponEquipment(ShopManager.instance.Default_Gun);
        }

        // Stops at the first id equal to the saved one.
        break;
      }
    }


    // Same check as for guns, against the saved grenade.
    List<string> allGrenade = GrenadeManager.getInstance().GetAllGrenade();
    for (int index = 0; index < allGrenade.Count; ++index)
    {
      if (SaveDataManager.getInstance().GetGrenadeEquipment().CompareTo(allGrenade[index]) == 0)
      {
        if (ShopManager.instance.GetisPurchased(allGrenade[index]))
        {
          BaseGrenade2 grenade = GrenadeManager.getInstance().GetGrenade(allGrenade[index]);
          mCurrentEquip_Grenade.SetData(grenade.mGrenadeName, grenade.mShopImage, allGrenade[index]);
        }
        else
        {
          BaseGrenade2 grenade = GrenadeManager.getInstance().GetGrenade(ShopManager.instance.Default_Grenade);
          mCurrentEquip_Grenade.SetData(grenade.mGrenadeName, grenade.mShopImage, ShopManager.instance.Default_Grenade);
          SaveDataManager.getInstance().SetGrenadeEquipment(ShopManager.instance.Default_Grenade);
        }

        break;
      }
    }

    // Same check against the saved melee weapon.
    List<string> allMelees = MeleeManager.getInstance().GetAllMelee();
    for (int index = 0; index < allMelees.Count; ++index)
    {
      if (SaveDataManager.getInstance().GetMeleeEquipment().CompareTo(allMelees[index]) == 0)
      {
        if (ShopManager.instance.GetisPurchased(allMelees[index]))
        {
          BaseMelee melee = MeleeManager.getInstance().GetMelee(allMelees[index]);
          mCurrentEquip_Melee.SetData(melee.mName, melee.mShopImage, allMelees[index]);
        }
        else
        {
          BaseMelee melee = MeleeManager.getInstance().GetMelee(ShopManager.instance.Default_Melee);
          mCurrentEquip_Melee.SetData(melee.mName, melee.mShopImage, ShopManager.instance.Default_Melee);
          SaveDataManager.getInstance().SetMeleeEquipment(ShopManager.instance.Default_Melee);
        }

        break;
      }
    }

    // Same check against the saved skin. The slot shows mInvenImage rather than the shop image.
    List<string> AllCharacterSkin = CharacterSkinManager.getInstance().GetAllCharacterSkin();
    for (int index = 0; index < AllCharacterSkin.Count; ++index)
    {
      if (SaveDataManager.getInstance().GetSkinEquipment().CompareTo(AllCharacterSkin[index]) == 0)
      {
        if (ShopManager.instance.GetisPurchased(AllCharacterSkin[index]))
        {
          CharacterSkin skin = CharacterSkinManager.getInstance().GetCharacterSkin(AllCharacterSkin[index]);
          mCurrentEquip_Character.SetData(skin.mName, skin.mInvenImage, AllCharacterSkin[index]);
        }
        else
        {
          CharacterSkin skin = CharacterSkinManager.getInstance().GetCharacterSkin(ShopManager.instance.Default_CharacterSkin);
          mCurrentEquip_Character.SetData(skin.mName, skin.mInvenImage, ShopManager.instance.Default_CharacterSkin);
          SaveDataManager.getInstance().SetSkinEquipment(ShopManager.instance.Default_CharacterSkin);
        }

        break;
      }
    }
  }

  private void EquipmentList()
  {
    // Each branch lists only purchased items, in the order the manager returns them. The row gets
    // the showcase type of its category.
    if (mItemType == WEAPONTYPE.GUN)
    {
      List<string> allGun = GunManager.getInstance().GetAllGun();
      for (int index = 0; index < allGun.Count; ++index)
      {
        if (ShopManager.instance.GetisPurchased(allGun[index]) == true)
        {
          GameObject itemObject =
            UnityEngine.Object.Instantiate(Item, Vector3.zero, Quaternion.Euler(Vector3.zero)); // vector.zero
          // Kept local: the row sits at Item_Parent's origin with its template's scale.
          itemObject.transform.SetParent(Item_Parent, false);
          ItemShowcase_Equipment_Gun gunShowcase = itemObject.AddComponent<ItemShowcase_Equipment_Gun>();

          BaseGun2 gun = GunManager.getInstance().GetGun(allGun[index]);
          gunShowcase.SetImage(gun.mShopImage);
          // Row data comes from the item's scriptable as JSON. The equip callback later reads the
          // row's uuid from the showcase to save it.
          gunShowcase.SetData(GunManager.getInstance().GetGunScriptable(allGun[index]).GetInventoryDataToJson());

          // The popup is shared, so each click sets it up again: the image size for this category,
          // the equip callback, and whether the button shows the already-equipped image.
          gunShowcase.InitListener(() =>
          {
            // Popup image sizes per category are 413x127 for guns, 117x168 for grenades, 268x68
            // for melee and 431x201 for skins.
            mEquipPopup.SetItemImageSize(new Vector2(413f, 127f));
            // Equipping saves the uuid, copies the row into the gun slot and rebuilds the list.
            mEquipPopup.EquipButtonResultListener(() =>
            {
              SaveDataManager.getInstance().SetWeaponEquipment(gunShowcase.uuid);
              mCurrentEquip_Gun.SetData(gunShowcase);
              GenerateEquipmentList();
            });
            // The button shows the equipped state when this row's uuid equals the saved gun.
            if (SaveDataManager.getInstance().GetWeaponEquipment().CompareTo(gunShowcase.uuid) == 0)
            {
              mEquipPopup.SetButtonImage(true);
            }
            else
            {
              mEquipPopup.SetButtonImage(false);
            }

            OnEquipPopup(gunShowcase, gun.mShopDescription);
          });

          Item_List.Add(gunShowcase.gameObject);
        }
      }
    }
    else if (mItemType == WEAPONTYPE.GRENADE)
    {
      List<string> allGrenade = GrenadeManager.getInstance().GetAllGrenade();
      for (int index = 0; index < allGrenade.Count; ++index)
      {
        if (ShopManager.instance.GetisPurchased(allGrenade[index]) == true)
        {
          GameObject itemObject =
            UnityEngine.Object.Instantiate(Item, Vector3.zero, Quaternion.Euler(Vector3.zero)); // vector.zero
          itemObject.transform.SetParent(Item_Parent, false);
          ItemShowcase_Equipment_Grenade grenadeShowcase = itemObject.AddComponent<ItemShowcase_Equipment_Grenade>();

          BaseGrenade2 grenade = GrenadeManager.getInstance().GetGrenade(allGrenade[index]);
          grenadeShowcase.SetImage(grenade.mShopImage);
          grenadeShowcase.SetData(GrenadeManager.getInstance().GetGrenadeScriptable(allGrenade[index]).GetInventoryDataToJson());

          grenadeShowcase.InitListener(() =>
          {
            mEquipPopup.SetItemImageSize(new Vector2(117f, 168f));
            mEquipPopup.EquipButtonResultListener(() =>
            {
              SaveDataManager.getInstance().SetGrenadeEquipment(grenadeShowcase.uuid);
              mCurrentEquip_Grenade.SetData(grenadeShowcase);
              GenerateEquipmentList();
            });
            if (SaveDataManager.getInstance().GetGrenadeEquipment().CompareTo(grenadeShowcase.uuid) == 0)
            {
              mEquipPopup.SetButtonImage(true);
            }
            else
            {
              mEquipPopup.SetButtonImage(false);
            }

            OnEquipPopup(grenadeShowcase, grenade.mShopDescription);
          });

          Item_List.Add(grenadeShowcase.gameObject);
        }
      }
    }
    else if (mItemType == WEAPONTYPE.MELEE)
    {
      List<string> allMelee = MeleeManager.getInstance().GetAllMelee();
      for (int index = 0; index < allMelee.Count; ++index)
      {
        if (ShopManager.instance.GetisPurchased(allMelee[index]) == true)
        {
          GameObject itemObject =
            UnityEngine.Object.Instantiate(Item, Vector3.zero, Quaternion.Euler(Vector3.zero)); // vector.zero
          itemObject.transform.SetParent(Item_Parent, false);
          ItemShowcase_Equipment_Melee meleeShowcase = itemObject.AddComponent<ItemShowcase_Equipment_Melee>();

          BaseMelee melee = MeleeManager.getInstance().GetMelee(allMelee[index]);
          meleeShowcase.SetImage(melee.mShopImage);
          meleeShowcase.SetData(MeleeManager.getInstance().GetMeleeScriptable(allMelee[index]).GetInventoryDataToJson());

          meleeShowcase.InitListener(() =>
          {
            mEquipPopup.SetItemImageSize(new Vector2(268f, 68f));
            mEquipPopup.EquipButtonResultListener(() =>
            {
              SaveDataManager.getInstance().SetMeleeEquipment(meleeShowcase.uuid);
              mCurrentEquip_Melee.SetData(meleeShowcase);
              GenerateEquipmentList();
            });
            if (SaveDataManager.getInstance().GetMeleeEquipment().CompareTo(meleeShowcase.uuid) == 0)
            {
              mEquipPopup.SetButtonImage(true);
            }
            else
            {
              mEquipPopup.SetButtonImage(false);
            }

            OnEquipPopup(meleeShowcase, melee.mShopDescription);
          });

          Item_List.Add(meleeShowcase.gameObject);
        }
      }
    }
    else if (mItemType == WEAPONTYPE.CHARACTER)
    {
      List<string> AllCharacterSkin = CharacterSkinManager.getInstance().GetAllCharacterSkin();
      for (int index = 0; index < AllCharacterSkin.Count; ++index)
      {
        if (ShopManager.instance.GetisPurchased(AllCharacterSkin[index]) == true)
        {
          GameObject itemObject =
            UnityEngine.Object.Instantiate(Item, Vector3.zero, Quaternion.Euler(Vector3.zero)); // vector.zero
          itemObject.transform.SetParent(Item_Parent, false);
          ItemShowcase_Equipment_CharacterSkin characterskinShowcase =
            itemObject.AddComponent<ItemShowcase_Equipment_CharacterSkin>();

          CharacterSkin characterskin = CharacterSkinManager.getInstance().GetCharacterSkin(AllCharacterSkin[index]);
          // Skins carry two sprites. The inventory image goes to the equip image and the shop
          // image to the row image.
          characterskinShowcase.SetEquipImage(characterskin.mInvenImage);
          characterskinShowcase.SetImage(characterskin.mShopImage);
          characterskinShowcase.SetData(CharacterSkinManager.getInstance().GetCharacterSkinScriptable(AllCharacterSkin[index])
            .GetInventoryDataToJson());
          characterskinShowcase.InitListener(() =>
          {
            mEquipPopup.SetItemImageSize(new Vector2(431f, 201f));
            mEquipPopup.EquipButtonResultListener(() =>
            {
              SaveDataManager.getInstance().SetSkinEquipment(characterskinShowcase.uuid);
              mCurrentEquip_Character.SetData(characterskinShowcase);
              GenerateEquipmentList();
            });
            if (SaveDataManager.getInstance().GetSkinEquipment().CompareTo(characterskinShowcase.uuid) == 0)
            {
              mEquipPopup.SetButtonImage(true);
            }
            else
            {
              mEquipPopup.SetButtonImage(false);
            }

            OnEquipPopup(characterskinShowcase, characterskin.mShopDescription);
          });

          Item_List.Add(characterskinShowcase.gameObject);
        }
      }
    }
  }

  private void EquipmentAddListener()
  {
    if (Item_List.Count > 0)
    {
      for (int i = 0; i < Item_List.Count; i++)
      {
        // Each closure needs its own copy of the index. C# for-loops share one variable, so
        // capturing i directly would give every handler the final value, Item_List.Count. Every
        // row must also have a Button component.
        int index = i;

        // Removing first keeps repeat calls from stacking handlers on the same row.
        Item_List[i].GetComponent<Button>().onClick.RemoveAllListeners();
        Item_List[i].GetComponent<Button>().onClick.AddListener(() =>
        {
          SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
          EquipItemPage(index);
        });
      }
    }
  }

  /// <summary>
  /// Loads the asset at its position within its category from Resources and fills the detail panel.
  /// Precondition: GetCount has set the LIMIT_ boundaries. While they are all 0, every index
  /// reaches the skin branch. With boundaries 5, 8 and 12, index 9 loads Prefabs/Melee/1.
  /// </summary>
  private void EquipItemPage(int _index)
  {
    if (_index < LIMIT_COUNT)
    {
      BaseGun2 gun = Resources.Load<BaseGun2>("Prefabs/Gun2/" + _index);

      Equipt.SetActive(true);

      mName.text = gun.mGunName;
      mDiscription.text = gun.mShopDescription;
      mShopImg.sprite = gun.mShopImage;
      mShopImg.GetComponent<RectTransform>().sizeDelta = new Vector2(413, 127);

      // Example: mAtk 20 with 3 lines gives 60/100 = 0.6, and a delay of 0.06 gives 0.03/0.06 =
      // 0.5 on the rate gauge. Image.fillAmount clamps results above 1.
      mDamage_Gauge.fillAmount = gun.mAtk * gun.mOneShootLineCount / MAX_DAMAGE;
      mRpm_Gauge.fillAmount = MAX_RPM / gun.mOneShootDelay;
      mRounds_Gauge.fillAmount = gun.mOneMagazineCapacity / MAX_ROUNDS;
      mRecoil_Gauge.fillAmount = gun.mShootAngle / MAX_RECOIL;
      mTime_Gauge.fillAmount = 0;
      selectedWeaponIndex = _index;
      selectedWeaponName = gun.uuid;
    }
    else if (LIMIT_COUNT <= _index && _index < LIMIT_MELEE_COUNT)
    {
      BaseGrenade2 grenade = Resources.Load<BaseGrenade2>("Prefabs/Grenade/" + (_index - LIMIT_COUNT));

      Equipt.SetActive(true);

      mName.text = grenade.mGrenadeName;
      mDiscription.text = grenade.mShopDescription;
      mShopImg.sprite = grenade.mShopImage;
      mShopImg.GetComponent<RectTransform>().sizeDelta = new Vector2(117, 168);

      mDamage_Gauge.fillAmount = 0;
      mRpm_Gauge.fillAmount = 0;
      mRounds_Gauge.fillAmount = 0;
      mRecoil_Gauge.fillAmount = 0;
      mTime_Gauge.fillAmount = 0;
      selectedWeaponIndex = _index;
      // Grenade and melee names come from the first child Text of the row. So _index must also be
      // a valid Item_List position with such a child.
      selectedWeaponName = Item_List[_index].transform.GetChild(0).GetComponent<Text>().text;
    }
    else if (LIMIT_MELEE_COUNT <= _index && _index < LIMIT_SKIN_COUNT)
    {
      BaseMelee melee = Resources.Load<BaseMelee>("Prefabs/Melee/" + (_index - LIMIT_MELEE_COUNT));

      Equipt.SetActive(true);

      mName.text = melee.mName;
      mDiscription.text = melee.mShopDescription;
      mShopImg.sprite = melee.mShopImage;
      mShopImg.GetComponent<RectTransform>().sizeDelta = new Vector2(134, 34);

      // Damage 75 fills 75/150 = 0.5. A delay of 0.2 gives 0.1/0.2 = 0.5. A zero delay counts as
      // the fastest rate and fills the gauge fully.
      mDamage_Gauge.fillAmount = melee.mDamage / 150f;
      if (melee.mDelay == 0)
      {
        mRpm_Gauge.fillAmount = 1;
      }
      else
      {
        mRpm_Gauge.fillAmount = 0.1f / melee.mDelay;
      }

      mRounds_Gauge.fillAmount = 0;
      mRecoil_Gauge.fillAmount = 0;
      mTime_Gauge.fillAmount = 0;
      selectedWeaponIndex = _index;
      selectedWeaponName = Item_List[_index].transform.GetChild(0).GetComponent<Text>().text;
      
    }
    else
    {
      CharacterSkin characterskin = Resources.Load<CharacterSkin>("Prefabs/CharacterSkin/" + (_index - LIMIT_SKIN_COUNT));

      Equipt.SetActive(true);

      mName.text = characterskin.mName;
      mDiscription.text = characterskin.mShopDescription;
      mShopImg.sprite = characterskin.mShopImage;
      mShopImg.GetComponent<RectTransform>().sizeDelta = new Vector2(431, 201);

      selectedWeaponIndex = _index;
      // What EquipItem saves depends on the category: mImageName for skins, uuid for guns, and the
      // row label for grenades and melee.
      selectedWeaponName = characterskin.mImageName;
    }
  }

  private void EquipItem()
  {
    // Uses the same index ranges as EquipItemPage.
    if (selectedWeaponIndex < LIMIT_COUNT)
    {
      SaveDataManager.getInstance().SetWeaponEquipment(selectedWeaponName);
    }
    else if (LIMIT_COUNT <= selectedWeaponIndex && selectedWeaponIndex < LIMIT_MELEE_COUNT)
    {
      SaveDataManager.getInstance().SetGrenadeEquipment(selectedWeaponName);
    }
    else if (LIMIT_MELEE_COUNT <= selectedWeaponIndex && selectedWeaponIndex < LIMIT_SKIN_COUNT)
    {
      SaveDataManager.getInstance().SetMeleeEquipment(selectedWeaponName);
    }
    else
    {
      SaveDataManager.getInstance().SetSkinEquipment(selectedWeaponName);
    }
  }

  private void ResetData()
  {
    // Resets the save first, then reruns the slot check and the list build so the screen shows the
    // reset state. FirstEquipmentCheck may write defaults back to the save.
    SaveDataManager.getInstance().ResetSaveData();
    FirstEquipmentCheck();
    GenerateEquipmentList();
  }

  /// <summary>
  /// Writes into a category button by child position. Child 0's Text gets the name and child 1's
  /// Image the sprite; for the character button the sprite goes to its own Image instead. The fill
  /// goes to the first child of child 2. Reordering those children breaks these lookups.
  /// </summary>
  private void RefreshEquipmentStatus(WEAPONTYPE _type, string _name, Sprite _img, float _amount)
  {
    if (_type == WEAPONTYPE.CHARACTER)
    {
      Btn_Character.transform.GetChild(0).GetComponent<Text>().text = _name;
      Btn_Character.GetComponent<Image>().sprite = _img;
      Btn_Character.transform.GetChild(2).transform.GetChild(0).GetComponent<Image>().fillAmount = _amount;
    }
    else if (_type == WEAPONTYPE.GUN)
    {
      Btn_Gun.transform.GetChild(0).GetComponent<Text>().text = _name;
      Btn_Gun.transform.GetChild(1).GetComponent<Image>().sprite = _img;
      Btn_Gun.transform.GetChild(2).transform.GetChild(0).GetComponent<Image>().fillAmount = _amount;
    }
    else if (_type == WEAPONTYPE.GRENADE)
    {
      Btn_Grenade.transform.GetChild(0).GetComponent<Text>().text = _name;
      Btn_Grenade.transform.GetChild(1).GetComponent<Image>().sprite = _img;
      // GetComponentInChildren checks the object itself first, so this resizes child 1's own
      // RectTransform.
      Btn_Grenade.transform.GetChild(1).GetComponentInChildren<RectTransform>().sizeDelta = new Vector2(44f, 63.25f);
      Btn_Grenade.transform.GetChild(2).transform.GetChild(0).GetComponent<Image>().fillAmount = _amount;
    }
    else if (_type == WEAPONTYPE.MELEE)
    {
      Btn_Melee.transform.GetChild(0).GetComponent<Text>().text = _name;
      Btn_Melee.transform.GetChild(1).GetComponent<Image>().sprite = _img;
      Btn_Melee.transform.GetChild(1).GetComponentInChildren<RectTransform>().sizeDelta = new Vector2(44, 63.25f);
      Btn_Melee.transform.GetChild(2).transform.GetChild(0).GetComponent<Image>().fillAmount = _amount;
    }
  }

  /// <summary>
  /// Counts what Resources.LoadAll returns for each folder and lays the categories end to end in
  /// one index range. Example: 5 guns, 3 grenades, 4 melee and 2 skins give MAX_COUNT 14,
  /// LIMIT_SKIN_COUNT 12, LIMIT_MELEE_COUNT 8 and LIMIT_COUNT 5. Guns are then 0-4, grenades 5-7,
  /// melee 8-11 and skins 12-13.
  /// </summary>
  private void GetCount()
  {
    GunCount = Resources.LoadAll("Prefabs/Gun2").Length;
    GrenadeCount = Resources.LoadAll("Prefabs/Grenade").Length;
    MeleeCount = Resources.LoadAll("Prefabs/Melee").Length;
    SkinCount = Resources.LoadAll("Prefabs/CharacterSkin").Length;

    MAX_COUNT = GunCount + GrenadeCount + MeleeCount + SkinCount;

    LIMIT_SKIN_COUNT = MAX_COUNT - SkinCount;
    LIMIT_MELEE_COUNT = LIMIT_SKIN_COUNT - MeleeCount;
    LIMIT_COUNT = LIMIT_MELEE_COUNT - GrenadeCount;
  }
}
