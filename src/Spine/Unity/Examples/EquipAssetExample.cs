/*
 * Asset holding an equip type, sprite, description and stat value.
 */
using UnityEngine;

namespace Spine.Unity.Examples {
	public class EquipAssetExample : ScriptableObject {
		public EquipSystemExample.EquipType equipType;
		public Sprite sprite;
		public string description;
		public int yourStats;
	}
}
