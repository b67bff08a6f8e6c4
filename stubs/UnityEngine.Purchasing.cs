// Stands in for Unity IAP, a billing service that can't be reached here: only the members that Purchaser
// calls and those it is called back on. The store starts at once and answers every purchase unpaid,
// unless a test's own call sets completePurchases.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }
    public enum PurchaseProcessingResult { Complete }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public class ProductDefinition { public string id; }
    public class Product { public ProductDefinition definition; }
    public class PurchaseEventArgs { public Product purchasedProduct; }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal Dictionary<string, Product> products = new Dictionary<string, Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products[id] = new Product { definition = new ProductDefinition { id = id } };
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Set only by a test's own call: purchases complete instead of failing.</summary>
        public static bool completePurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store { listener = listener, products = builder.products }, null);

        class Store : IStoreController
        {
            public IStoreListener listener;
            public Dictionary<string, Product> products;

            public void InitiatePurchase(string productId)
            {
                Engine.Record("Purchase asked " + productId);
                if (!products.TryGetValue(productId, out var product))
                    listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                else if (completePurchases)
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
