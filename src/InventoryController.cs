using UnityEngine;
using System;
using System.Collections.Generic;

namespace RALSALIO{
	//This Scritpt will handle everything that is related to Inventory for game, including purchasing
	public class InventoryController : Singleton<InventoryController> , UnityEngine.Purchasing.IStoreListener {
		public static event System.Action<PurchaseStatus,Dictionary<InventoryExtraKey,object>> OnPurchase;

		/// <summary>
		/// Each id listed here is registered as NonConsumable during InitializePurchasing.
		/// </summary>
		private static string[] inappIds = new string[]{UNLOCK_REMOVE_ADS_ID , UNLOCK_CHARACTER_1_ID, UNLOCK_CHARACTER_2_ID};

		/// <summary>
		/// Static, so the references outlive this instance and Start skips initialization once they
		/// are set.
		/// </summary>
		private static UnityEngine.Purchasing.IStoreController m_StoreController;          // The Unity Purchasing system.
		private static UnityEngine.Purchasing.IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
		
		//********Inapp Product Ids. Please update These ids to match ids on Apple AppStore and GooglePlay
		private const string GOOGLE_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		public const string UNLOCK_REMOVE_ADS_ID = "com.calderel.tigersimulatorfree.removeads";
		public const string UNLOCK_CHARACTER_1_ID = "com.calderel.tigersimulatorfree.character1";
		public const string UNLOCK_CHARACTER_2_ID = "com.calderel.tigersimulatorfree.character2";
		//********

		[SerializeField] internal bool UnlockEverythingForDebugPurpose;
		/// <summary>
		/// Gates only messages sent through Logging; errors still go to Debug.LogError.
		/// </summary>
		[SerializeField] bool DebuLogEnabled;
		
		void Start(){

			if(UnlockEverythingForDebugPurpose){
				Debug.LogError("UnlockEverythingForDebugPurpose is Turned On. Please turn it off before releasing");
			}

			// If we haven't set up the Unity Purchasing reference
			if (m_StoreController == null)
			{
				// Begin to configure our connection to Purchasing
				InitializePurchasing();
			}

		}

		/// <summary>
		/// Returns at once when already initialized; otherwise the result arrives later through
		/// OnInitialized or OnInitializeFailed.
		/// </summary>
		public void InitializePurchasing() 
		{
			// If we have already connected to Purchasing ...
			if (IsInitialized())
			{
				// ... we are done here.
				return;
			}
			
			// Create a builder, first passing in a suite of Unity provided stores.
			var builder = UnityEngine.Purchasing.ConfigurationBuilder.Instance(UnityEngine.Purchasing.StandardPurchasingModule.Instance());

			//assigning public key to get GooglePlay product info through code
			builder.Configure<UnityEngine.Purchasing.IGooglePlayConfiguration>().SetPublicKey(GOOGLE_PUBLIC_KEY);

			//Adding Desired IDs to ConfigurationBuilder
			foreach (string id in inappIds) {
				//NOTE: it will show error in ios becaseu am using NonConsumable which is not supported in ios. nothing to worry about, android version works fine
				builder.AddProduct(id, UnityEngine.Purchasing.ProductType.NonConsumable);
			}
			
			// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration and this class's instance. Expect a response either in OnInitialized or OnInitializeFailed.
			UnityEngine.Purchasing.UnityPurchasing.Initialize(this, builder);
		}
		
		/// <summary>
		/// Both references are set together only in OnInitialized.
		/// </summary>
		private bool IsInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		#region Getter_Methods
		/// <summary>
		/// Always false.
		/// </summary>
		public static bool isProMode(){
			return false;
		}

		/// <summary>
		/// The debug flag unlocks this regardless of what is stored.
		/// </summary>
		public static bool isCharacter1UnLocked(){
			return Singleton<InventoryController>.Instance.UnlockEverythingForDebugPurpose || GetPrefs(UNLOCK_CHARACTER_1_ID);
		}
		
		public static bool isCharacter2UnLocked(){
			return Singleton<InventoryController>.Instance.UnlockEverythingForDebugPurpose || GetPrefs(UNLOCK_CHARACTER_2_ID);
		}

		public static bool isRemoveAdsUnLocked(){
			return Singleton<InventoryController>.Instance.UnlockEverythingForDebugPurpose || GetPrefs(UNLOCK_REMOVE_ADS_ID);
		}
		#endregion

		#region PurchaseMethods
		public static void PurchaseRemoveAds(){
			Singleton<InventoryController>.Instance.BuyProductID (UNLOCK_REMOVE_ADS_ID);
		}

		public static void PurchaseCharacter1(){
			Singleton<InventoryController>.Instance.BuyProductID (UNLOCK_CHARACTER_1_ID);
		}

		public static void PurchaseCharacter2(){
			Singleton<InventoryController>.Instance.BuyProductID (UNLOCK_CHARACTER_2_ID);
		}

		void Logging(string str){
			if (DebuLogEnabled){
				Debug.Log (str);
			}
		}

		/// <summary>
		/// Both failure paths raise FAILED synchronously with an error string, the product id and
		/// PURCHASE; success arrives later through ProcessPurchase.
		/// </summary>
		void BuyProductID(string productId)
		{
			// If Purchasing has been initialized ...
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productId);
				
				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					Logging (string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					m_StoreController.InitiatePurchase(product);
				}else{
					Logging ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
					if (OnPurchase != null){
						Dictionary<InventoryExtraKey,object> ev = new Dictionary<InventoryExtraKey, object>();
						ev.Add(InventoryExtraKey.EXTRA_ERROR_STRING, "Not purchasing product, either is not found or is not available for purchase");
						ev.Add(InventoryExtraKey.EXTRA_PURCHASE_ID, productId);
						ev.Add(InventoryExtraKey.EXTRA_PURCHASE_TYPE,PurchaseType.PURCHASE);
						OnPurchase.Invoke(PurchaseStatus.FAILED,ev);
					}
				}

		
			}
			else
			{
				Logging ("BuyProductID FAIL. Not initialized.");
				if (OnPurchase != null){
					Dictionary<InventoryExtraKey,object> ev = new Dictionary<InventoryExtraKey, object>();
					ev.Add(InventoryExtraKey.EXTRA_ERROR_STRING, "Purchasing has not succeeded initializing yet. Consider waiting longer");
					ev.Add(InventoryExtraKey.EXTRA_PURCHASE_ID, productId);
					ev.Add(InventoryExtraKey.EXTRA_PURCHASE_TYPE,PurchaseType.PURCHASE);
					OnPurchase.Invoke(PurchaseStatus.FAILED,ev);
				}
			}

		}
		
		// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
		// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
		public void RestorePurchases()
		{
			// If Purchasing has not yet been set up ...
			if (!IsInitialized())
			{
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				Logging ("RestorePurchases FAIL. Not initialized.");
				if (OnPurchase != null){
					Dictionary<InventoryExtraKey,object> ev = new Dictionary<InventoryExtraKey, object>();
					ev.Add(InventoryExtraKey.EXTRA_ERROR_STRING, "Purchasing has not succeeded initializing yet. Consider waiting longer");
					// This restore failure carries no purchase id.
					ev.Add(InventoryExtraKey.EXTRA_PURCHASE_TYPE,PurchaseType.RESTORE);
					OnPurchase.Invoke(PurchaseStatus.FAILED,ev);
				}
				return;
			}
			
			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				// ... begin restoring purchases
				Logging("RestorePurchases started ...");
				
				// Fetch the Apple store-specific subsystem.
				var apple = m_StoreExtensionProvider.GetExtension<UnityEngine.Purchasing.IAppleExtensions>();

				// Begin the asynchronous process of restoring purchases
				apple.RestoreTransactions((result) => {
					Logging ("RestorePurchases continuing: " + result
					         + ". If no further messages, no purchases available to restore.");
					// A true result only means the restore ran; each restored product still
					// arrives through ProcessPurchase, which records it.
					if(result){
						Dictionary<InventoryExtraKey,object> ev = new Dictionary<InventoryExtraKey, object>();
						ev.Add(InventoryExtraKey.EXTRA_PURCHASE_TYPE,PurchaseType.RESTORE);
						OnPurchase.Invoke(PurchaseStatus.SUCCESSFUL,ev);
					}else{
						Dictionary<InventoryExtraKey,object> ev = new Dictionary<InventoryExtraKey, object>();
						ev.Add(InventoryExtraKey.EXTRA_ERROR_STRING, "No purchases available to restore.");
						ev.Add(InventoryExtraKey.EXTRA_PURCHASE_TYPE,PurchaseType.RESTORE);
						OnPurchase.Invoke(PurchaseStatus.FAILED,ev);
					}
				});
			}
			else
			{
				Logging ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
				Dictionary<InventoryExtraKey,object> ev = new Dictionary<InventoryExtraKey, object>();
				ev.Add(InventoryExtraKey.EXTRA_ERROR_STRING, "Restore purchasing is not supported on this platform.");
				ev.Add(InventoryExtraKey.EXTRA_PURCHASE_TYPE,PurchaseType.RESTORE);
				OnPurchase.Invoke(PurchaseStatus.FAILED,ev);
			}
		}
		
		
		//  
		// --- UnityEngine.Purchasing.IStoreListener
		//
		public void OnInitialized(UnityEngine.Purchasing.IStoreController controller, UnityEngine.Purchasing.IExtensionProvider extensions)
		{
			Logging("OnInitialized: PASS");
			// Purchasing has succeded initializing. Collect our Purchasing references.
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;
		}
		
		
		public void OnInitializeFailed(UnityEngine.Purchasing.InitializationFailureReason error)
		{
			// No retry is made, so buying and restoring keep failing as not initialized.
			Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);
		}
		
		// Returns an PurchaseProcessingResult result when a purchase is successfully processed and this result determines whether the 
		// store should process it later again or not/
		public UnityEngine.Purchasing.PurchaseProcessingResult ProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs args)
		{
			// Ownership is saved under the store-specific id, while the unlock getters read the
			// generic ids; the two must be equal for an unlock to show.
			string product_id = args.purchasedProduct.definition.storeSpecificId;

			// Saved before the event is raised, so listeners that query the unlock getters already
			// see the purchase.
			SetPrefs(product_id,true);

			Logging (string.Format("ProcessPurchase: PASS. Product: '{0}'", product_id));
			if(product_id == UNLOCK_REMOVE_ADS_ID)
			{
				AdController.SharedInstance().HideAdmobBanner ();
			}
			
			if (OnPurchase != null){
				Dictionary<InventoryExtraKey,object> ev = new Dictionary<InventoryExtraKey, object>();
				ev.Add(InventoryExtraKey.EXTRA_PURCHASE_ID, product_id);
				ev.Add(InventoryExtraKey.EXTRA_PURCHASE_TYPE,PurchaseType.PURCHASE);
				OnPurchase.Invoke(PurchaseStatus.SUCCESSFUL,ev);
			}

			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
			// saving purchased products to the cloud, and when that save is delayed. 
			return UnityEngine.Purchasing.PurchaseProcessingResult.Complete;
		}
		
		
		public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason failureReason)
		{
			//callback when there is any issue processing purchase will be dispatched.
			Logging (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

			// Reasons without a case here, such as a user cancellation, keep this generic message.
			string error = "There is something wrong purchasing this product. Please try later";
			Dictionary<InventoryExtraKey,object> ev = new Dictionary<InventoryExtraKey, object>();
			switch (failureReason) {
				case UnityEngine.Purchasing.PurchaseFailureReason.ExistingPurchasePending :
					error = "A purchase is already in progress. Please try later";
					break;
				case UnityEngine.Purchasing.PurchaseFailureReason.PaymentDeclined :
					error = "There is a problem with the payment. Please try later";
					break;
				case UnityEngine.Purchasing.PurchaseFailureReason.ProductUnavailable :
					error = "The product is not available to purchase on the store.";
					break;
				case UnityEngine.Purchasing.PurchaseFailureReason.PurchasingUnavailable :
					error = "The system purchasing feature is unavailable.";
					break;
				case UnityEngine.Purchasing.PurchaseFailureReason.SignatureInvalid :
					error = "Signature validation of purchase's receipt failed.";
					break;
				default:
					break;
			}
			ev.Add(InventoryExtraKey.EXTRA_ERROR_STRING, error);
			ev.Add(InventoryExtraKey.EXTRA_PURCHASE_TYPE,PurchaseType.PURCHASE);
			OnPurchase.Invoke(PurchaseStatus.FAILED,ev);
		}

		#endregion

		#region UtilityMethods
		private static bool GetPrefs(string key){
			// PlayerPrefs.GetInt returns 0 for a missing key, so a product never bought reads as
			// locked.
			return (PlayerPrefs.GetInt (key) == 1) ? true : false;
		}

		private static void SetPrefs(string key , bool val){
			// PlayerPrefs has no bool type, so ownership is stored as 1 or 0.
			PlayerPrefs.SetInt (key, (val) ? 1 : 0);
		}
		#endregion
	}
}
