// Stand-in for the in-app purchasing package's products: made-up store metadata, a receipt only once bought.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    /// <summary>What the store shows for a product.</summary>
    public class ProductMetadata
    {
        public ProductMetadata(string localizedTitle, string localizedDescription, string localizedPriceString)
        {
            this.localizedTitle = localizedTitle;
            this.localizedDescription = localizedDescription;
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string localizedPriceString { get; }
    }

    /// <summary>
    /// A product of the initialized store. Its title is the last dot-separated part of its id and
    /// its price is "$0.99". It has a receipt only after UnityPurchasing.CompletePurchaseForTest.
    /// </summary>
    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            string name = definition.id.Substring(definition.id.LastIndexOf('.') + 1);
            metadata = new ProductMetadata(name, "Description of " + name, "$0.99");
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        public string transactionID { get; internal set; }
    }

    /// <summary>The products of the initialized store.</summary>
    public class ProductCollection
    {
        private readonly List<Product> products = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (var definition in definitions)
            {
                products.Add(new Product(definition));
            }
        }

        internal int Count => products.Count;

        /// <summary>The product with this id, or null.</summary>
        public Product WithID(string id)
        {
            return products.Find(product => product.definition.id == id);
        }
    }
}
