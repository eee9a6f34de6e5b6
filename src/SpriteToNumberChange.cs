using UnityEngine;

/// <summary>
/// Shows a number with sprites (the armor readout's picture, PlayerArmor.ArmorImage).
/// </summary>
public class SpriteToNumberChange : MonoBehaviour
{
}
