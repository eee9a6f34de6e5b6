/*
 * Shows one equipped item in an inventory slot: its name, its sprite and a time bar filled from
 * the item's purchase expiry, measured against TorusNetworkManager's current time.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryCurrentEquipment : MonoBehaviour
{
    public Button mButton;
    public Text mNameText;
    public Image mItemImage;
    public Image mTimeLeft;

    public void SetData(ItemShowcase_Equipment showcase)
    {
        mNameText.text = showcase.mName.text;
        // Prefers the sprite given through SetEquipImage, else reuses the showcase's own image
        // sprite.
        if(showcase.mEquipSprite != null)
        {
            mItemImage.sprite = showcase.mEquipSprite;
        }
        else
        {
            mItemImage.sprite = showcase.mItemImage.sprite;
        }
        mTimeLeft.fillAmount = ShopManager.instance.GetisPurchasedExpiredTime(showcase.uuid).DayRatio(TorusNetworkManager.instance.mCurrentTime);

    }

    public void SetData(string _name, Sprite sprite,string key)
    {
        mNameText.text = _name;
        mItemImage.sprite = sprite;
        mTimeLeft.fillAmount = 0;

        mTimeLeft.fillAmount = ShopManager.instance.GetisPurchasedExpiredTime(key).DayRatio(TorusNetworkManager.instance.mCurrentTime);
    }

    public void AddButtonListener(System.Action action)
    {

        // Clearing first keeps one handler on a reused slot; the click sound plays before the
        // action.
        mButton.onClick.RemoveAllListeners();
        mButton.onClick.AddListener(() => {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            action();
        });
    }
}
