// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that can't be had here:
// Initialize hands the listener a store with the products, and every purchase answers unpaid
// (PaymentDeclined) unless a test's own call sets nextPurchasePaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController { void InitiatePurchase(string productId); }
    public interface IExtensionProvider { }
    public class ProductDefinition { public string id; }
    public class ProductMetadata { public string localizedTitle; }
    public class Product { public ProductDefinition definition; public ProductMetadata metadata; }
    public class PurchaseEventArgs { public Product purchasedProduct; }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products[id] = new Product { definition = new ProductDefinition { id = id }, metadata = new ProductMetadata { localizedTitle = id } };
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Only a test sets this; it makes the next purchase go through.
        public static bool nextPurchasePaid;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = builder.products };
            // The listener is told at once, inside this call, with one store as both controller
            // and extensions; Unity IAP reports initialization later, asynchronously.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            internal Dictionary<string, Product> products;

            public void InitiatePurchase(string productId)
            {
                var product = products[productId];
                // The outcome comes back inside InitiatePurchase itself, and the paid flag is
                // cleared after each call, whereas Unity IAP answers a purchase later.
                if (nextPurchasePaid) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                nextPurchasePaid = false;
            }
        }
    }
}
