/*
 * Manages the single remove-ads in-app product through OpenIAB. Awake subscribes to the billing
 * events before Start initialises billing, so no early callback is missed. Billing support
 * triggers an inventory query, and an owned, restored or newly bought remove-ads SKU all end in
 * removeAds, which stores AdsFree and raises adsRemovedEvent; restore or purchase failures raise
 * purchaseFailedEvent instead.
 */
using UnityEngine;
using System;
using OnePF;

public class OpenIABManager : MonoBehaviour {
	
	OnePF.Options options;
	public string googlePlayStoreKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	
	
	public string removeAdsProductId = "sdremoveads";
	
	public static event Action adsRemovedEvent;
	public static event Action purchaseFailedEvent;

	void Awake () {
		
		OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
		OpenIABEventManager.transactionRestoredEvent += OnTransactionRestoredEvent;
		OpenIABEventManager.restoreFailedEvent += OnTransactionRestoreFailedEvent;
			
				
	}
	
	
	void Start()
	{

	
		// The SKU is mapped to the same id on both the iOS and Google stores, so one id serves
		// both platforms.
		OpenIAB.mapSku(removeAdsProductId, OpenIAB_iOS.STORE, removeAdsProductId);
		OpenIAB.mapSku(removeAdsProductId, OpenIAB_Android.STORE_GOOGLE, removeAdsProductId);
		
	
		options = new OnePF.Options();
		// Google Play is preferred over the iOS store, and verification is requested for every
		// purchase, with the Google Play key registered below.
		options.prefferedStoreNames = new string[]{OpenIAB_Android.STORE_GOOGLE, OpenIAB_iOS.STORE};
		options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;

		options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
		options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googlePlayStoreKey);
		OpenIAB.init(options);
	}
	
	
	private void OnBillingSupportedEvent()
	{
		// Querying inventory is how a purchase made earlier is picked up once billing is
		// available.
		OpenIAB.queryInventory();
	}
	
	
	private void OnBillingNotSupportedEvent(string error)
	{
		Debug.Log(error);
	}
	
	public void restorePurchases()
	{
		OpenIAB.restoreTransactions();
	}
	
	
	private void OnTransactionRestoreFailedEvent(string item)
	{
		NotPurchased();
	}
	
	
	private void OnTransactionRestoredEvent(string item)
	{
		// Restored items other than the remove-ads SKU are ignored.
		if(item.Equals(removeAdsProductId))
		{
			removeAds ();
			
		}
		
	}
	
	private void OnQueryInventorySucceededEvent(OnePF.Inventory json)
	{
		if(json.HasPurchase(removeAdsProductId))
		{
			removeAds();
		}
	}
	
	public void PurchaseRemoveAdds()
	{
		OpenIAB.purchaseProduct (removeAdsProductId, string.Empty);
	}
	
	private void OnQueryInventoryFailedEvent(string error)
	{
		
		
	}
	
	private void OnPurchaseSucceededEvent(OnePF.Purchase empty)
	{

		if(empty.Sku.Equals(removeAdsProductId))
		{
			removeAds ();
				
		}
		
	}
	
	private void OnPurchaseFailedEvent(int num, string empty)
	{
		NotPurchased();
	}
	
	private void OnConsumeSucceededEvent(OnePF.Purchase success)
	{
	
	}
	
	private void OnConsumeFailedEvent(string empty)
	{

	}
	
	private void removeAds() {
		
		// AdsFree is set to 1 on every match, so repeated restores or queries rewrite the same
		// value and raise the event again.
		SecurePlayerPrefs.SetInt("AdsFree", 1,PasswordManager.tableName);
		
		if (adsRemovedEvent != null)
		{
			adsRemovedEvent();
		}
		
	}
	
	private void NotPurchased(){
		
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent();
		}
	}
}
