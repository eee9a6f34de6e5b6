/*
 * Holds a product ID, a Resources path for its art, and a sprite.
 */
using UnityEngine;

[SerializeField]
public class InappProductResourceScriptable : ScriptableObject
{
	public string productID;
	public string resource1;
	public Sprite sprite;
}
