/*
 * Serializable shop entry holding its type, key, quality, supply type, text, count, purchase
 * asset, prices and card id.
 */
using System;
using UnityEngine;


[Serializable]
public struct ShopItemData
{
	public int priority;
	public ShopItemType type;
	public ShopItemKey key;
	public ShopItemQuality quailty;
	public SupplyType supplyType;
	public string title;
	public string description;
	public int num;
	public AssetType buyAsset;
	public int assetNumSale;	//没用到
	public float assetNumDiscount;
	public float assetNum;
	public int cardId;

}
