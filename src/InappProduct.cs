/*
 * A plain data holder for an in-app product's id, purchase type, title, description, costs, values
 * and ribbon.
 */
using UnityEngine;

[SerializeField]
public class InappProduct
{
	public string productID;
	public PURCHASETYPE mType;
	public string mTitle;
	public string mDescription;
	public int mCost;
	public int mOriginCost;
	public int mValue;
	public int mOriginValue;
	public int mRibbon;

	public InappProduct()
	{

	}
}
