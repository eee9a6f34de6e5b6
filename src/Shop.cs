using UnityEngine;

/// <summary>
/// The shop screen, opened from the inventory and the waiting room.
/// </summary>
public class Shop : MonoBehaviour
{
}
