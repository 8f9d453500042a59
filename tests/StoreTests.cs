/*
 * Exercises MLPStoreManager's catalogue, coin purchases, in-app purchases and restores, reading
 * the player's money and items back through MLPPlayerManager. Coin purchases are complete when
 * BuyItem returns, while in-app purchases go through BillingService.Backend and are checked after
 * Host.Step. PaidBilling is a backend that answers a chosen BillingResult and passes every
 * receipt. Each test records successful buys in bought through OnStoreItemBuySuccess, so a refused
 * buy leaves that list empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Billing;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Source = MLPAnalyticsData.MLPStoreAnalyticsData.StoreSource;

/// <summary>A store that sells: the purchase answers Result and its receipt verifies.</summary>
class PaidBilling : IBillingBackend
{
	/// <summary>
	/// Defaults to Purchased. A test sets Failed or Cancelled to make Purchase refuse.
	/// </summary>
	public BillingResult Result = BillingResult.Purchased;
	public List<BillingPurchase> Owned = new List<BillingPurchase>();
	public List<BillingProduct> QueryProducts(IList<string> productIds) { return new List<BillingProduct>(); }
	/// <summary>
	/// Any product id gets a purchase with an empty JSON object as its receipt, and the answer is
	/// whatever Result holds.
	/// </summary>
	public BillingResult Purchase(string productId, out BillingPurchase purchase)
	{
		purchase = new BillingPurchase { ProductId = productId, OriginalJson = "{}" };
		return Result;
	}
	/// <summary>
	/// Returns Owned unchanged, so a test lists here the store ids it wants restored.
	/// </summary>
	public List<BillingPurchase> RestorePurchases() { return Owned; }
	public bool VerifyPurchase(string publicKey, BillingPurchase purchase) { return true; }
}

public class StoreTests : GameTest
{
	static MLPStoreManager Store { get { return Singleton<MLPStoreManager>.Instance; } }
	static MLPPlayerManager Player { get { return Singleton<MLPPlayerManager>.Instance; } }
	/// <summary>
	/// xUnit builds a new instance of the test class for each test, so this list starts empty in
	/// every test.
	/// </summary>
	readonly List<string> bought = new List<string>();

	public StoreTests()
	{
		// Each entry joins the id, the continuable flag and the item type, e.g. "Booster_Bomb_1
		// True VirtualMoney".
		MLPStoreManager.OnStoreItemBuySuccess += (id, continuable, type) => bought.Add(id + " " + continuable + " " + type);
	}

	static void Money(float money)
	{
		// Saving matters because tests that call Init or reset the host read the money back from
		// saved data.
		Player.PlayerData.Money = money;
		Player.Save();
	}

	static int Owned(string id)
	{
		MLPItemData item = Player.GetItem(id);
		// An item never given counts as 0 instead of throwing.
		return item == null ? 0 : item.Amount;
	}

	static string FirstCoinPackShown()
	{
		// Single throws unless exactly one Coins_Pack_01 variant is marked isShowedInShop.
		return Store.GetInAppItems().Single(i => i.Id.StartsWith("Coins_Pack_01") && i.isShowedInShop).Id;
	}

	[Fact]
	public void TheCatalogueIsLoadedAndOneFirstCoinPackIsShownOnEveryStart()
	{
		Assert.IsType<MLPBoosterItemData>(Store.GetItem("Booster_Bomb_1"));
		Assert.IsType<MLPPowerUpItemData>(Store.GetItem("PowerUp_Row_1"));
		Assert.True(Store.GetItem("Coins_Pack_02").IsInAppItem());
		Assert.Equal(new[] { "CP_Booster_Pack" }, Store.GetItemsByType(MLPStoreItemType.ContinuePack).Select(i => i.Id));
		Assert.Equal(new[] { "Lives_1", "Booster_Bomb_1", "PowerUp_Single_1" }, Store.GetRewardableItems().Select(i => i.Id));
		string shown = FirstCoinPackShown();
		// All ten restarts must show the same variant as the first start.
		for (int start = 0; start < 10; start++)
		{
			Host.Reset();
			Assert.Equal(shown, FirstCoinPackShown());
		}
	}

	[Fact]
	public void RewardsAndOneTimePacksAreFoundByLevelDayAndKind()
	{
		// Gives the player a completed level 5 before the level-based lookups.
		Player.PlayerData.LevelResults.Add(new MLPLevelResultData { LevelId = 5 });

		Assert.Equal(new[] { "Lives_1", "Booster_Bomb_1" }, Store.GetRewardableItemsByLevel().SelectMany(f => f.StoreItemIds));
		Assert.Equal(new[] { "PowerUp_Single_1", "Free_Lives_1h" }, Store.GetMapRewardableItemsByLevel(20).SelectMany(f => f.StoreItemIds));
		// Day 3 has a challenge reward and day 8 has none.
		Assert.Equal("PowerUp_Single_1", Store.GetRewardableChallengeFilterItemsPerDay(3).Id);
		Assert.Null(Store.GetRewardableChallengeFilterItemsPerDay(8));
		Assert.Equal(new[] { 4, 0 }, new[] { Store.GetLTV("Coins_Pack_02"), Store.GetLTV("Lives_1") });
		Assert.Equal(new[] { "starter_pack", "more_lives", "unlock_powerups" }, new[] { Store.GetStarterPackID(), Store.GetMoreLivesID(), Store.GetUnlockPowerUpsID() });
	}

	[Fact]
	public void TheConfigsStoreItemsReplaceAndAddToTheCatalogue()
	{
		ServeConfig();
		MLPConfigManager config = Singleton<MLPConfigManager>.Instance;
		bool loaded = false;
		MLPConfigManager.OnConfigLoaded += c => loaded = true;
		// ParseJson runs as a coroutine, so the host is stepped until OnConfigLoaded fires. After
		// that, the config's price for Coins_Pack_01_a is the one in the catalogue.
		config.StartCoroutine(config.ParseJson("http://config.example/config_v2.json"));
		Assert.True(Host.RunUntil(() => loaded));
		Assert.Equal("1.49", Store.GetItem("Coins_Pack_01_a").Price);

		// Single quotes keep the literal readable and are turned into double quotes before
		// parsing. Lives_5 costs 300 for 10 lives, the bomb booster 30, and the row power-up 60
		// for 2. Pack_Boosters is free and holds a 500-coin item, and Coins_Pack_03 is an in-app
		// pack of 4000.
		Store.LoadRemoteData(JSON.Parse("{'store_items_info':[{'id':'Lives_5','type':0,'price':'300','amount':10},{'id':'Pack_Boosters','type':4,'price':'0','amount':1,'pack_items':['PackItem_Coins_500']}],'store_booster_items_info':[{'id':'Booster_Bomb_1','type':3,'price':'30','amount':1,'custom_data':'booster_bomb'}],'store_powerup_items_info':[{'id':'PowerUp_Row_1','type':1,'price':'60','amount':2,'custom_data':'powerup_row'}],'store_inapp_items_info':[{'id':'Coins_Pack_03','type':2,'price':'9.99','amount':4000,'android_store_id':'coins_pack_03'}]}".Replace('\'', '"')));
		Money(400);
		BillingService.Backend = new PaidBilling();
		foreach (string id in new[] { "Lives_5", "Booster_Bomb_1", "PowerUp_Row_1", "Pack_Boosters", "Coins_Pack_03" })
		{
			Store.BuyItem(id);
		}
		// The in-app Coins_Pack_03 is checked only after one host step.
		Host.Step();

		// Trace: 400 - 300 - 30 - 60 - 0 leaves 10. The pack adds 500 and the in-app pack 4000, so
		// the new remote prices were the ones charged.
		Assert.Equal(10 + 500 + 4000, Player.PlayerData.Money);
		Assert.Equal(new[] { 1, 2 }, new[] { Owned("booster_bomb"), Owned("powerup_row") });
		Assert.Equal(MLPLivesManager.MAX_LIVES + 10, Singleton<MLPLivesManager>.Instance.Lives);
		// Replacing Booster_Bomb_1 keeps its MLPBoosterItemData type, and the pack ids stay those
		// of the built-in catalogue.
		Assert.IsType<MLPBoosterItemData>(Store.GetItem("Booster_Bomb_1"));
		Assert.Equal(new[] { "starter_pack", "more_lives", "unlock_powerups" }, new[] { Store.GetStarterPackID(), Store.GetMoreLivesID(), Store.GetUnlockPowerUpsID() });
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AnItemSurvivesTheJsonRoundTripAndItemsSortByTypeThenId()
	{
		MLPStoreItemData pack = Store.GetItem("Starter_Pack");

		// ToJson, JSON.Parse, FromJson and Clone in a row must keep every field, PackItems
		// included.
		MLPStoreItemData read = MLPStoreItemData.FromJson(JSON.Parse(pack.ToJson())).Clone();

		Assert.Equal(new object[] { pack.Id, pack.Name, pack.Price, pack.PriceString, pack.Amount, pack.Type, pack.CustomData }, new object[] { read.Id, read.Name, read.Price, read.PriceString, read.Amount, read.Type, read.CustomData });
		Assert.Equal(pack.PackItems, read.PackItems);
		Assert.True(read.IsPack() && read.IsStarterPack() && !read.IsCoinsPack());
		Assert.False(Store.GetItem("Lives_1").IsPack());
		read.ItemImageContainerName = "Gems";
		// The path is Store/BuyItemPopUp/ followed by ItemImageContainerName.
		Assert.Equal("Store/BuyItemPopUp/Gems", read.GetItemImageContainerPath());
		List<MLPStoreItemData> items = new[] { "PowerUp_Row_1", "Booster_Bomb_1", "Lives_5", "PowerUp_DestroyColor_1", "Lives_1" }.Select(Store.GetItem).ToList();
		// Sort uses the items' own ordering: lives before power-ups before boosters, and ids in
		// order within a type.
		items.Sort();
		Assert.Equal(new[] { "Lives_1", "Lives_5", "PowerUp_DestroyColor_1", "PowerUp_Row_1", "Booster_Bomb_1" }, items.Select(i => i.Id));
	}

	[Fact]
	public void BuyingABoosterWithCoinsGivesItAndSavesThePlayer()
	{
		// The bomb booster costs 50 here, so 120 - 50 leaves 70.
		Money(120);

		// Passing true shows as True in the success event, and Source.Booster becomes the
		// analytics store source.
		Store.BuyItem("Booster_Bomb_1", true, Source.Booster);

		Assert.Equal(new[] { "Booster_Bomb_1 True VirtualMoney" }, bought);
		Assert.Equal(70, Player.PlayerData.Money);
		Assert.Equal(1, Owned("booster_bomb"));
		Assert.Equal(Source.Booster, Singleton<MLPAnalyticsManager>.Instance.AnalyticsData.StoreData.StoreSourceTrack);
		Assert.Contains(LocalyticsUnity.Localytics.Sent, e => e.Contains("Store_Purchase") && e.Contains("Booster_Bomb_1"));
		// Init reloads from saved data, so reading 70 again shows that BuyItem saved the player.
		Player.Init();
		Assert.Equal(70, Player.PlayerData.Money);
		Store.BuyItem("Booster_Bomb_1");
		Assert.Equal(2, Owned("booster_bomb"));
	}

	[Fact]
	public void EachKindOfItemReachesThePlayerAndItsPriceIsSpent()
	{
		Money(2500);
		// Gift is marked isFree, with a price of 500 and an amount of 2 colour boosters.
		Store.AddItem(new MLPStoreItemData { Id = "Gift", Type = MLPStoreItemType.Booster, Price = "500", Amount = 2, CustomData = "booster_color", isFree = true });

		foreach (string id in new[] { "Lives_5", "Free_Lives_24h", "PowerUp_Row_1", "Pack_Boosters", "CP_Booster_Pack", "Gift" })
		{
			Store.BuyItem(id);
		}

		Assert.Equal(6, bought.Count);
		// Six buys but only five deductions, totalling 1550 and none of them 500, so the free Gift
		// costs nothing.
		Assert.Equal(2500 - 250 - 900 - 80 - 200 - 120, Player.PlayerData.Money);
		Assert.Equal(MLPLivesManager.MAX_LIVES + 5, Singleton<MLPLivesManager>.Instance.Lives);
		// Free_Lives_24h sets the end of infinite lives about 24 hours from now.
		Assert.InRange(Singleton<MLPLivesManager>.Instance.InfiniteLivesEndTime, DateTime.UtcNow.AddHours(23.9), DateTime.UtcNow.AddHours(24));
		// Apart from the row power-up and the Gift's two colour boosters, these counts come from
		// the two packs.
		Assert.Equal(new[] { 1, 2, 1, 1, 2 }, new[] { "powerup_row", "booster_bomb", "booster_line", "powerup_single", "booster_color" }.Select(Owned));
	}

	/// <summary>
	/// 40 coins is below the booster's price of 50, and the buy-coins popup follows the screen's
	/// orientation.
	/// </summary>
	[Theory]
	[InlineData(1080, 1920, false, MLPPopUpType.BuyCoinsPortrait)]
	[InlineData(1920, 1080, true, MLPPopUpType.BuyCoinsLandscape)]
	public void WithoutEnoughCoinsNothingIsSpentAndTheBuyCoinsPopupOpens(int width, int height, bool testPopUpOpen, MLPPopUpType popUp)
	{
		Screen.width = width;
		Screen.height = height;
		Money(40);
		MLPPopUpManager popUps = Singleton<MLPPopUpManager>.Instance;
		// In landscape a Test popup is opened first. Afterwards GetPreviousPopUp no longer finds
		// it, so the buy-coins popup takes its place.
		MLPUIManager test = testPopUpOpen ? popUps.ShowPopUp(MLPPopUpType.Test) : null;

		Store.BuyItem("Booster_Bomb_1");
		Host.Step();

		Assert.Empty(bought);
		Assert.Equal(40, Player.PlayerData.Money);
		Assert.Equal(0, Owned("booster_bomb"));
		Assert.NotNull(popUps.GetPreviousPopUp(popUp));
		Assert.Null(popUps.GetPreviousPopUp(MLPPopUpType.Test));
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// The Failed row keeps the backend already in place, which the test expects to fail the
	/// purchase. Only the Cancelled row uses PaidBilling.
	/// </summary>
	[Theory]
	[InlineData(BillingResult.Failed)]
	[InlineData(BillingResult.Cancelled)]
	public void AnUnpaidInAppPurchaseGrantsNothingAndReleasesTheLock(BillingResult result)
	{
		if (result == BillingResult.Cancelled)
		{
			BillingService.Backend = new PaidBilling { Result = result };
		}
		List<string> ended = new List<string>();
		MLPStoreManager.OnStoreItemBuyFailed += e => ended.Add("failed");
		MLPStoreManager.OnStoreItemBuyCancelled += e => ended.Add("cancelled");
		MLPStoreManager.OnRestoreItemsFinished += (ok, e) => ended.Add("restored " + ok + e);
		Money(100);

		Store.BuyItem("Coins_Pack_02");
		Host.Step();
		Host.Step();

		// A restore reports success first, and then the purchase ends as failed or cancelled.
		Assert.Equal(new[] { "restored True", result == BillingResult.Failed ? "failed" : "cancelled" }, ended);
		Assert.Empty(bought);
		Assert.Equal(100, Player.PlayerData.Money);
		Assert.Equal(0, Player.PurchasesCounter);
		// A coin buy that succeeds right afterwards shows the refused in-app purchase did not
		// leave the store locked.
		Store.BuyItem("Booster_Bomb_1");
		Assert.Single(bought);
	}

	[Theory]
	[InlineData("Coins_Pack_02", 1500)]
	[InlineData("Starter_Pack", 500)]
	[InlineData("More_Lives", 0)]
	[InlineData("Unlock_PowerUps", 0)]
	public void APaidInAppPurchaseIsGrantedVerifiedAndTracked(string id, int coins)
	{
		BillingService.Backend = new PaidBilling();
		// With an adult age submitted, the IAP_SUCCESS event is expected below.
		Singleton<MLPAgeGateManager>.Instance.SubmitAge(30);
		List<string> verified = new List<string>();
		MLPInAppVerification.OnPurchaseVerified += (t, real, state, restore) => verified.Add(t.productIdentifier + " " + real + " " + state);
		Money(100);

		Store.BuyItem(id);
		Host.Step();

		// Verification reports the item's AndroidStoreId, not the catalogue id, and the success
		// event carries continuable False and RealMoney.
		string storeId = ((MLPInAppStoreItemData)Store.GetItem(id)).AndroidStoreId;
		Assert.Equal(new[] { storeId + " True Success" }, verified);
		Assert.Equal(new[] { id + " False RealMoney" }, bought);
		// Coins_Pack_02 adds 1500, and Starter_Pack adds 500 plus a line booster. The two unlock
		// packs add no coins.
		Assert.Equal(100 + coins, Player.PlayerData.Money);
		// PurchasesCounter goes up by one for the paid purchase.
		Assert.Equal(1, Player.PurchasesCounter);
		Assert.Equal(id == "Starter_Pack" ? 1 : 0, Owned("booster_line"));
		Assert.Equal(id == "More_Lives", Player.HasMoreLivesUnlocked());
		Assert.Equal(id == "Unlock_PowerUps", Player.HasPowerUpsUnlocked());
		Assert.Contains(Kochava.Sent, e => e.StartsWith("IAP_SUCCESS"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RestoreUnlocksTheOwnedPacksOnce()
	{
		// The backend restores the store ids of the starter pack and more lives, not their
		// catalogue ids.
		BillingService.Backend = new PaidBilling { Owned = { new BillingPurchase { ProductId = "starter_pack" }, new BillingPurchase { ProductId = "more_lives" } } };
		List<string> verified = new List<string>();
		MLPInAppVerification.OnPurchaseVerified += (t, real, state, restore) => verified.Add(t.productIdentifier + " " + restore);

		Store.RestorePurchases();
		Host.Step();
		Host.Step();

		// Restored purchases pass verification with the restore flag True and unlock their packs,
		// but raise no buy-success event.
		Assert.True(Player.HasStarterPackUnlocked());
		Assert.True(Player.HasMoreLivesUnlocked());
		Assert.False(Player.HasPowerUpsUnlocked());
		Assert.Equal(new[] { "starter_pack True", "more_lives True" }, verified);
		Assert.Empty(bought);
	}
}
