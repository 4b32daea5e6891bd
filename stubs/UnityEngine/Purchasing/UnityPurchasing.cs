// Stand-in for the Unity engine: Unity IAP configuration, initialisation and a store that never takes money (every purchase fails unpaid).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Plugins")]

namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
		void InitiatePurchase(string productId, string payload);
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreExtension { }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IGooglePlayStoreExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		static StandardPurchasingModule s_Instance;
		StandardPurchasingModule() { }
		public static StandardPurchasingModule Instance() { return s_Instance ?? (s_Instance = new StandardPurchasingModule()); }

		/// <summary>The store this platform would use: Google Play on Android, the App Store on iOS, else Unity's fake store.</summary>
		internal static string StoreName
		{
			get
			{
				switch (Application.platform)
				{
					case RuntimePlatform.Android: return GooglePlay.Name;
					case RuntimePlatform.IPhonePlayer: return AppleAppStore.Name;
					default: return "fake";
				}
			}
		}
	}

	public class ConfigurationBuilder
	{
		readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public HashSet<ProductDefinition> products { get { return new HashSet<ProductDefinition>(m_Products); } }

		public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string specificId = storeIDs == null ? id : storeIDs.SpecificIDForStore(StandardPurchasingModule.StoreName, id);
			m_Products.RemoveAll(p => p.id == id);
			m_Products.Add(new ProductDefinition(id, specificId, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Answers listener.OnInitialized on the next frame with every configured product, priced by the fake store.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new FakeStore(listener, builder.products);
			StandInPump.NextFrame(() =>
			{
				FakeStore.s_Current = controller;
				listener.OnInitialized(controller, controller);
			});
		}
	}

	/// <summary>
	/// The stand-in's store: it knows the configured products but never takes money. Every purchase is answered with
	/// OnPurchaseFailed(product, PurchasingUnavailable); restores find nothing. Only a test may complete a purchase, through
	/// <see cref="CompletePurchaseForTest"/>; nothing in the stand-in calls it.
	/// </summary>
	public sealed class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
	{
		internal static FakeStore s_Current;
		/// <summary>The Google Play purchase data and signature of every purchase completed by a test, as a validating server would check them.</summary>
		internal static readonly HashSet<(string, string)> s_Issued = new HashSet<(string, string)>();
		static int s_NextTransaction = 1;
		readonly IStoreListener m_Listener;
		readonly ProductCollection m_Products;

		internal FakeStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
		{
			m_Listener = listener;
			m_Products = new ProductCollection(definitions.Select(Create));
		}

		static Product Create(ProductDefinition d)
		{
			return new Product(d, new ProductMetadata("$0.01", "Fake title for " + d.id, "Fake description", "USD", 0.01m));
		}

		public ProductCollection products { get { return m_Products; } }

		public void InitiatePurchase(Product product) { InitiatePurchase(product, ""); }
		public void InitiatePurchase(string productId) { InitiatePurchase(productId, ""); }

		public void InitiatePurchase(string productId, string payload)
		{
			Product product = m_Products.WithID(productId);
			if (product == null) Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
			InitiatePurchase(product, payload);
		}

		/// <summary>Never charges: the listener hears OnPurchaseFailed(product, PurchasingUnavailable) on the next frame.</summary>
		public void InitiatePurchase(Product product, string payload)
		{
			if (product == null) { Debug.Log("Trying to purchase null Product"); return; }
			StandInPump.NextFrame(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
		}

		public void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback)
		{
			foreach (ProductDefinition d in products) m_Products.Add(Create(d));
			StandInPump.NextFrame(() => successCallback?.Invoke());
		}

		public void ConfirmPendingPurchase(Product product) { }

		public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

		/// <summary>Nothing was ever bought, so there is nothing to restore: the callback hears false on the next frame.</summary>
		public void RestoreTransactions(Action<bool> callback) { StandInPump.NextFrame(() => callback?.Invoke(false)); }

		/// <summary>
		/// TEST-ONLY. Pretends the store completed a purchase of the given product of the last initialised store: the product
		/// gets a fake Google-Play-shaped receipt and the listener's ProcessPurchase is called right away. Returns its answer.
		/// </summary>
		public static PurchaseProcessingResult CompletePurchaseForTest(string productId)
		{
			FakeStore store = s_Current ?? throw new InvalidOperationException("Unity IAP has not finished initialising.");
			Product product = store.m_Products.WithID(productId) ?? throw new ArgumentException("Unknown product: " + productId, nameof(productId));
			int n = s_NextTransaction++;
			string transaction = "TEST.TRANSACTION." + n;
			string purchase = "{\"orderId\":\"" + transaction + "\",\"packageName\":\"" + Application.identifier + "\",\"productId\":\"" + product.definition.storeSpecificId +
				"\",\"purchaseTime\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0,\"purchaseToken\":\"test-token-" + n + "\"}";
			string payload = "{\"json\":" + Quote(purchase) + ",\"signature\":\"TEST-SIGNATURE\"}";
			s_Issued.Add((purchase, "TEST-SIGNATURE"));
			product.transactionID = transaction;
			product.receipt = "{\"Store\":\"" + StandardPurchasingModule.StoreName + "\",\"TransactionID\":\"" + transaction + "\",\"Payload\":" + Quote(payload) + "}";
			return store.m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		static string Quote(string s)
		{
			var sb = new StringBuilder("\"");
			foreach (char c in s) sb.Append(c == '"' || c == '\\' ? "\\" + c : c.ToString());
			return sb.Append('"').ToString();
		}
	}
}
