/*
 * Builds item cards for the shop and equipment screens from a JSON item record. SetData runs Init
 * once, which finds the shared child UI elements by name and lets the subclass fetch its status
 * image and button, then stores the record and its uuid and hands it to SetData_Real. Shop cards
 * show ownership and disable the button for owned items whose expiry is infinite, while equipment
 * cards mark the item the save data has equipped. Each concrete card sets four spec bars from its
 * own JSON keys, and some resize the image or hide the bars.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public abstract class ItemShowcase : MonoBehaviour
{
    /// <summary>
    /// Fill bars divide by these caps: a gun with atk 35 shows 35/100 = 0.35 of the attack bar.
    /// MAX_RPM is used the other way, as a numerator over shootdelay.
    /// </summary>
    protected static float MAX_DAMAGE = 100.0f;
    protected static float MAX_RPM = 0.03f;
    protected static float MAX_ROUNDS = 100.0f;
    protected static float MAX_RECOIL = 10.0f;
    /// <summary>
    /// Called from Init after the shared children are found, so overrides can rely on mName and the
    /// spec images being set.
    /// </summary>
    protected abstract void Init_Child();
    /// <summary>
    /// Receives the record after Init and the uuid assignment; each subclass reads its own key
    /// names.
    /// </summary>
    protected abstract void SetData_Real(JObject data);
    public string uuid;

    public Text mName;
    public Text mCost;
    /// <summary>
    /// Init does not look this up; it comes from the inspector or from SetImage, and subclasses
    /// that resize it need it set before SetData.
    /// </summary>
    public Image mItemImage;
    public Image mSpec_ATK;
    public Image mSpec_RPM;
    public Image mSpec_CAP;
    public Image mSpec_MaxAngle;
    public Image mSpec_Description;

    /// <summary>
    /// Optional separate sprite that InventoryCurrentEquipment prefers over the sprite on
    /// mItemImage.
    /// </summary>
    public Sprite mEquipSprite;

    public JObject mJsonData;

    private bool isInit = false;

    public virtual void Init()
    {
        // Guard so SetData can run repeatedly on a reused card without repeating the Find lookups.
        if (isInit)
        {
            return;
        }
        this.mName = this.transform.Find("name").GetComponent<Text>();
        this.mCost = this.transform.Find("cost").GetComponent<Text>();
        // Each gauge reference is the "Image" child of its gauge object; the skin cards hide that
        // parent to remove the whole gauge.
        this.mSpec_ATK = this.transform.Find("dmg_gauge").Find("Image").GetComponent<Image>();
        this.mSpec_RPM = this.transform.Find("rpm_gauge").Find("Image").GetComponent<Image>();
        this.mSpec_CAP = this.transform.Find("rounds_gauge").Find("Image").GetComponent<Image>();
        this.mSpec_MaxAngle = this.transform.Find("recoil_gauge").Find("Image").GetComponent<Image>();
        this.mSpec_Description = this.transform.Find("img_text").GetComponent<Image>();
        this.Init_Child();
        isInit = true;
    }

    public void SetEquipImage(Sprite sprite)
    {
        mEquipSprite = sprite;
    }

    public void SetImage(Sprite sprite)
    {
        // Resolves the child named "Image" on first use only, then just swaps the sprite.
        if (mItemImage == null) {
            mItemImage = this.transform.Find("Image").GetComponent<Image>();
        }
        mItemImage.sprite = sprite;
    }


    public void SetData(JObject data)
    {
        // Init must come first because SetData_Real writes to the components it looks up.
        this.Init();
        mJsonData = data;
        // Stored before SetData_Real so the subclass and later callers see the current record's
        // uuid.
        uuid = data["uuid"].Value<string>();
        SetData_Real(data);
    }
}



public abstract class ItemShowcase_Shop : ItemShowcase
{
    public Image mHasItem;
    public Button mButton;

    protected override void Init_Child()
    {
        this.mHasItem = this.transform.Find("status").GetComponent<Image>();
        // The status badge always uses the same sprite loaded from Resources; SetHasItem only
        // toggles its visibility.
        mHasItem.sprite = Resources.Load<Sprite>("ui/lobby/상점/픽토그램_보유중");
        mButton = this.GetComponent<Button>();
    }

    public void InitListener(System.Action action)
    {
        // Removing old handlers keeps one click handler when a card is reused; with a null action
        // the click sound still plays.
        this.mButton.onClick.RemoveAllListeners();
        this.mButton.onClick.AddListener(()=>{
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            if (action != null) { 
                action(); 
            }
        });
    }

    public void SetHasItem(bool b) {
        mHasItem.gameObject.SetActive(b);
    }

    public void SetIsInfinity(bool b) {
        // Passing true disables the card's button, so the card can no longer be clicked.
        mButton.interactable = !b;
    }
}

public abstract class ItemShowcase_Equipment : ItemShowcase
{
    public Image mEquipedItem;
    public Button mButton;

    protected override void Init_Child()
    {
        mEquipedItem = this.transform.Find("status").GetComponent<Image>();
        mButton = this.GetComponent<Button>();
    }

    public void InitListener(System.Action action)
    {
        this.mButton.onClick.RemoveAllListeners();
        this.mButton.onClick.AddListener(() => {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            if (action != null) { 
                action(); 
            }
        });
    }

    public void SetEquipItem(bool b)
    {
        // Shows the status badge only on the card for the equipped item.
        mEquipedItem.gameObject.SetActive(b);
    }

}


public class ItemShowcase_Shop_Gun : ItemShowcase_Shop
{
    protected override void SetData_Real(JObject data)
    {

        this.mName.text = data["gunname"].Value<string>();
        this.mSpec_ATK.fillAmount = data["atk"].Value<float>() / MAX_DAMAGE;
        // Inverse scale, so a shorter delay fills more: shootdelay 0.1 gives 0.03/0.1 = 0.3, and
        // 0.03 fills the bar completely; Image.fillAmount clamps larger results to 1.
        this.mSpec_RPM.fillAmount = MAX_RPM / data["shootdelay"].Value<float>();
        this.mSpec_CAP.fillAmount = data["one_magazine_capacity"].Value<float>() / MAX_ROUNDS;
        this.mSpec_MaxAngle.fillAmount = data["angle"].Value<float>() / MAX_RECOIL;
       
        // Owned items show the badge, and of those only items whose expiry reports infinity also
        // get their button disabled.
        if (ShopManager.instance.GetisPurchased(data["uuid"].Value<string>()))
        {
            if(ShopManager.instance.GetisPurchasedExpiredTime(data["uuid"].Value<string>()).isInfinity())
            {
                SetIsInfinity(true);
            }
            SetHasItem(true);
        }
        else
        {
            SetHasItem(false);
        }
    }
}

public class ItemShowcase_Shop_Melee : ItemShowcase_Shop
{
    protected override void SetData_Real(JObject data)
    {
        (this.mItemImage.transform as RectTransform).sizeDelta = new Vector2(134.0f, 34.0f);
        this.mName.text = data["meleename"].Value<string>();

        // Melee uses its own scales: damage 75 gives 75/150 = 0.5, and delay 0.2 gives 0.1/0.2 =
        // 0.5 on the rate bar. The capacity and angle bars are emptied.
        this.mSpec_ATK.fillAmount = data["damage"].Value<float>() / 150.0f ;
        this.mSpec_RPM.fillAmount = 0.1f / data["delay"].Value<float>();
        this.mSpec_CAP.fillAmount = 0.0f;
        this.mSpec_MaxAngle.fillAmount = 0.0f;


        if (ShopManager.instance.GetisPurchased(data["uuid"].Value<string>()))
        {
            if (ShopManager.instance.GetisPurchasedExpiredTime(data["uuid"].Value<string>()).isInfinity())
            {
                SetIsInfinity(true);
            }
            SetHasItem(true);
        }
        else
        {
            SetHasItem(false);
        }
    }
}


public class ItemShowcase_Shop_Grenade : ItemShowcase_Shop
{
    protected override void SetData_Real(JObject data)
    {
        (this.mItemImage.transform as RectTransform).sizeDelta = new Vector2(44.0f,63.25f);

        this.mName.text = data["grenadename"].Value<string>();

        // Grenades show no stats, so every bar is zeroed.
        this.mSpec_ATK.fillAmount = 0.0f;
        this.mSpec_RPM.fillAmount = 0.0f;
        this.mSpec_CAP.fillAmount = 0.0f;
        this.mSpec_MaxAngle.fillAmount = 0.0f;

        if (ShopManager.instance.GetisPurchased(data["uuid"].Value<string>()))
        {
            if (ShopManager.instance.GetisPurchasedExpiredTime(data["uuid"].Value<string>()).isInfinity())
            {
                SetIsInfinity(true);
            }
            SetHasItem(true);
        }
        else
        {
            SetHasItem(false);
        }
    }
}


public class ItemShowcase_Shop_CharacterSkin : ItemShowcase_Shop
{
    protected override void SetData_Real(JObject data)
    {
        // Anchors and pivot at the top-left with zero offset pin a 440x125 image to the card's
        // top-left corner; sibling index 0 draws it first, so text and badges render over it.
        var imagePos = (this.mItemImage.transform as RectTransform);
        imagePos.anchorMin = new Vector2(0, 1);
        imagePos.anchorMax = new Vector2(0, 1);
        imagePos.pivot = new Vector2(0, 1);
        imagePos.sizeDelta = new Vector2(440.0f,125.0f);
        imagePos.anchoredPosition = new Vector2(0.0f, 0.0f);
        this.mItemImage.transform.SetSiblingIndex(0);

        this.mName.text = data["skinname"].Value<string>();

        this.mSpec_ATK.fillAmount = 0.0f;
        this.mSpec_RPM.fillAmount = 0.0f;
        this.mSpec_CAP.fillAmount = 0.0f;
        this.mSpec_MaxAngle.fillAmount = 0.0f;

        // Hides the whole gauge objects, the parents found in Init, plus the description image, so
        // skin cards show only name, image and status.
        this.mSpec_ATK.transform.parent.gameObject.SetActive(false);
        this.mSpec_RPM.transform.parent.gameObject.SetActive(false);
        this.mSpec_CAP.transform.parent.gameObject.SetActive(false);
        this.mSpec_MaxAngle.transform.parent.gameObject.SetActive(false);
        this.mSpec_Description.gameObject.SetActive(false);

        if (ShopManager.instance.GetisPurchased(data["uuid"].Value<string>()))
        {
            if (ShopManager.instance.GetisPurchasedExpiredTime(data["uuid"].Value<string>()).isInfinity())
            {
                SetIsInfinity(true);
            }
            SetHasItem(true);
        }
        else
        {
            SetHasItem(false);
        }
    }
}



public class ItemShowcase_Equipment_Gun : ItemShowcase_Equipment
{
    protected override void SetData_Real(JObject data)
    {

        this.mName.text = data["gunname"].Value<string>();
        this.mSpec_ATK.fillAmount = data["atk"].Value<float>() / MAX_DAMAGE;
        this.mSpec_RPM.fillAmount = MAX_RPM / data["shootdelay"].Value<float>();
        this.mSpec_CAP.fillAmount = data["one_magazine_capacity"].Value<float>() / MAX_ROUNDS;
        this.mSpec_MaxAngle.fillAmount = data["angle"].Value<float>() / MAX_RECOIL;

        // String.CompareTo returns 0 for equal strings under the current culture, so only the card
        // whose uuid matches the saved weapon shows the equipped badge.
        if (SaveDataManager.getInstance().GetWeaponEquipment().CompareTo(data["uuid"].Value<string>()) == 0)
        {
            SetEquipItem(true);
        }
        else
        {
            SetEquipItem(false);
        }
    }
}

public class ItemShowcase_Equipment_Melee : ItemShowcase_Equipment
{
    protected override void SetData_Real(JObject data)
    {
        (this.mItemImage.transform as RectTransform).sizeDelta = new Vector2(134.0f, 34.0f);
        this.mName.text = data["meleename"].Value<string>();

        // Same melee scaling as the shop card, so both screens show matching bars.
        this.mSpec_ATK.fillAmount = data["damage"].Value<float>() / 150.0f;
        this.mSpec_RPM.fillAmount = 0.1f / data["delay"].Value<float>();
        this.mSpec_CAP.fillAmount = 0.0f;
        this.mSpec_MaxAngle.fillAmount = 0.0f;

        // Melee cards compare against the saved melee slot, not the weapon slot.
        if (SaveDataManager.getInstance().GetMeleeEquipment().CompareTo(data["uuid"].Value<string>()) == 0)
        {
            SetEquipItem(true);
        }
        else
        {
            SetEquipItem(false);
        }
    }
}


public class ItemShowcase_Equipment_Grenade : ItemShowcase_Equipment
{
    protected override void SetData_Real(JObject data)
    {
        (this.mItemImage.transform as RectTransform).sizeDelta = new Vector2(44.0f,63.25f);
        this.mName.text = data["grenadename"].Value<string>();

        this.mSpec_ATK.fillAmount = 0.0f;
        this.mSpec_RPM.fillAmount = 0.0f;
        this.mSpec_CAP.fillAmount = 0.0f;
        this.mSpec_MaxAngle.fillAmount = 0.0f;

        // Grenade cards compare against the saved grenade slot.
        if (SaveDataManager.getInstance().GetGrenadeEquipment().CompareTo(data["uuid"].Value<string>()) == 0)
        {
            SetEquipItem(true);
        }
        else
        {
            SetEquipItem(false);
        }
    }
}

public class ItemShowcase_Equipment_CharacterSkin : ItemShowcase_Equipment
{
    protected override void SetData_Real(JObject data)
    {
        var imagePos = (this.mItemImage.transform as RectTransform);
        imagePos.anchorMin = new Vector2(0, 1);
        imagePos.anchorMax = new Vector2(0, 1);
        imagePos.pivot = new Vector2(0, 1);
        imagePos.sizeDelta = new Vector2(440.0f, 125.0f);
        imagePos.anchoredPosition = new Vector2(0.0f, 0.0f);
        this.mItemImage.transform.SetSiblingIndex(0);
        this.mName.text = data["skinname"].Value<string>();

        this.mSpec_ATK.fillAmount = 0.0f;
        this.mSpec_RPM.fillAmount = 0.0f;
        this.mSpec_CAP.fillAmount = 0.0f;
        this.mSpec_MaxAngle.fillAmount = 0.0f;

        this.mSpec_ATK.transform.parent.gameObject.SetActive(false);
        this.mSpec_RPM.transform.parent.gameObject.SetActive(false);
        this.mSpec_CAP.transform.parent.gameObject.SetActive(false);
        this.mSpec_MaxAngle.transform.parent.gameObject.SetActive(false);
        this.mSpec_Description.gameObject.SetActive(false);

        // Skin cards compare against the saved skin slot; their layout and hidden gauges match the
        // shop skin card.
        if (SaveDataManager.getInstance().GetSkinEquipment().CompareTo(data["uuid"].Value<string>()) == 0)
        {
            SetEquipItem(true);
        }
        else
        {
            SetEquipItem(false);
        }
    }
}
