/*
 * Defines the in-app catalogue for the Soomla store library: one gem currency, four market-bought
 * packs that add 3, 10, 20 or 30 gems, and a lifetime item that removes ads. The getters hand
 * these static objects to the library as arrays and declare no categories.
 */
using UnityEngine;
using Soomla.Store;
using Soomla;

public class InAppAssets : IStoreAssets {

	public int GetVersion() {
		return 0;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{GEM_CURRENCY};
	}
	
	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{NO_ADS_LTVG};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{THREE_HINTS_PACK, TEN_HINTS_PACK, TWENTY_HINTS_PACK, THIRTY_HINTS_PACK};
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}

	//PRODUCT ID STRING
	public static string REMOVE_ADS_PRODUCT_ID = "unblockball.removead"; //Product Removed Ads
	/// <summary>
	/// These IDs must stay above the packs, because static initializers run in text order and a
	/// pack built before its ID string would receive null.
	/// </summary>
	public static string THREE_HINTS = "unblockball.3_hints"; //3 Hints $0.99
	public static string TEN_HINTS = "unblockball.10hints"; //10 Hints $1.99
	public static string TWENTY_HINTS = "unblockball.20hints"; //20 Hints $2.99
	public static string THIRTY_HINTS = "unblockball.30hints"; //30 Hints $3.99

	//VIRTUAL CURRENT	
	public static VirtualCurrency GEM_CURRENCY = new VirtualCurrency("Gem", string.Empty, "currency_gems");
	/// <summary>
	/// Repeats the currency's item ID, which the currency and the packs write as a literal, so
	/// changing it means changing every copy.
	/// </summary>
	public const string TYCOON_CURRENCY_ITEM_ID = "currency_gems";
	
	//PACKAGE
	public static VirtualCurrencyPack THREE_HINTS_PACK = new VirtualCurrencyPack("3 Hints", "3 Hints", THREE_HINTS, 3, "currency_gems", new PurchaseWithMarket(THREE_HINTS, 0.99));
	public static VirtualCurrencyPack TEN_HINTS_PACK = new VirtualCurrencyPack("10 Hints", "10 Hints", TEN_HINTS, 10, "currency_gems", new PurchaseWithMarket(TEN_HINTS, 1.99));
	public static VirtualCurrencyPack TWENTY_HINTS_PACK = new VirtualCurrencyPack("20 Hints", "20 Hints", TWENTY_HINTS, 20, "currency_gems", new PurchaseWithMarket(TWENTY_HINTS, 2.99));
	public static VirtualCurrencyPack THIRTY_HINTS_PACK = new VirtualCurrencyPack("30 Hints", "30 Hints", THIRTY_HINTS, 30, "currency_gems", new PurchaseWithMarket(THIRTY_HINTS, 3.99));
	
	/// <summary>
	/// A LifetimeVG is bought once and stays owned; it uses the remove-ads product ID as both item
	/// ID and market ID.
	/// </summary>
	public static VirtualGood NO_ADS_LTVG = new LifetimeVG("Remove All Ads", "Remove All Ads!", REMOVE_ADS_PRODUCT_ID, new PurchaseWithMarket(REMOVE_ADS_PRODUCT_ID, 0));
}
