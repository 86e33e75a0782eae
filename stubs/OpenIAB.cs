// Stand-in for the OpenIAB in-app billing SDK: a store that answers unpaid. A purchase fails, the
// inventory is empty and there is nothing to restore, unless a test granted the product first.
using System;
using System.Collections.Generic;
using Stubs;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode
	{
		VERIFY_EVERYTHING
	}

	public enum SearchStrategy
	{
		INSTALLER_THEN_BEST_FIT
	}

	public class Options
	{
		public string[] prefferedStoreNames = new string[0];
		public OptionsVerifyMode verifyMode;
		public SearchStrategy storeSearchStrategy;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public static class OpenIAB_iOS
	{
		public const string STORE = "appstore";
	}

	/// <summary>
	/// Only the SKU is kept here; the OpenIAB Purchase also carries the order id, token, payload
	/// and more.
	/// </summary>
	public class Purchase
	{
		public string Sku { get; private set; }

		internal Purchase(string sku)
		{
			Sku = sku;
		}
	}

	/// <summary>
	/// Only HasPurchase is offered here; the OpenIAB Inventory also gives the purchases themselves
	/// and product details.
	/// </summary>
	public class Inventory
	{
		private readonly HashSet<string> skus;

		internal Inventory(IEnumerable<string> purchased)
		{
			skus = new HashSet<string>(purchased);
		}

		public bool HasPurchase(string sku)
		{
			return skus.Contains(sku);
		}
	}

	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<string> transactionRestoredEvent;
		public static event Action<string> restoreFailedEvent;
		// Billing is always supported, the query never fails and nothing is consumed, so these are
		// never raised.
#pragma warning disable 67
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore 67

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void QueryInventorySucceeded(Inventory inventory) { queryInventorySucceededEvent?.Invoke(inventory); }
		internal static void PurchaseSucceeded(Purchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
		internal static void PurchaseFailed(int errorCode, string error) { purchaseFailedEvent?.Invoke(errorCode, error); }
		internal static void TransactionRestored(string sku) { transactionRestoredEvent?.Invoke(sku); }
		internal static void RestoreFailed(string error) { restoreFailedEvent?.Invoke(error); }
	}

	public static class OpenIAB
	{
		// The only way a product becomes bought: a test's own call, for the device it runs on (its
		// data folder).
		private static readonly Dictionary<string, List<string>> grants = new Dictionary<string, List<string>>();

		private static List<string> granted
		{
			get {
				List<string> skus;
				if (!grants.TryGetValue(Application.persistentDataPath, out skus)) {
					grants[Application.persistentDataPath] = skus = new List<string>();
				}
				return skus;
			}
		}

		public static void GrantPurchaseForTest(string sku)
		{
			if (!granted.Contains(sku)) {
				granted.Add(sku);
			}
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			// The mapping is only printed and not kept, unlike OpenIAB, which uses it to translate
			// the SKU in later calls.
			Engine.Print("OpenIAB", "mapSku " + sku + " " + storeName + " " + storeSku);
		}

		public static void init(Options options)
		{
			Engine.Print("OpenIAB", "init " + string.Join(",", options.prefferedStoreNames));
			// Billing is reported as supported at once, inside init; OpenIAB raises this event
			// later, once the store is set up.
			OpenIABEventManager.BillingSupported();
		}

		public static void queryInventory()
		{
			Engine.Print("OpenIAB", "queryInventory");
			OpenIABEventManager.QueryInventorySucceeded(new Inventory(granted));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			// developerPayload is ignored here and no store screen is shown.
			Engine.Print("OpenIAB", "purchaseProduct " + sku);
			if (granted.Contains(sku)) {
				OpenIABEventManager.PurchaseSucceeded(new Purchase(sku));
			} else {
				OpenIABEventManager.PurchaseFailed(1, "not paid");
			}
		}

		public static void restoreTransactions()
		{
			Engine.Print("OpenIAB", "restoreTransactions");
			if (granted.Count == 0) {
				OpenIABEventManager.RestoreFailed("nothing to restore");
				return;
			}
			foreach (string sku in granted.ToArray()) {
				OpenIABEventManager.TransactionRestored(sku);
			}
		}
	}
}
