/*
 * Holds one store product as plain settable values: an id, the store's sku, a title, a
 * description, a numeric price and its display text.
 */
using UnityEngine;

public class InAppPurchase
{
	public string id { get; set; }
	public string sku { get; set; }
	public string title { get; set; }
	public string description { get; set; }
	public float price { get; set; }
	public string priceText { get; set; }

	public InAppPurchase(string _id, string _sku, string _title, string _description, float _price, string _priceText)
	{
		id			=	_id;
		sku			=	_sku;
		title		=	_title;
		description	=	_description;
		price		=	_price;
		priceText	=	_priceText;
	}
}
