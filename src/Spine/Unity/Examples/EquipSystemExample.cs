using UnityEngine;

namespace Spine.Unity.Examples
{
    /// <summary>
    /// Puts equipment assets (clothes, gun, knife) on a character's visuals, one slot per EquipType.
    /// </summary>
    public class EquipSystemExample : MonoBehaviour
    {
        /// <summary>
        /// The slot an equipment asset goes on. The clothing slots are named after the asset files
        /// under character_resource/clothe_asset/{skin}/{team}/ (in the comments).
        /// </summary>
        public enum EquipType
        {
            Cape,           // 망토
            Head,           // 머리
            Body,           // 몸
            RightFoot,      // 오른_발
            RightHand1,     // 오른_손1
            RightHand2,     // 오른_손2
            RightHand3,     // 오른_손3
            RightShoulder,  // 오른_어깨
            RightCalf,      // 오른_종아리
            RightArm,       // 오른_팔
            RightThigh,     // 오른_허벅지
            LeftFoot,       // 왼_발
            LeftHand,       // 왼_손
            LeftShoulder,   // 왼_어깨
            LeftCalf,       // 왼_종아리
            LeftArm,        // 왼_팔
            LeftThigh,      // 왼_허벅지
            DeathLeg,       // 죽음_다리
            DeathHead,      // 죽음_머리
            DeathBody,      // 죽음_몸
            DeathFoot,      // 죽음_발
            DeathHand,      // 죽음_손
            DeathArm,       // 죽음_팔
            Gun,            // character_resource/asset/
            Knife           // character_resource/knife_asset/
        }

        public static EquipSystemExample instance;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Shows the asset's sprite on the target's slot for the asset's type, replacing what was
        /// there. An asset that failed to load (null) changes nothing.
        /// </summary>
        public void Equip(EquipsVisualsComponentExample target, EquipAssetExample asset)
        {
            if (asset == null)
                return;

            target.mSlotSprites[asset.equipType] = asset.sprite;
        }
    }
}
