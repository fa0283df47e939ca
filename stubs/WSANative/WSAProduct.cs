// Stand-in for the native store plugin's product record, which the game fills with store metadata.
namespace CI.WSANative.IAPStore
{
    public class WSAProduct
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public string FormattedPrice { get; set; }
        /// <summary>"Consumable" or "Durable".</summary>
        public string ProductType { get; set; }
    }
}
