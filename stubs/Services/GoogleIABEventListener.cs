// Stands in for the game's Prime31 GoogleIABEventListener: re-exposes the billing answers as static events,
// one frame after the request (as the plugin's messages arrive), and consumes a product once it is bought.
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class GoogleIABEventListener : MonoBehaviour
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> QueryInventorySucceeded;
	public static event Action<string> QueryInventoryFailed;
	public static event Action<string, int> PurchaseFailed;
	public static event Action<GooglePurchase> ConsumePurchaseSucceeded;
	public static event Action<string> ConsumePurchaseFailed;

	public static string _ProductID;

	static GoogleIABEventListener _instance;
	readonly Queue<Action> m_answers = new Queue<Action>();

	internal static void Answer(Action answer)
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("GoogleIABEventListener");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<GoogleIABEventListener>();
		}
		_instance.m_answers.Enqueue(answer);
	}

	void Update()
	{
		for (int n = m_answers.Count; n > 0; n--)
			m_answers.Dequeue()();
	}

	internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (QueryInventorySucceeded != null)
			QueryInventorySucceeded(purchases, skus);
	}

	/// <summary>
	/// No purchase-success event exists here: a bought product is consumed at once, and the game
	/// hears of it only through ConsumePurchaseSucceeded, a frame later still.
	/// </summary>
	internal static void purchaseSucceeded(GooglePurchase purchase)
	{
		GoogleIAB.consumeProduct(purchase.productId);
	}

	internal static void purchaseFailed(string error, int response)
	{
		if (PurchaseFailed != null)
			PurchaseFailed(error, response);
	}

	internal static void consumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (ConsumePurchaseSucceeded != null)
			ConsumePurchaseSucceeded(purchase);
	}

	internal static void consumePurchaseFailed(string error)
	{
		if (ConsumePurchaseFailed != null)
			ConsumePurchaseFailed(error);
	}
}
