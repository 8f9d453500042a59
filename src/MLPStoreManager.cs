/*
 * Keeps the game's store catalogue in one dictionary keyed by item Id and turns purchases into
 * player rewards. On start it loads the catalogue from local resource assets, can merge remote
 * JSON into it, and asks a store controller for real store prices. In-app purchases run
 * asynchronously: the controller reports success, the reward is applied, then a verification step
 * reports back, and only that report raises the public success event. Virtual-currency buys check
 * the player's money and finish at once. A single lock flag stops a second purchase until a
 * success, failure, cancel, restore or billing notice clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System.Globalization;

public class MLPStoreManager : Singleton<MLPStoreManager>
{
    //JSON constants
    protected const string STORE_PATH = "Store/MLPStoreItemsSet";
    protected const string REWARDABLE_PATH = "Reward/MLPRewardableFilterSet";
    protected const string MAP_REWARDABLE_PATH = "Reward/MLPMapRewardableFilterSet";
    protected const string DAILY_CHALLENGE_REWARD_PATH = "Reward/MLPRewardableChallengeFilterSet";
    /// <summary>
    /// Top-level keys of the remote JSON read by LoadRemoteData, one array per item category.
    /// </summary>
    protected const string NODE_STORE_INFO = "store_items_info";
    protected const string NODE_STORE_BOOSTER_INFO = "store_booster_items_info";
    protected const string NODE_STORE_POWERUP_INFO = "store_powerup_items_info";
    protected const string NODE_STORE_INAPP_INFO = "store_inapp_items_info";
    public const string POWERUP_SINGLE_ID = "powerup_single";
    public const string POWERUP_SQUARE_ID = "powerup_square";
    public const string POWERUP_ROW_ID = "powerup_row";
    public const string POWERUP_COLUMN_ID = "powerup_column";
    public const string POWERUP_DESTROYCOLOR_ID = "powerup_destroycolor";
    public const string POWERUP_CHANGECOLOR_ID = "powerup_changecolor";
    public const string HAVE_FREE_LIVES_PREF = "Have_free_lives";

    public const string TEST_REMOTE_JSON = "{\"store_inapp_items_info\":[{\"id\":\"coin_pack_medium\",\"name\":\"Hola\",\"description\":\"desc\",\"price\":\"0.50\",\"amount\":2,\"android_store_id\":\"juas\",\"ios_store_id\":\"jaus\",\"type\":2]}";

    /// <summary>
    /// Keys looked up inside an item's CustomData JSON by ParsePowerUpCustomData and
    /// ParseBoosterCustomData.
    /// </summary>
    protected const string NODE_CUSTOMDATA_POWERUP_ID = "powerupId";
    protected const string NODE_CUSTOMDATA_BOOSTER_ID = "boosterId";

    /// <summary>
    /// Tells listeners whether a purchase was paid through the platform store or with in-game
    /// money.
    /// </summary>
    public enum BuyType
    {
        RealMoney,
        VirtualMoney
    }

    /// <summary>
    /// Each event starts as an empty delegate, so it is never null and can be raised without
    /// subscribers.
    /// </summary>
    public static event Action<string, bool, BuyType> OnStoreItemBuySuccess = delegate { };
    public static event Action<string> OnStoreItemBuyFailed = delegate { };
    public static event Action<string> OnStoreItemBuyCancelled = delegate { };
    public static event Action<string> OnStoreBillingNotSupported = delegate { };
    public static event Action<bool, string> OnRestoreItemsFinished = delegate { };

    /// <summary>
    /// Overwritten by the loaded store asset's own setting in LoadLocalData.
    /// </summary>
    public bool AutoConsumePurchases = false;

    /// <summary>
    /// Working catalogue keyed by item Id, holding every category; AddItem stores clones, so later
    /// changes here do not change the source objects.
    /// </summary>
    protected Dictionary<string, MLPStoreItemData> StoreItems;
    /// <summary>
    /// In-app items matched against platform product ids by GetInAppProduct; rebuilt after local
    /// and remote in-app loads.
    /// </summary>
    protected List<MLPInAppStoreItemData> StoreInAppItems;
    /// <summary>
    /// Item Id to whole-unit price, filled by InitLTVValues.
    /// </summary>
    protected Dictionary<string, int> LTVValues;
    protected MLPStoreItemsSet itemsSet;
    protected MLPRewardableFilterSet rewardableItemsSet;
    protected MLPRewardableFilterSet mapRewardableItemsSet;
    protected MLPRewardableChallengeFilterSet rewardableChallengeFilterSet;
    protected MLPStoreController controller;

    /// <summary>
    /// Set while a purchase is in flight; BuyItem does nothing while it is true.
    /// </summary>
    protected bool IsPurchasingAnItem;
    protected bool isInitialized = false;
    /// <summary>
    /// Becomes true only when the product-price request returns a list; a resume retries the
    /// request while it is false.
    /// </summary>
    protected bool querySuccess = false;

    public string ANDROID_KEY = "YOUR_ANDROID_LICENSE_KEY";

    void Awake()
    {
        // Init runs before the verification subscription, so the catalogue exists before any
        // verified purchase is handled.
        Init(true);
        MLPInAppVerification.OnPurchaseVerified += HandleOnPurchaseVerified;
    }

    public void Init(bool initControllers = true)
    {
        // Guards against a second load; OnApplicationPause clears the flag to force a reload.
        if (!isInitialized)
        {
            isInitialized = true;
            Debug.Log("[MLPStoreManager] Init");
            StoreItems = new Dictionary<string, MLPStoreItemData>();
            StoreInAppItems = new List<MLPInAppStoreItemData>();

            IsPurchasingAnItem = false;
            // StoreItems must be created first, because LoadLocalData only fills it when it is not
            // null.
            LoadLocalData();

            InitControllers(initControllers);
        }
    }

    /// <summary>
    /// Unity calls this with false when the app resumes. If the earlier price query did not
    /// succeed, the flag is cleared and Init runs again, which rebuilds StoreItems from itemsSet
    /// and re-requests prices. Passing false keeps controller handlers from being subscribed a
    /// second time.
    /// </summary>
    public void OnApplicationPause(bool didPause)
    {
        if (!didPause)
        {
            if (!querySuccess)
            {
                isInitialized = false;
                Init(false);
            }
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Controller handlers are only removed when a controller was found or created.
        MLPInAppVerification.OnPurchaseVerified -= HandleOnPurchaseVerified;
        if (controller != null)
        {
            controller.OnProductListReceived -= HandleOnProductListReceived;
            controller.OnProductListRequestFailed -= HandleOnProductListRequestFailed;
            controller.OnPurchaseSuccess -= HandleOnPurchaseSuccess;
            controller.OnPurchaseCancelled -= HandleOnPurchaseCancelled;
            controller.OnPurchaseFailed -= HandleOnPurchaseFailed;
            controller.OnRestoreTransactionFinished -= HandleOnRestoreTransactionFinished;
            controller.OnStoreBillingNotSupported -= HandleOnStoreBillingNotSupported;
        }
    }

    /// <summary>
    /// Uses a store controller on a child object or creates an Android one, then requests prices
    /// for the in-app items. The request callback updates prices only when a list arrives, but
    /// starts RestorePurchases in both cases. With initControllers false the request is made again
    /// without adding handlers.
    /// </summary>
    public void InitControllers(bool initControllers = true)
    {
        Debug.Log("[MLPStoreManager] InitControllers");
        querySuccess = false;
        controller = GetComponentInChildren<MLPStoreController>();
        if (controller == null)
        {
            // The new controller is parented to this object so GetComponentInChildren finds it on
            // a later call.
            GameObject s = new GameObject();
            s.transform.parent = this.gameObject.transform;
            s.name = "storeController";
            controller = s.AddComponent<MLPStoreAndroidController>();
            controller.Init(ANDROID_KEY);
        }
        controller.RequestProductData(GetInAppItems(), (List<StoreProductData> _products) =>
        {
            if (_products != null)
            {
                Debug.Log("[MLPStoreManager] request product data received" + _products.Count);
                UpdateStoreItems(_products);
                // Set after the prices are applied, so a resume that finds it false repeats the
                // whole request.
                querySuccess = true;
            }
            RestorePurchases();
        });
        if (initControllers)
        {
            controller.OnProductListReceived += HandleOnProductListReceived;
            controller.OnProductListRequestFailed += HandleOnProductListRequestFailed;
            controller.OnPurchaseSuccess += HandleOnPurchaseSuccess;
            controller.OnPurchaseCancelled += HandleOnPurchaseCancelled;
            controller.OnPurchaseFailed += HandleOnPurchaseFailed;
            controller.OnRestoreTransactionFinished += HandleOnRestoreTransactionFinished;
            controller.OnStoreBillingNotSupported += HandleOnStoreBillingNotSupported;
            controller.OnConsumePurchaseFailed += Controller_OnConsumePurchaseFailed;
        }
    }

    /// <summary>
    /// Handled like a purchase failure: the lock is released and listeners get the error, but a
    /// separate state is tracked.
    /// </summary>
    void Controller_OnConsumePurchaseFailed(string error)
    {
        
        Debug.Log("[MLPStoreManager] PurchaseFailed: " + error);
        NotifyItemBuyFailed(error);
        MLPAnalyticsManager.StoreTracker.TrackBuyLocalytics(string.Empty, MLPAnalyticsManager.StoreTracker.PurchaseState.ConsumePurchaseFailed, false);
    }

    void HandleOnRestoreTransactionFinished(bool result, string error)
    {
        
    }

    void HandleOnPurchaseFailed(string error)
    {
        
        Debug.Log("[MLPStoreManager] PurchaseFailed: " + error);
        NotifyItemBuyFailed(error);
        MLPAnalyticsManager.StoreTracker.TrackBuyLocalytics(string.Empty, MLPAnalyticsManager.StoreTracker.PurchaseState.Failed, false);
    }

    void HandleOnPurchaseCancelled(string error)
    {
        
        Debug.Log("[MLPStoreManager] PurchaseCancelled: " + error);
        NotifyItemBuyCancelled(error);
        MLPAnalyticsManager.StoreTracker.TrackBuyLocalytics(string.Empty, MLPAnalyticsManager.StoreTracker.PurchaseState.Cancelled, false);
    }

    /// <summary>
    /// Runs when the store controller reports a completed transaction. The platform product id is
    /// mapped to a catalogue item through its Android store id, the reward is applied and the
    /// purchase counter grows. Verification is requested even if no item matched; the success event
    /// comes later from HandleOnPurchaseVerified.
    /// </summary>
    void HandleOnPurchaseSuccess(StoreTransactionData transactionData, bool fromRestore)
    {
        if (transactionData != null)
        {
            var product = GetInAppProduct(transactionData.productIdentifier);
            if (product != null)
            {
                string itemId = product.Id;
                // The item is read again from the catalogue by Id, so the reward uses the
                // StoreItems entry rather than the in-app list object.
                MLPStoreItemData storeItem = MLPStoreManager.Instance.GetItem(itemId);
                ApplyItemBought(storeItem);
                Singleton<MLPPlayerManager>.Instance.PurchasesCounter += 1;
            }

            MLPInAppVerification.Instance.VerifyPurchase(transactionData, fromRestore, !fromRestore, false);
            
            Debug.LogWarning("[MLPStoreManager] calling VerifyPurchases of MLPInAppVerification: " + transactionData.originalJson);
        }
    }

    void HandleOnProductListRequestFailed(string obj)
    {
        Debug.Log("[MLPStoreManager] productListRequestFailed:  " + obj);
    }

    /// <summary>
    /// Logging only; prices are applied by the RequestProductData callback in InitControllers.
    /// </summary>
    void HandleOnProductListReceived(List<StoreProductData> obj)
    {
        Debug.Log("[MLPStoreManager] productListReceived:  " + obj);
    }

    void HandleOnStoreBillingNotSupported(string obj)
    {
        Debug.Log("[MLPStoreManager]: billingNotSupported " + obj);
        NotifyStoreBillingNotSupported(obj);
    }

    /// <summary>
    /// Called by the verification step. On a Success state the buy is tracked, and for real
    /// purchases two analytics controllers also record it. The success notice is sent whatever the
    /// state, always as RealMoney and not continuable; with fromRestore true NotifyItemBuySuccess
    /// releases the lock but raises no event.
    /// </summary>
    void HandleOnPurchaseVerified(StoreTransactionData transactionData, bool isRealPurchase, MLPAnalyticsManager.StoreTracker.PurchaseState state, bool fromRestore)
    {
        string itemId = GetInAppProduct(transactionData.productIdentifier).Id;
        if (state == MLPAnalyticsManager.StoreTracker.PurchaseState.Success)
        {
            MLPAnalyticsManager.StoreTracker.TrackBuyLocalytics(itemId, state, !isRealPurchase);
            if (isRealPurchase)
            {
                ((MLPKochavaController)Singleton<MLPAnalyticsManager>.Instance.GetController(MLPAnalyticsControllerType.Kochava)).TrackBuyEvent(itemId, transactionData);
                ((MLPFacebookAnalyticsController)Singleton<MLPAnalyticsManager>.Instance.GetController(MLPAnalyticsControllerType.Facebook)).TrackBuyEvent(itemId, transactionData);
            }
        }
        NotifyItemBuySuccess(itemId, false, BuyType.RealMoney, fromRestore);
    }

    #region Load/Save
    /// <summary>
    /// Fills StoreItems from the resource asset in a fixed order: Items, Boosters, PowerUps,
    /// InAppItems, Continues. AddItem replaces an existing Id, so a later list wins when two lists
    /// share an Id. Without the asset StoreItems stays empty, and GetInAppItems then returns null.
    /// </summary>
    public void LoadLocalData()
    {
        Debug.Log("[MLPStoreManager] Loading Local Data");
        itemsSet = (MLPStoreItemsSet)Resources.Load(STORE_PATH, typeof(MLPStoreItemsSet));
        rewardableItemsSet = Resources.Load<MLPRewardableFilterSet>(REWARDABLE_PATH);
        mapRewardableItemsSet = Resources.Load<MLPRewardableFilterSet>(MAP_REWARDABLE_PATH);
        if (rewardableItemsSet != null)
        {
            // The reward filter sets are used as instantiated copies, so any change made at
            // runtime stays on the copy.
            rewardableItemsSet = Instantiate<MLPRewardableFilterSet>(rewardableItemsSet);
        }
        rewardableChallengeFilterSet = Resources.Load<MLPRewardableChallengeFilterSet>(DAILY_CHALLENGE_REWARD_PATH);
        if (mapRewardableItemsSet != null)
        {
            mapRewardableItemsSet = Instantiate<MLPRewardableFilterSet>(mapRewardableItemsSet);
        }
        if (StoreItems != null && itemsSet != null)
        {
            AutoConsumePurchases = itemsSet.AutoConsumePurchases;
            if (itemsSet.Items != null && itemsSet.Items.Count > 0)
            {
                foreach (MLPStoreItemData item in itemsSet.Items)
                {
                    AddItem(item);
                }
            }
            if (itemsSet.Boosters != null && itemsSet.Boosters.Count > 0)
            {
                foreach (MLPBoosterItemData item in itemsSet.Boosters)
                {
                    AddItem(item);
                }
            }
            if (itemsSet.PowerUps != null && itemsSet.PowerUps.Count > 0)
            {
                foreach (MLPPowerUpItemData item in itemsSet.PowerUps)
                {
                    AddItem(item);
                }
            }
            if (itemsSet.InAppItems != null && itemsSet.InAppItems.Count > 0)
            {
                foreach (MLPInAppStoreItemData item in itemsSet.InAppItems)
                {
                    AddItem(item);
                }
            }
            if (itemsSet.Continues != null && itemsSet.Continues.Count > 0)
            {
                foreach (MLPStoreItemData item in itemsSet.Continues)
                {
                    AddItem(item);
                }
            }
        }
        // Must follow the item load, since InitLTVValues reads this list.
        StoreInAppItems = GetInAppItems();
        InitLTVValues();
    }

    /// <summary>
    /// The lifetime Value is the price of the item, the amount earned from the player after the conversion.
    /// </summary>
    protected void InitLTVValues()
    {
        LTVValues = new Dictionary<string, int>();
        if (StoreInAppItems != null && StoreInAppItems.Count > 0)
        {
            foreach (MLPInAppStoreItemData item in StoreInAppItems)
            {
                string id = item.Id;
                int value = (int)(float.Parse(item.Price, NumberStyles.Currency));
                LTVValues.Add(id, value);
            }
        }
    }

    /// <summary>
    /// Merges four optional arrays from remote JSON into the catalogue. A JSON entry with an
    /// existing Id replaces that item. Entries whose FromJson gives null are skipped. Each
    /// non-empty section calls SaveData, so the merged state is written back into itemsSet. Only
    /// the in-app section refreshes StoreInAppItems, and LTVValues is not rebuilt here.
    /// </summary>
    public void LoadRemoteData(JSONNode jsonData)
    {
        Debug.Log("[MLPStoreManager] Loading Remote Data");
        if (StoreItems == null)
        {
            // The catalogue was never set up, so a full Init runs before merging.
            Init(true);
        }
        if (jsonData != null)
        {
            JSONNode storeItemsNode = jsonData[NODE_STORE_INFO];
            if (storeItemsNode != null)
            {
                JSONArray storeItemsArray = storeItemsNode.AsArray;
                if (storeItemsArray != null && storeItemsArray.Count > 0)
                {
                    for (int i = 0, count = storeItemsArray.Count; i < count; ++i)
                    {
                        JSONNode storeItemNode = storeItemsArray[i];
                        MLPStoreItemData remoteStoreItem = MLPStoreItemData.FromJson(storeItemNode);
                        if (remoteStoreItem != null)
                        {
                            AddItem(remoteStoreItem);
                        }
                    }
                    SaveData();
                }
            }
            else
            {
                Debug.Log("[MLPStoreManager] No Remote Items to Load.");
            }
            JSONNode storeBoosterItemsNode = jsonData[NODE_STORE_BOOSTER_INFO];
            if (storeBoosterItemsNode != null)
            {
                JSONArray storeBoosterItemsArray = storeBoosterItemsNode.AsArray;
                if (storeBoosterItemsArray != null && storeBoosterItemsArray.Count > 0)
                {
                    for (int i = 0, count = storeBoosterItemsArray.Count; i < count; ++i)
                    {
                        JSONNode storeItemNode = storeBoosterItemsArray[i];
                        MLPStoreItemData remoteStoreItem = MLPBoosterItemData.FromJson(storeItemNode);
                        if (remoteStoreItem != null)
                        {
                            AddItem(remoteStoreItem);
                        }
                    }
                    SaveData();
                }
            }
            else
            {
                Debug.Log("[MLPStoreManager] No Remote Booster Items to Load.");
            }
            JSONNode storePowerUpItemsNode = jsonData[NODE_STORE_POWERUP_INFO];
            if (storePowerUpItemsNode != null)
            {
                JSONArray storePowerUpItemsArray = storePowerUpItemsNode.AsArray;
                if (storePowerUpItemsArray != null && storePowerUpItemsArray.Count > 0)
                {
                    for (int i = 0, count = storePowerUpItemsArray.Count; i < count; ++i)
                    {
                        JSONNode storeItemNode = storePowerUpItemsArray[i];
                        MLPStoreItemData remoteStoreItem = MLPStoreItemData.FromJson(storeItemNode);
                        if (remoteStoreItem != null)
                        {
                            AddItem(remoteStoreItem);
                        }
                    }
                    SaveData();
                }
            }
            else
            {
                Debug.Log("[MLPStoreManager] No Remote Power Up Items to Load.");
            }
            JSONNode storeInAppItemsNode = jsonData[NODE_STORE_INAPP_INFO];
            if (storeInAppItemsNode != null)
            {
                JSONArray storeInAppItemsArray = storeInAppItemsNode.AsArray;
                if (storeInAppItemsArray != null && storeInAppItemsArray.Count > 0)
                {
                    for (int i = 0, count = storeInAppItemsArray.Count; i < count; ++i)
                    {
                        JSONNode storeItemNode = storeInAppItemsArray[i];
                        MLPStoreItemData remoteStoreItem = MLPInAppStoreItemData.FromJson(storeItemNode);
                        if (remoteStoreItem != null)
                        {
                            AddItem(remoteStoreItem);
                        }
                    }
                    SaveData();
                    // Refreshed after SaveData so the list reflects the merged in-app items now
                    // stored in itemsSet.
                    StoreInAppItems = GetInAppItems();
                }
            }
            else
            {
                Debug.Log("[MLPStoreManager] No Remote InApp Items to Load.");
            }
        }
        else
        {
            Debug.Log("[MLPStoreManager] No Remote Data to Load");
        }
    }

    /// <summary>
    /// Rebuilds the asset's category lists from StoreItems. The checks run in order, so an in-app
    /// item always goes to InAppItems even when it is also a booster or power-up. The Continues
    /// list is left as it is.
    /// </summary>
    public void SaveData() //only local data
    {
        Debug.Log("[MLPStoreManager] Saving Data");
        if (itemsSet != null)
        {
            itemsSet.Items = new List<MLPStoreItemData>();
            itemsSet.Boosters = new List<MLPBoosterItemData>();
            itemsSet.PowerUps = new List<MLPPowerUpItemData>();
            itemsSet.InAppItems = new List<MLPInAppStoreItemData>();
            foreach (string key in StoreItems.Keys)
            {
                MLPStoreItemData item = StoreItems[key];
                if (item.IsInAppItem())
                {
                    itemsSet.InAppItems.Add((MLPInAppStoreItemData)item);
                }
                else if (item is MLPBoosterItemData)
                {
                    itemsSet.Boosters.Add((MLPBoosterItemData)item);
                }
                else if (item is MLPPowerUpItemData)
                {
                    itemsSet.PowerUps.Add((MLPPowerUpItemData)item);
                }
                else
                {
                    itemsSet.Items.Add(item);
                }
            }
        }
    }
    #endregion

    #region EditorUtils
    /// <summary>
    /// Stores a clone of the item and returns the stored copy. An unknown Id is added; a known Id
    /// has its entry replaced through UpdateItem. A null item or null Id, or a missing dictionary,
    /// returns null and changes nothing.
    /// </summary>
    public MLPStoreItemData AddItem(MLPStoreItemData item)
    {
        MLPStoreItemData result = null;
        if (StoreItems != null)
        {
            if (item != null && item.Id != null)
            {
                string itemId = item.Id;
                if (StoreItems.ContainsKey(itemId))
                {
                    UpdateItem(item.Clone()); //just if not desired to modify locally 				
                }
                else
                {
                    StoreItems.Add(itemId, item.Clone());
                }
                result = StoreItems[itemId];
            }
        }
        return result;
    }

    public MLPStoreItemData RemoveItem(string itemId)
    {
        MLPStoreItemData result = null;
        if (StoreItems != null)
        {
            if (itemId != null && StoreItems.ContainsKey(itemId))
            {
                result = StoreItems[itemId];
                StoreItems.Remove(itemId);
            }
        }
        return result;
    }

    /// <summary>
    /// Only replaces an existing entry; an unknown or null Id returns null and adds nothing. The
    /// given object is stored as is, with no clone.
    /// </summary>
    public MLPStoreItemData UpdateItem(MLPStoreItemData newItemData)
    {
        MLPStoreItemData result = null;
        if (StoreItems != null)
        {
            if (newItemData != null)
            {
                string itemId = newItemData.Id;
                if (itemId != null && StoreItems.ContainsKey(itemId))
                {
                    StoreItems[itemId] = newItemData;
                    result = StoreItems[itemId];
                }
            }
        }
        return result;
    }
    #endregion

    #region Queries
    public MLPStoreItemData GetItem(string itemId)
    {
        MLPStoreItemData result = null;
        if (StoreItems != null)
        {
            if (itemId != null && StoreItems.ContainsKey(itemId))
            {
                result = StoreItems[itemId];
            }
        }
        return result;
    }

    /// <summary>
    /// Returns an empty list, never null, when nothing is rewardable.
    /// </summary>
    public List<MLPStoreItemData> GetRewardableItems()
    {
        List<MLPStoreItemData> itemList = new List<MLPStoreItemData>();

        if (StoreItems != null && StoreItems.Count > 0)
        {
            foreach (string key in StoreItems.Keys)
            {
                MLPStoreItemData item = StoreItems[key];
                if (item != null && item.IsRewardable)
                {
                    itemList.Add(item);
                }
            }
        }
        return itemList;
    }

    public List<MLPRewardableFilterItem> GetRewardableItemsByLevel()
    {
        // Filters by the player's last completed level.
        List<MLPRewardableFilterItem> itemList = rewardableItemsSet.GetRewardableFilterItemsPerlevel(Singleton<MLPPlayerManager>.Instance.GetLastCompletedLevelId());

        return itemList;
    }

    public List<MLPRewardableFilterItem> GetMapRewardableItemsByLevel(int level)
    {
        List<MLPRewardableFilterItem> itemList = mapRewardableItemsSet.GetRewardableFilterItemsPerlevel(level);

        return itemList;
    }

    public MLPStoreItemData GetRewardableChallengeFilterItemsPerDay(int day)
    {
        return rewardableChallengeFilterSet.GetRewardableChallengeFilterItemsPerDay(day);
    }

    /// <summary>
    /// Returns null rather than an empty list when the catalogue is empty, and an empty list when
    /// it has items but none of this type.
    /// </summary>
    public List<MLPStoreItemData> GetItemsByType(MLPStoreItemType type)
    {
        List<MLPStoreItemData> itemList = null;
        if (StoreItems != null && StoreItems.Count > 0)
        {
            itemList = new List<MLPStoreItemData>();
            foreach (string key in StoreItems.Keys)
            {
                MLPStoreItemData item = StoreItems[key];
                if (item.Type == type)
                {
                    itemList.Add(item);
                }
            }
        }
        return itemList;
    }

    /// <summary>
    /// Returns a new list holding the same item objects as the asset, so setting isShowedInShop
    /// here changes those shared items. The A/B value picks which of the two coin-pack variants is
    /// shown: a matching value shows the second and hides the first, anything else does the
    /// opposite.
    /// </summary>
    public List<MLPInAppStoreItemData> GetInAppItems()
    {
        if (itemsSet != null)
        {
            List<MLPInAppStoreItemData> itemList = new List<MLPInAppStoreItemData>(itemsSet.InAppItems);

            bool isEnabled = Singleton<MLPABTestManager>.Instance.GetValueForABTest(MLPABTest.USER_199) == Singleton<MLPABTestManager>.Instance.USER_PRICE_199_VALUE;
            bool showA = true;
            bool showB = false;

            if (isEnabled)
            {
                showA = false;
                showB = true;
            }

            foreach(var item in itemList)
            {
                if (item.Id == "Coins_Pack_01_a")
                {
                    item.isShowedInShop = showA;
                }

                if (item.Id == "Coins_Pack_01_b")
                {
                    item.isShowedInShop = showB;
                }
            }

            return itemList;
        }
        return null;
    }


    /// <summary>
    /// Returns the first Pack whose CustomData contains "starter"; dictionary order decides which
    /// one when several match.
    /// </summary>
    public MLPStoreItemData GetStarterPack()
    {
        List<MLPStoreItemData> packs = GetItemsByType(MLPStoreItemType.Pack);
        foreach (MLPStoreItemData pack in packs)
        {
            if (pack.CustomData != null && pack.CustomData.Contains("starter"))
            {
                return pack;
            }
        }
        return null;
    }

    /// <summary>
    /// The matching pack must be an in-app item or the cast throws. The Android store id returned
    /// is the key that GetInAppProduct and RestorePurchases compare against.
    /// </summary>
    public string GetStarterPackID()
    {
        MLPInAppStoreItemData starterPackData = (MLPInAppStoreItemData)GetStarterPack();
        if (starterPackData != null)
        {
            return starterPackData.AndroidStoreId;
        }
        return null;
    }

    /// <summary>
    /// Same search as GetStarterPack, over Lives items with "morelives" in CustomData.
    /// </summary>
    public MLPStoreItemData GetMoreLivesInApp()
    {
        List<MLPStoreItemData> lives = GetItemsByType(MLPStoreItemType.Lives);
        foreach (MLPStoreItemData life in lives)
        {
            if (life.CustomData != null && life.CustomData.Contains("morelives"))
            {
                return life;
            }
        }
        return null;
    }

    public string GetMoreLivesID()
    {
        MLPInAppStoreItemData MoreLivesPack = (MLPInAppStoreItemData)GetMoreLivesInApp();
        if (MoreLivesPack != null)
        {
            return MoreLivesPack.AndroidStoreId;
        }
        return null;
    }

    /// <summary>
    /// Same search over PowerUp items with "unlock_powerups" in CustomData.
    /// </summary>
    public MLPStoreItemData GetUnlockPowerUpsInApp()
    {
        List<MLPStoreItemData> powerUps = GetItemsByType(MLPStoreItemType.PowerUp);
        foreach (MLPStoreItemData powerUp in powerUps)
        {
            if (powerUp.CustomData != null && powerUp.CustomData.Contains("unlock_powerups"))
            {
                return powerUp;
            }
        }
        return null;
    }

    public string GetUnlockPowerUpsID()
    {
        MLPInAppStoreItemData UnlockPowerUpsPack = (MLPInAppStoreItemData)GetUnlockPowerUpsInApp();
        if (UnlockPowerUpsPack != null)
        {
            return UnlockPowerUpsPack.AndroidStoreId;
        }
        return null;
    }
    #endregion

    #region Actions
    /// <summary>
    /// Ignored for unknown items or while the lock is set. In-app items go to the store controller
    /// and finish through its events. Virtual items are applied and reported at once when the
    /// player has enough money; otherwise the Id is written to PlayerPrefs and the buy-coins pop-up
    /// is shown. Multiplier scales the reward amount.
    /// </summary>
    public void BuyItem(string itemId, bool continuable = false, MLPAnalyticsData.MLPStoreAnalyticsData.StoreSource storeTrack = MLPAnalyticsData.MLPStoreAnalyticsData.StoreSource.None, int multiplier = 1)
    {
        Debug.Log("[MLPStoreManager] Buy Item: " + itemId);
        MLPStoreItemData storeItem = GetItem(itemId);
        if (storeItem != null && !IsPurchasingAnItem)
        {
            Singleton<MLPAnalyticsManager>.Instance.StartStoreItemTrack(storeItem, continuable, storeTrack);
            LockPurchases(true);
            if (storeItem.IsInAppItem())
            {
                Debug.Log("[MLPStoreManager] purchasing item: " + itemId);
                // The callback is left empty because the outcome arrives through the controller's
                // purchase events.
                controller.PurchaseProduct((MLPInAppStoreItemData)storeItem, true, (bool didSucceed, string error) =>
                {
                    //Do nothing, we wait for the async call
                });
            }
            else
            {
                if (HasMoneyToBuy(storeItem))
                {
                    ApplyItemBought(storeItem, true, multiplier);
                    NotifyItemBuySuccess(itemId, continuable, BuyType.VirtualMoney);
                }
                else
                {
                    PlayerPrefs.SetString("TRACK_STORE_ITEM_BOUGHT", itemId);
                    // When a test pop-up is open, the coin pop-up is shown only after its close
                    // animation ends, and tile input is re-enabled first if the game scene is
                    // active.
                    MLPUIManager testPopUp = Singleton<MLPPopUpManager>.Instance.GetPreviousPopUp(MLPPopUpType.Test);
                    if (testPopUp != null)
                    {
                        testPopUp.ClosePopUp();
                        testPopUp.AnimationFinishedCallback = (uimanager) =>
                        {
                            testPopUp.gameObject.SetActive(false);
                            // A failure in re-enabling input is logged and does not stop the coin
                            // pop-up from opening.
                            try
                            {
                                if (Singleton<MLPLoadingManager>.Instance.GetCurrentScene() == MLPSceneEnum.GamePlay)
                                {
                                    AbstractTileInput.Instance.EnableInput();
                                }
                            }
                            catch (Exception error)
                            {
                                Debug.LogException(error);
                            }
                            MLPUIManager.ShowCorrectPopUp(MLPPopUpType.BuyCoinsPortrait, MLPPopUpType.BuyCoinsLandscape);
                        };
                    }
                    else
                    {
                        MLPUIManager.ShowCorrectPopUp(MLPPopUpType.BuyCoinsPortrait, MLPPopUpType.BuyCoinsLandscape);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts an asynchronous restore. Each restored transaction is matched against the starter
    /// pack, more-lives and unlock-power-ups store ids, and is granted only if the player lacks
    /// that unlock; only granted ones are sent to verification. NotifyRestoreFinished is called
    /// right after the request is issued, not inside the callback.
    /// </summary>
    public void RestorePurchases()
    {
        controller.RestorePurchases(productListData =>
        {
            
            Debug.Log("restored purchased product: " + productListData);
            foreach (StoreTransactionData transactionData in productListData)
            {
                var storeProductId = transactionData.productIdentifier;
                bool isValidPack = false;
                // Equals on the product id returns false when the lookup gives null, so a missing
                // pack never matches.
                if (storeProductId.Equals(GetStarterPackID()) && !Singleton<MLPPlayerManager>.Instance.HasStarterPackUnlocked())
                {
                    isValidPack = true;
                    MLPStarterPackController.SetStarterPackBought(true);
                }
                else if (storeProductId.Equals(GetMoreLivesID()) && !Singleton<MLPPlayerManager>.Instance.HasMoreLivesUnlocked())
                {
                    isValidPack = true;
                    Singleton<MLPPlayerManager>.Instance.UnlockMoreLives();
                }
                else if(storeProductId.Equals(GetUnlockPowerUpsID()) && !Singleton<MLPPlayerManager>.Instance.HasPowerUpsUnlocked())
                {
                    isValidPack = true;
                    Singleton<MLPPlayerManager>.Instance.UnlockPowerUps();
                }

                if (isValidPack)
                {
                    MLPInAppVerification.Instance.VerifyPurchase(transactionData, true, false, false);
                }
            }
        });

        NotifyRestoreFinished(string.Empty);
    }

    public void LockPurchases(bool lockPurchases)
    {
        IsPurchasingAnItem = lockPurchases;
    }

    /// <summary>
    /// Virtual-money buys are tracked here, while real-money buys are tracked in
    /// HandleOnPurchaseVerified. The lock is released in every case, but the event is raised only
    /// when fromRestore is false.
    /// </summary>
    public void NotifyItemBuySuccess(string itemId, bool continuable, BuyType buyType, bool fromRestore = false)
    {
        Debug.Log("[MLPStoreManager] NotifyItemBuySuccess: " + itemId + " -- " + fromRestore);

        if (buyType == BuyType.VirtualMoney)
        {
            MLPAnalyticsManager.StoreTracker.TrackBuyLocalytics(itemId, MLPAnalyticsManager.StoreTracker.PurchaseState.Success);
        }

        LockPurchases(false);

        if (OnStoreItemBuySuccess != null && !fromRestore)
        {
            Debug.Log("[MLPStoreManager] Notifying... " + itemId + " -- " + fromRestore);
            OnStoreItemBuySuccess(itemId, continuable, buyType);
        }
    }

    public void NotifyItemBuyFailed(string error)
    {
        
        Debug.Log("[MLPStoreManager] NotifyItemBuyFailed ");
        LockPurchases(false);
        if (OnStoreItemBuyFailed != null)
        {
            OnStoreItemBuyFailed(error);
        }
    }

    public void NotifyItemBuyCancelled(string error)
    {
        
        Debug.Log("[MLPStoreManager] NotifyItemBuyCancelled ");
        LockPurchases(false);
        if (OnStoreItemBuyCancelled != null)
        {
            OnStoreItemBuyCancelled(error);
        }
    }

    /// <summary>
    /// An empty error reports success. Any other value, null included, reports failure with that
    /// error.
    /// </summary>
    public void NotifyRestoreFinished(string error)
    {
        
        Debug.Log("[MLPStoreManager] NotifyRestoreFinished error: " + error);
        LockPurchases(false);
        if (error == string.Empty && OnRestoreItemsFinished != null)
        {
            Debug.Log(" 1 [MLPStoreManager] NotifyRestoreFinished error: " + error);
            OnRestoreItemsFinished(true, string.Empty);
        }
        else if (error != string.Empty && OnRestoreItemsFinished != null)
        {
            Debug.Log(" 2 [MLPStoreManager] NotifyRestoreFinished error: " + error);
            OnRestoreItemsFinished(false, error);
        }
    }

    public void NotifyStoreBillingNotSupported(string error)
    {
        Debug.Log("[MLPStoreManager] NotifyStoreBillingNotSupported error: " + error);
        LockPurchases(false);
        if (OnStoreBillingNotSupported != null)
        {
            OnStoreBillingNotSupported(error);
        }
    }

    /// <summary>
    /// Price is parsed with the current culture and no style flags. Example: 100 money and a price
    /// of "120" gives false; "100" gives true, since an equal amount is enough.
    /// </summary>
    protected bool HasMoneyToBuy(MLPStoreItemData storeItem)
    {
        bool result = false;
        if (storeItem != null)
        {
            float playerMoney = Singleton<MLPPlayerManager>.Instance.PlayerData.Money;
            float itemPrice = float.Parse(storeItem.Price);
            result = playerMoney >= itemPrice;
        }
        return result;
    }

    public bool HasMoneyToBuy(string storeItemID)
    {
        MLPStoreItemData storeItem = GetItem(storeItemID);
        return HasMoneyToBuy(storeItem);
    }

    /// <summary>
    /// For each returned product that matches an in-app item, the store's price, price text and
    /// description are written onto that item, and its StoreItems entry is replaced by that same
    /// object.
    /// </summary>
    protected void UpdateStoreItems(List<StoreProductData> products)
    {
        Debug.Log("[MLPStoreManager] Updating shop");
        if (products != null && products.Count > 0)
        {
            foreach (StoreProductData item in products)
            {
                MLPInAppStoreItemData storeItem = GetInAppProduct(item.productIdentifier);
                if (storeItem != null)
                {
                    storeItem.Price = item.price;
                    storeItem.PriceString = item.priceString;
                    storeItem.Description = item.description;
                    UpdateItem(storeItem);
                }
            }
        }
    }

    /// <summary>
    /// Linear search by Android store id; returns the first match, or null when none matches or the
    /// list is missing.
    /// </summary>
    public MLPInAppStoreItemData GetInAppProduct(string storeId)
    {
        if (StoreInAppItems != null)
        {
            Debug.Log("[MLPStoreManager] GetInAppProduct: " + storeId);

            foreach (var storeInApp in this.StoreInAppItems)
            {
                if (storeInApp.AndroidStoreId == storeId)
                {
                    return storeInApp;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Keyed by catalogue Id, not store id; unknown Ids give 0.
    /// </summary>
    public int GetLTV(string storeItemId)
    {
        int result = 0;
        if (LTVValues != null && LTVValues.ContainsKey(storeItemId))
        {
            result = LTVValues[storeItemId];
        }
        return result;
    }

    /// <summary>
    /// Grants an item's contents to the player and may charge its price. Amount is scaled by
    /// multiplier, and power-ups and boosters are added multiplier times. The item's own isFree
    /// flag, or a branch below, can turn off charging. The charge is the price rounded down, so
    /// "12,5" becomes "12.5", then 12 coins where '.' is the decimal separator.
    /// </summary>
    protected void ApplyItemBought(MLPStoreItemData storeItem, bool _spendMoney = true, int multiplier = 1)
    {
        if (storeItem != null && storeItem.Id != null)
        {
            Debug.Log("[MLPStoreManager] ApplyItemBought: " + storeItem.Id);

            MLPStoreItemType itemType = storeItem.Type;
            float itemPrice = float.Parse(storeItem.Price.Replace(',', '.'), NumberStyles.Currency);
            int itemAmount = storeItem.Amount * multiplier;
            bool spendMoney = _spendMoney && !storeItem.isFree;

            switch (itemType)
            {
                // Coins are always bought with real money, so the player gets the amount and is
                // never charged.
                case MLPStoreItemType.Coins:
                    Singleton<MLPPlayerManager>.Instance.AddMoney(itemAmount, true);
                    spendMoney = false;
                    break;
                case MLPStoreItemType.Lives:
                    if (!string.IsNullOrEmpty(storeItem.CustomData) && storeItem.CustomData.Contains("morelives"))
                    {
                        MLPMoreLivesController.SetMoreLivesBought(true);
                        spendMoney = false;
                    }
                    else
                    {
                        Singleton<MLPLivesManager>.Instance.AddLives(itemAmount);
                    }
                    break;
                case MLPStoreItemType.PowerUp:

                    // The unlock variant sets a permanent flag instead of adding an item and
                    // charges nothing.
                    if (!string.IsNullOrEmpty(storeItem.CustomData) && storeItem.CustomData.Contains("unlock_powerups"))
                    {
                        Singleton<MLPPlayerManager>.Instance.UnlockPowerUps();
                        spendMoney = false;
                    }
                    else
                    {
                        MLPItemData powerUpData = MLPItemData.CreateItem(storeItem);
                        // CustomData becomes the item Id, so the player receives the item named
                        // there rather than the store item's Id.
                        powerUpData.Id = storeItem.CustomData;
                        if (powerUpData != null)
                        {
                            for (int i = 0; i < multiplier; ++i)
                            {
                                Singleton<MLPPlayerManager>.Instance.AddItem(powerUpData);
                            }
                        }
                    }
                    break;
                case MLPStoreItemType.Booster:
                    MLPItemData boosterData = MLPItemData.CreateItem(storeItem);
                    boosterData.Id = storeItem.CustomData;
                    if (boosterData != null)
                    {
                        for (int i = 0; i < multiplier; ++i)
                        {
                            Singleton<MLPPlayerManager>.Instance.AddItem(boosterData);
                        }
                    }
                    break;
                // Each listed Id is looked up and applied with this pack's spendMoney flag. For
                // starter or coins packs that flag is false, so neither the contents nor the pack
                // itself is charged.
                case MLPStoreItemType.Pack:
                    if (storeItem.PackItems != null && storeItem.PackItems.Count > 0)
                    {
                        foreach (string item in storeItem.PackItems)
                        {
                            MLPStoreItemData packItem = MLPStoreManager.Instance.GetItem(item);
                            if (storeItem.IsStarterPack() || storeItem.IsCoinsPack())
                            {
                                spendMoney = false;
                            }
                            ApplyItemBought(packItem, spendMoney);
                        }
                    }
                    break;
                // Only power-up and booster contents are granted, each with the default arguments.
                case MLPStoreItemType.ContinuePack:
                    if (storeItem.PackItems != null && storeItem.PackItems.Count > 0)
                    {
                        foreach (string item in storeItem.PackItems)
                        {
                            MLPStoreItemData packItem = MLPStoreManager.Instance.GetItem(item);
                            if (packItem.Type == MLPStoreItemType.PowerUp || packItem.Type == MLPStoreItemType.Booster)
                            {
                                ApplyItemBought(packItem);
                            }
                        }
                    }
                    break;
                case MLPStoreItemType.HoursFreeLives:
                    if (!string.IsNullOrEmpty(storeItem.CustomData))
                    {
                        // CustomData must be a whole number of hours: "24" gives 24 hours of
                        // infinite lives, and non-numeric text makes int.Parse throw.
                        int hours = int.Parse(storeItem.CustomData);
                        Singleton<MLPLivesManager>.Instance.AddInfiniteLives(hours);
                    }
                    break;
            }
            // Applied after the switch, so branches above can cancel the charge.
            if (spendMoney)
            {
                Singleton<MLPPlayerManager>.Instance.SpendMoney(Mathf.FloorToInt(itemPrice), true);
            }
        }
    }

    /// <summary>
    /// Finds the player's own item for a power-up. When CustomData parses as JSON, the Id comes
    /// from its powerupId key; when CustomData is null the store Id is used. If no player item is
    /// found, a new item is created from the store data.
    /// </summary>
    protected MLPItemData ParsePowerUpCustomData(MLPStoreItemData powerUpData)
    {
        MLPItemData itemData = null;
        if (powerUpData != null && powerUpData.Type == MLPStoreItemType.PowerUp)
        {
            JSONNode json = powerUpData.CustomData != null ? JSONNode.Parse(powerUpData.CustomData) : null;
            if (json != null)
            {
                string itemID = (string)json[NODE_CUSTOMDATA_POWERUP_ID];
                if (itemID != null)
                {
                    itemData = Singleton<MLPPlayerManager>.Instance.GetItem(itemID);
                }
            }
            else
            {
                itemData = Singleton<MLPPlayerManager>.Instance.GetItem(powerUpData.Id);
            }
            if (itemData == null)
            {
                itemData = MLPItemData.CreateItem(powerUpData);
            }
        }
        return itemData;
    }

    /// <summary>
    /// Same lookup as ParsePowerUpCustomData, for boosters and the boosterId key.
    /// </summary>
    protected MLPItemData ParseBoosterCustomData(MLPStoreItemData boosterData)
    {
        MLPItemData itemData = null;
        if (boosterData != null && boosterData.Type == MLPStoreItemType.Booster)
        {
            JSONNode json = boosterData.CustomData != null ? JSONNode.Parse(boosterData.CustomData) : null;
            if (json != null)
            {
                string itemID = (string)json[NODE_CUSTOMDATA_BOOSTER_ID];
                if (itemID != null)
                {
                    itemData = Singleton<MLPPlayerManager>.Instance.GetItem(itemID);
                }
            }
            else
            {
                itemData = Singleton<MLPPlayerManager>.Instance.GetItem(boosterData.Id);
            }
            if (itemData == null)
            {
                itemData = MLPItemData.CreateItem(boosterData);
            }
        }
        return itemData;
    }
    #endregion
}
