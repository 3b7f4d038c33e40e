using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using System.Security.Cryptography;
using UnityEngine.Purchasing.Extension;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
    	/// <summary>
    	/// Static, so the store connection outlives scene loads and is shared by every Purchaser.
    	/// Start skips initialization once it is non-null.
    	/// </summary>
    	private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
		/// <summary>
		/// Each string is the general ID passed to AddProduct and matched in ProcessPurchase. With
		/// no IDs map it is also the ID sent to the store, so it must match the store listing
		/// exactly.
		/// </summary>
		public static string restock10 = "restock10";
		public static string restock25 = "restock25";
		public static string restock60 = "restock60";
		public static string restock80 = "restock80";
		public static string revive5 = "revive5";
		public static string revive12 = "revive12";
		public static string revive30 = "revive30";
		public static string revive40 = "revive40";
		public static string kProductIDNonConsumable = "01";
		public static string kProductIDSubscription = "subscription";
		/// <summary>
		/// The Apple and Google entries hold the same value, so both stores are asked for the same
		/// subscription ID.
		/// </summary>
		private static string kProductNameAppleSubscription = "com.example.infinitewest";
		private static string kProductNameGooglePlaySubscription = "com.example.infinitewest";
		/// <summary>
		/// Optional price labels; either may be left unassigned. IAPid must name a product added in
		/// InitializePurchasing.
		/// </summary>
		public Text PriceSmall;
		public Text PriceLarge;
		public string IAPid;

		void Start()
		{
			if (m_StoreController == null)
			{
				// Begin to configure our connection to Purchasing
				InitializePurchasing();
			}
			// Reads price metadata from m_StoreController, which is set only in OnInitialized, so
			// initialization must already have finished. With currency USD and price 0.99 the
			// small label reads "<size=25>USD</size> 0.99"; the large one differs only in the size
			// tag.
			if(PriceSmall != null)
			{
				PriceSmall.text = "<size=25>" + m_StoreController.products.WithID(IAPid).metadata.isoCurrencyCode + "</size> " + m_StoreController.products.WithID(IAPid).metadata.localizedPrice;
			}
			if(PriceLarge != null)
			{
				PriceLarge.text = "<size=50>" + m_StoreController.products.WithID(IAPid).metadata.isoCurrencyCode + "</size> " + m_StoreController.products.WithID(IAPid).metadata.localizedPrice;
			}
		}
        /// <summary>
        /// Registers every product and starts the asynchronous connection. It returns at once; the
        /// result arrives later in OnInitialized or OnInitializeFailed.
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
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			
			// Add a product to sell / restore by way of its identifier, associating the general identifier
			// with its store-specific identifiers.
			//
			//--------------- CONSUMABLE PRODUCTS---------------
			builder.AddProduct(restock10, ProductType.Consumable);
			builder.AddProduct(restock25, ProductType.Consumable);
			builder.AddProduct(restock60, ProductType.Consumable);
			builder.AddProduct(restock80, ProductType.Consumable);
			builder.AddProduct(revive5, ProductType.Consumable);
			builder.AddProduct(revive12, ProductType.Consumable);
			builder.AddProduct(revive30, ProductType.Consumable);
			builder.AddProduct(revive40, ProductType.Consumable);         
			//--------------- NON CONSUMABLE PRODUCTS---------------
			builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);                                                                              
			 //--------------- SUBSCRIPTION PRODUCTS---------------
			builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){{ kProductNameAppleSubscription, AppleAppStore.Name}, { kProductNameGooglePlaySubscription, GooglePlay.Name }});
            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
	        UnityPurchasing.Initialize(this, builder);
        }
	    /// <summary>
	    /// Both references are written together in OnInitialized, so either being null means
	    /// initialization has not completed.
	    /// </summary>
	    private bool IsInitialized()
	    {
	        // Only say we are initialized if both the Purchasing references are set.
	        return m_StoreController != null && m_StoreExtensionProvider != null;
	    }
		/// <summary>
		/// Grants restocks directly, with no store transaction; the effect matches the restock10
		/// branch of ProcessPurchase. PlayerPrefs.GetInt returns 0 for a missing key, so the first
		/// grant starts from zero.
		/// </summary>
		public void BuyRestock10()
		{
			PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 10);
			// Restocks.Update polls this flag to redraw its counter.
			Restocks.updateRestock = true;
			ItemOverlay.lightenOverlay = true;
		}
		public void BuyRestock25()
		{
			ItemOverlay.lightenOverlay = true;
			PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 25);
			Restocks.updateRestock = true;
			ItemOverlay.lightenOverlay = true;
		}
		public void BuyRestock60()
		{
			ItemOverlay.lightenOverlay = true;
			PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 60);
			Restocks.updateRestock = true;
			ItemOverlay.lightenOverlay = true;
		}
		public void BuyRestock80()
		{
			ItemOverlay.lightenOverlay = true;
			PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 80);
			Restocks.updateRestock = true;
			ItemOverlay.lightenOverlay = true;
		}
		/// <summary>
		/// Grants revives directly and switches the revive screen to Continue. Requires an active
		/// object named Canvas with children Continue, ReviveOverlay, ReviveOverlayFG and
		/// FreeRevives. GameObject.Find ignores inactive objects, and a missing one throws
		/// NullReferenceException.
		/// </summary>
		public void BuyRevive5()
		{
			PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 5);
			Revives.updateRevive = true;
			RevivesRemaining.updateRevive = true;
			GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
			GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
			GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
			GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
		}
		public void BuyRevive12()
		{
			PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 12);
			Revives.updateRevive = true;
			RevivesRemaining.updateRevive = true;
			GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
			GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
			GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
			GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
		}
		public void BuyRevive30()
		{
			PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 30);
			Revives.updateRevive = true;
			RevivesRemaining.updateRevive = true;
			GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
			GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
			GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
			GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
		}
		public void BuyRevive40()
		{
			PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 40);
			Revives.updateRevive = true;
			RevivesRemaining.updateRevive = true;
			GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
			GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
			GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
			GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
		}
		public GameObject BuyOverlay;
		/// <summary>
		/// Unlocks the full game: sets PurchasedGame to 1, restores Time.timeScale to 1 so a paused
		/// scene runs again, and adds a bonus of 10 restocks and 5 revives.
		/// </summary>
		public void BuyNonConsumable()
		{
			PlayerPrefs.SetInt("PurchasedGame", 1);
			Time.timeScale = 1;
			SwipeManager._allowSwipe = true;
			PurchaseChecker.alreadyPurchased = true;
			// LoadScene takes effect after the current frame, so the statements below still run
			// against the scene that is active now.
			if(SceneManager.GetActiveScene().name == "CharacterSelecter")
			{
				SceneManager.LoadScene("_StartMenu");
			}
			ButtonFunctions.checkUnlocked = true;
			Restocks.updateRestock = true;
			PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 10);
			PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 5);
			ItemOverlay.lightenOverlay = true;
			ItemOverlay.lightenOverlay = true;
			Restocks.updateRestock = true;
			ItemOverlay.lightenOverlay = true;
			Revives.updateRevive = true;
			RevivesRemaining.updateRevive = true;
			// Menu scenes skip the revive overlay; elsewhere it is dismissed only when PlayerPrefs
			// "Rolling" is 1.
			if(Application.loadedLevelName != "_StartMenu" && Application.loadedLevelName != "CharacterSelecter")
			{
				if(PlayerPrefs.GetInt("Rolling") == 1)
				{
					GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
					GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
					GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
					GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
				}
			}
		}
        public void BuySubscription()
        {
			BuyProductID(kProductIDSubscription);
        }
          
        /// <summary>
        /// Starts a store transaction and grants nothing itself; the outcome arrives later in
        /// ProcessPurchase or OnPurchaseFailed. If not initialized, or the product is unknown or
        /// unavailable on this store, it only logs.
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
	                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
	                m_StoreController.InitiatePurchase(product);
	            }
	            else
	            {
	                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
	            }
			}
			else
			{
				Debug.Log("BuyProductID FAIL. Not initialized.");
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
	            Debug.Log("RestorePurchases FAIL. Not initialized.");
	            return;
	        }
	        
	        // If we are running on an Apple device ... 
	        if (Application.platform == RuntimePlatform.IPhonePlayer || 
	            Application.platform == RuntimePlatform.OSXPlayer)
	        {
	            // ... begin restoring purchases
	            Debug.Log("RestorePurchases started ...");
	            
	            // Fetch the Apple store-specific subsystem.
	            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
	      
	            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
	            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
	            apple.RestoreTransactions((result) => {
	                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
	                // no purchases are available to be restored.
	                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
	            });
	        }
	        // Otherwise ...
	        else
	        {
	            // We are not running on an Apple device. No work is necessary to restore purchases.
	            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
	        }
        }


        //  
        // --- IStoreListener
        //
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
			Debug.Log("OnInitialized: PASS");
            
            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }

  
        /// <summary>
        /// After this IsInitialized stays false, and buy and restore calls only log. The controller
        /// stays null, so a later Start on another Purchaser calls InitializePurchasing again.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check InitializationFailureReason for explanation.
	        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


		/// <summary>
		/// Unity Purchasing calls this for each transaction, including ones restored on Apple
		/// devices. IDs are compared ordinally, so they must match exactly, case included. Every
		/// path returns Complete, so the store finishes the transaction even for unrecognized IDs.
		/// Credits must therefore be in PlayerPrefs before returning, because the purchase is not
		/// delivered again.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			// A consumable product has been purchased by this user.
			if (String.Equals(args.purchasedProduct.definition.id, restock10, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 10);
				Restocks.updateRestock = true;
				ItemOverlay.lightenOverlay = true;
			}
			else if (String.Equals(args.purchasedProduct.definition.id, restock25, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				ItemOverlay.lightenOverlay = true;
				PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 25);
				Restocks.updateRestock = true;
				ItemOverlay.lightenOverlay = true;
			}
			else if (String.Equals(args.purchasedProduct.definition.id, restock60, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				ItemOverlay.lightenOverlay = true;
				PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 60);
				Restocks.updateRestock = true;
				ItemOverlay.lightenOverlay = true;
			}
			else if (String.Equals(args.purchasedProduct.definition.id, restock80, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				ItemOverlay.lightenOverlay = true;
				PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 80);
				Restocks.updateRestock = true;
				ItemOverlay.lightenOverlay = true;
			}
			else if (String.Equals(args.purchasedProduct.definition.id, revive5, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 5);
				Revives.updateRevive = true;
				RevivesRemaining.updateRevive = true;
				GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
				GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
				GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
				GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
			}
			else if (String.Equals(args.purchasedProduct.definition.id, revive12, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 12);
				Revives.updateRevive = true;
				RevivesRemaining.updateRevive = true;
				GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
				GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
				GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
				GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
			}
			else if (String.Equals(args.purchasedProduct.definition.id, revive30, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 30);
				Revives.updateRevive = true;
				RevivesRemaining.updateRevive = true;
				GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
				GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
				GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
				GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
			}
			else if (String.Equals(args.purchasedProduct.definition.id, revive40, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 40);
				Revives.updateRevive = true;
				RevivesRemaining.updateRevive = true;
				GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
				GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
				GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
				GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
			}
			// Non-Consumables
			else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				PlayerPrefs.SetInt("PurchasedGame", 1);
				Time.timeScale = 1;
				SwipeManager._allowSwipe = true;
				PurchaseChecker.alreadyPurchased = true;
				// Same sequence as BuyNonConsumable, so both paths must be changed together.
				if(SceneManager.GetActiveScene().name == "CharacterSelecter")
				{
					SceneManager.LoadScene("_StartMenu");
				}
				ButtonFunctions.checkUnlocked = true;
				Restocks.updateRestock = true;
				PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 10);
				PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 5);
				ItemOverlay.lightenOverlay = true;
				ItemOverlay.lightenOverlay = true;
				Restocks.updateRestock = true;
				ItemOverlay.lightenOverlay = true;
				Revives.updateRevive = true;
				RevivesRemaining.updateRevive = true;
				if(Application.loadedLevelName != "_StartMenu" && Application.loadedLevelName != "CharacterSelecter")
				{
					if(PlayerPrefs.GetInt("Rolling") == 1)
					{
						GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
						GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
						GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
						GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
					}
				}
			}
			// Or ... a subscription product has been purchased by this user.
			else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
			{
				// The subscription grants nothing here; only a log line is written.
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			}
			// Or ... an unknown product has been purchased by this user.
			else 
			{
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}
			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
			// saving purchased products to the cloud, and when that save is delayed. 
			return PurchaseProcessingResult.Complete;
		}
		/// <summary>
		/// Logs the store-specific ID, which can differ from the general IDs above.
		/// </summary>
		public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }


	}
}
