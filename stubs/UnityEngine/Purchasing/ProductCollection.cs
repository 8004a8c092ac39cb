// Stand-in for UnityEngine.Purchasing.ProductCollection (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; private set; }

        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id)
                    return product;
            }
            return null;
        }
    }
}
