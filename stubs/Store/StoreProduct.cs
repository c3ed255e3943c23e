// Stand-in for the platform billing store (Google Play / App Store billing): one product of the store's list.
namespace Billing
{
    public class StoreProduct
    {
        // Product types: a consumable is bought again and again; an entitlement (non-consumable) is owned once and
        // given back by a restore; a month card is a consumable that pays a daily reward for its period.
        public const string Consumable = "consumable";
        public const string Entitled = "entitled";
        public const string MonthCard = "monthcard";

        public readonly string productId;
        public readonly string type;
        public readonly double price;
        public readonly string currency;
        public readonly string title;
        public readonly string description;
        // What the product gives, as the store lists it: item name and amount.
        public readonly string varName;
        public readonly int varValue;
        // Days a month card pays; 0 for the others.
        public readonly int periodDays;

        public StoreProduct(string productId, string type, double price, string title, string description, string varName, int varValue, int periodDays = 0)
        {
            this.productId = productId;
            this.type = type;
            this.price = price;
            this.currency = "USD";
            this.title = title;
            this.description = description;
            this.varName = varName;
            this.varValue = varValue;
            this.periodDays = periodDays;
        }

        public string localizedPrice
        {
            get { return "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture); }
        }
    }
}
