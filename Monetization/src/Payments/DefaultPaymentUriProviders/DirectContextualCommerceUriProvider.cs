using System;
using Common.Tools;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    /// <summary>
    /// Gives the store address that checkout links start with.
    /// </summary>
    public interface IUriProvider
    {
        Uri GetUri();
    }

    /// <summary>
    /// The contextual-commerce store: the test store in a test environment, the live one otherwise.
    /// </summary>
    public class DirectContextualCommerceUriProvider : IUriProvider
    {
        private static readonly Uri LiveStoreUri = new Uri("https://dravoto.onfastspring.com/");
        private static readonly Uri TestStoreUri = new Uri("https://dravoto.test.onfastspring.com/");

        private readonly IEnvironmentProvider _environmentProvider;

        public DirectContextualCommerceUriProvider(IEnvironmentProvider environmentProvider)
        {
            _environmentProvider = environmentProvider;
        }

        public Uri GetUri()
        {
            return _environmentProvider.IsTestEnvironment ? TestStoreUri : LiveStoreUri;
        }
    }
}
