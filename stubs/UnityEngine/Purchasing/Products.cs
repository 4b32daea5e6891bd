// Stand-in for the Unity engine: Unity IAP products, their definitions and metadata, store-specific ids and the enums of the purchasing API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	/// <summary>A product's ids in the individual stores: store name to store-specific id.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores) m_Dic[store] = id;
		}

		internal string SpecificIDForStore(string store, string defaultValue) { return m_Dic.TryGetValue(store, out string id) ? id : defaultValue; }

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_Dic.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
		public ProductDefinition(string id, ProductType type) : this(id, id, type) { }

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public override bool Equals(object obj) { return obj is ProductDefinition other && id == other.id; }
		public override int GetHashCode() { return id == null ? 0 : id.GetHashCode(); }
	}

	public class ProductMetadata
	{
		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}

		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			// Every product starts out purchasable here; in Unity IAP the store's answer sets
			// this.
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		/// <summary>Always null in the stand-in, unless a test completed a purchase with FakeStore.CompletePurchaseForTest.</summary>
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

		public override bool Equals(object obj) { return obj is Product other && definition.Equals(other.definition); }
		public override int GetHashCode() { return definition.GetHashCode(); }
	}

	public class ProductCollection
	{
		readonly List<Product> m_Products;
		internal ProductCollection(IEnumerable<Product> products) { m_Products = products.ToList(); }

		public HashSet<Product> set { get { return new HashSet<Product>(m_Products); } }
		public Product[] all { get { return m_Products.ToArray(); } }
		public Product WithID(string id) { return m_Products.FirstOrDefault(p => p.definition.id == id); }

		internal void Add(Product product)
		{
			if (WithID(product.definition.id) == null) m_Products.Add(product);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; private set; }
	}
}
