// Stand-in for UnityEngine.Purchasing.Product (Unity IAP), for running the game without Unity.
// No store here: a product is never available to purchase and never has a receipt.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get { return false; } }

        public bool hasReceipt { get { return false; } }

        public string transactionID { get { return null; } }

        public string receipt { get { return null; } }
    }
}
