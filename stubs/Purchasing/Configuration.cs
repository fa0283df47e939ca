// Stand-in for the in-app purchasing package's store setup: the module, the product list and store settings.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    /// <summary>The purchasing module; there is one.</summary>
    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    /// <summary>Names of the stores products can be listed in.</summary>
    public static class GooglePlay
    {
        public const string Name = nameof(GooglePlay);
    }

    /// <summary>A product's id in each store, filled with a collection initializer: { { id, store } }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> idsByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                idsByStore[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return idsByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Settings of one store, reached through ConfigurationBuilder.Configure.</summary>
    public interface IPurchasingConfiguration
    {
    }

    public interface IGooglePlayConfiguration : IPurchasingConfiguration
    {
        void SetPublicKey(string key);
    }

    /// <summary>Collects the products to sell before UnityPurchasing.Initialize.</summary>
    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> products = new List<ProductDefinition>();
        private readonly StoreSettings settings = new StoreSettings();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        internal IEnumerable<ProductDefinition> Products => products;

        /// <summary>Adds the product; adding an id again replaces the earlier one.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(product => product.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        /// <summary>The settings of a store; only the one kind the game asks for exists.</summary>
        public T Configure<T>() where T : IPurchasingConfiguration
        {
            if (settings is T configuration)
            {
                return configuration;
            }
            throw new NotSupportedException("No settings of type " + typeof(T).Name + ".");
        }

        private class StoreSettings : IGooglePlayConfiguration
        {
            private string publicKey;

            public void SetPublicKey(string key)
            {
                publicKey = key;
            }
        }
    }
}
