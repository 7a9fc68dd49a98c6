using System;
using UnityEngine;


/// <summary>
/// Unlike ShopItemData, assetNum here is an int rather than a float.
/// </summary>
[Serializable]
public struct SupplyData
{
	public SupplyType type;
	public SupplyQuality quality;	//	白色 1级 紫色 2级 橘色 3级
	public string name;
	public string description;
	public bool recommend;
	public int priority;

	public AssetType buyAsset;	// 价格货币类型
	public int assetNum;
	public int assetNumSale;
	public float assetNumDiscount;
}
