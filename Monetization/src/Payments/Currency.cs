namespace Monetization.Payments
{
    /// <summary>
    /// The currencies offers are priced in, named by their ISO 4217 codes.
    /// </summary>
    public enum Currency
    {
        USD,
        EUR,
        GBP
    }

    public static class CurrencyExtensions
    {
        /// <summary>
        /// The ISO 4217 code that checkout links carry.
        /// </summary>
        public static string ToCurrencyCode(this Currency currency)
        {
            return currency.ToString();
        }
    }
}
