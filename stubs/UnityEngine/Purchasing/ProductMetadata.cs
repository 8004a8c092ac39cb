// Stand-in for UnityEngine.Purchasing.ProductMetadata (Unity IAP), for running the game without
// Unity. No store answered, so there is no title and no price.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        internal ProductMetadata()
        {
        }

        public string localizedPriceString { get { return ""; } }

        public string localizedTitle { get { return ""; } }

        public string localizedDescription { get { return ""; } }

        public string isoCurrencyCode { get { return ""; } }

        public decimal localizedPrice { get { return 0m; } }
    }
}
