using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.Examples
{
    /// <summary>
    /// The equipment one character skeleton shows (the player has one for the top and one for the
    /// bottom skeleton): a sprite per slot, set by EquipSystemExample.Equip.
    /// </summary>
    public class EquipsVisualsComponentExample : MonoBehaviour
    {
        /// <summary>
        /// The sprite shown on each slot; a slot with nothing equipped has no entry.
        /// </summary>
        public Dictionary<EquipSystemExample.EquipType, Sprite> mSlotSprites = new Dictionary<EquipSystemExample.EquipType, Sprite>();
    }
}
