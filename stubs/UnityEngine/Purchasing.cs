// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that can't be had here. The
// store answers unpaid: every purchase fails, unless a test's own call sets approvePurchases.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);

		void OnInitializeFailed (InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);

		void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase (Product product);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product> ();

		public Product WithID (string id)
		{
			return all.Find (p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class StandardPurchasingModule
	{
		/// <summary>
		/// Each call returns a new module in this stub, unlike Unity IAP, where Instance hands back
		/// one shared module.
		/// </summary>
		public static StandardPurchasingModule Instance ()
		{
			return new StandardPurchasingModule ();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> ids = new List<string> ();

		public static ConfigurationBuilder Instance (StandardPurchasingModule module)
		{
			return new ConfigurationBuilder ();
		}

		/// <summary>
		/// The product type is dropped in this stub, which records only the id, while Unity IAP
		/// keeps a product definition with its type.
		/// </summary>
		public ConfigurationBuilder AddProduct (string id, ProductType type)
		{
			ids.Add (id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Stand-in setting, off after every reset: only a test's own call turns it on.
		/// </summary>
		public static bool approvePurchases;

		// The store answers in a later frame, with a product for each id, available to purchase.
		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store { listener = listener };
			foreach (string id in builder.ids)
				store.products.all.Add (new Product { definition = new ProductDefinition { id = id, storeSpecificId = id }, availableToPurchase = true });
			EngineLoop.Later (() => listener.OnInitialized (store, store));
		}

		class Store : IStoreController, IExtensionProvider
		{
			internal IStoreListener listener;
			readonly ProductCollection m_products = new ProductCollection ();

			public ProductCollection products {
				get { return m_products; }
			}

			public void InitiatePurchase (Product product)
			{
				if (!approvePurchases) {
					EngineLoop.Later (() => listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined));
					return;
				}
				// The receipt's Payload is JSON whose "json" field holds the order as JSON.
				string order = JsonConvert.SerializeObject (new Dictionary<string, string> { { "productId", product.definition.storeSpecificId }, { "orderId", Guid.NewGuid ().ToString () } });
				string payload = JsonConvert.SerializeObject (new Dictionary<string, string> { { "json", order }, { "signature", "" } });
				product.receipt = JsonConvert.SerializeObject (new Dictionary<string, string> { { "Store", "StandIn" }, { "Payload", payload } });
				EngineLoop.Later (() => listener.ProcessPurchase (new PurchaseEventArgs { purchasedProduct = product }));
			}
		}
	}

	public static class MiniJsonExtensions
	{
		public static Hashtable HashtableFromJson (string json)
		{
			return JsonConvert.DeserializeObject<Hashtable> (json);
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IExtensionProvider
	{
	}
}
