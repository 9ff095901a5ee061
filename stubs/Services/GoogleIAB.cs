// Stands in for Prime31's Google in-app billing plugin (GoogleIAB, GooglePurchase, GoogleSkuInfo): nothing is paid.
// A purchase fails and the inventory is empty, unless a test grants a product with TestGrantPurchase.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId { get; set; }
	}

	public class GoogleSkuInfo
	{
		public string productId { get; set; }
	}

	public class GoogleIAB
	{
		static readonly List<string> _owned = new List<string>();
		public static readonly List<string> Requests = new List<string>();

		// For tests only: the store holds this product as bought and not yet consumed.
		public static void TestGrantPurchase(string sku)
		{
			_owned.Add(sku);
		}

		public static void queryInventory(string[] skus)
		{
			Requests.Add("queryInventory");
			List<GooglePurchase> purchases = new List<GooglePurchase>();
			foreach (string sku in skus)
			{
				if (_owned.Contains(sku))
					purchases.Add(new GooglePurchase { productId = sku });
			}
			GoogleIABEventListener.Answer(() => GoogleIABEventListener.queryInventorySucceeded(purchases, new List<GoogleSkuInfo>()));
		}

		/// <summary>
		/// Here a product not granted by TestGrantPurchase always fails, while the Prime31 plugin
		/// opens Google Play's purchase flow.
		/// </summary>
		public static void purchaseProduct(string sku)
		{
			Requests.Add("purchaseProduct:" + sku);
			if (_owned.Contains(sku))
				GoogleIABEventListener.Answer(() => GoogleIABEventListener.purchaseSucceeded(new GooglePurchase { productId = sku }));
			else
				GoogleIABEventListener.Answer(() => GoogleIABEventListener.purchaseFailed("User canceled (billing stand-in)", 1));
		}

		public static void consumeProduct(string sku)
		{
			Requests.Add("consumeProduct:" + sku);
			if (_owned.Remove(sku))
				GoogleIABEventListener.Answer(() => GoogleIABEventListener.consumePurchaseSucceeded(new GooglePurchase { productId = sku }));
			else
				GoogleIABEventListener.Answer(() => GoogleIABEventListener.consumePurchaseFailed("Item not owned (billing stand-in)"));
		}
	}
}
