// Plain stand-in for the Soomla.Store billing service: the catalogue types that InAppAssets builds,
// SoomlaStore.Initialize keeping the catalogue, and StoreInventory.BuyItem answering as an unpaid
// market: nothing is granted and a log line says so.
using System;
using System.Linq;
using UnityEngine;

namespace Soomla
{
	public abstract class SoomlaEntity
	{
		public string name, description, itemId;

		protected SoomlaEntity(string name, string description, string itemId)
		{
			this.name = name;
			this.description = description;
			this.itemId = itemId;
		}
	}
}

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class PurchaseType
	{
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public string productId;
		public double price;
		public PurchaseWithMarket(string productId, double price) { this.productId = productId; this.price = price; }
	}

	public class VirtualCurrency : SoomlaEntity
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : SoomlaEntity
	{
		public int currencyAmount;
		public string currencyItemId;
		public PurchaseType purchaseType;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			this.currencyAmount = currencyAmount;
			this.currencyItemId = currencyItemId;
			this.purchaseType = purchaseType;
		}
	}

	public abstract class VirtualGood : SoomlaEntity
	{
		public PurchaseType purchaseType;
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { this.purchaseType = purchaseType; }
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCategory
	{
	}

	public static class SoomlaStore
	{
		internal static IStoreAssets assets;

		/// <summary>
		/// Only keeps the catalogue; the real store also sets up billing.
		/// </summary>
		public static void Initialize(IStoreAssets storeAssets) => assets = storeAssets;
	}

	public static class StoreInventory
	{
		/// <summary>
		/// Only looks the item up and logs; the real BuyItem starts a market purchase for a
		/// market-priced item and grants it once paid.
		/// </summary>
		public static void BuyItem(string itemId)
		{
			IStoreAssets assets = SoomlaStore.assets ?? throw new InvalidOperationException("the store is not initialized");
			SoomlaEntity item = assets.GetCurrencies().Cast<SoomlaEntity>().Concat(assets.GetGoods()).Concat(assets.GetCurrencyPacks())
				.FirstOrDefault(i => i.itemId == itemId) ?? throw new ArgumentException("no store item " + itemId);
			Debug.Log("store: " + item.name + " not bought: the market answered unpaid");
		}
	}
}
