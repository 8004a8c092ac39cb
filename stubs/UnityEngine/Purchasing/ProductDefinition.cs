// Stand-in for UnityEngine.Purchasing.ProductDefinition (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }
    }
}
