using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Common.Tools
{
    /// <summary>
    /// A checkout link: the product's address in a store and the payment's parameters, each
    /// escaped. A parameter without a value is left out.
    /// </summary>
    public abstract class WebPayment
    {
        private readonly Uri _productUri;
        private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();

        protected WebPayment(Uri storeUri, string productId)
        {
            _productUri = new Uri(storeUri, Uri.EscapeDataString(productId));
        }

        protected void AddParameter(string name, object value)
        {
            if (value != null)
                _parameters.Add(new KeyValuePair<string, string>(name, Convert.ToString(value, CultureInfo.InvariantCulture)));
        }

        public void SetPaymentSessionGuid(Guid paymentSessionGuid)
        {
            AddParameter("session", paymentSessionGuid);
        }

        public virtual string GenerateLink()
        {
            var query = _parameters.Select(parameter => parameter.Key + "=" + Uri.EscapeDataString(parameter.Value));
            return _productUri.AbsoluteUri + "?" + string.Join("&", query);
        }
    }

    /// <summary>
    /// A link to the FastSpring store. The two-step payment puts the product in the cart first,
    /// then goes on to the checkout.
    /// </summary>
    public class FastSpringPayment : WebPayment
    {
        private static readonly Uri TestStoreUri = new Uri("https://sites.fastspring.com/dravoto/product/");

        private FastSpringPayment(Uri storeUri, string productId) : base(storeUri, productId)
        {
        }

        public static FastSpringPayment CreateTwoStepTestStorePayment(string productId, string coupon, decimal price, string referrer, string currencyCode)
        {
            var payment = new FastSpringPayment(TestStoreUri, productId);
            payment.AddParameter("action", "adds");
            payment.AddParameter("mode", "test");
            payment.AddParameter("coupon", coupon);
            payment.AddParameter("price", price);
            payment.AddParameter("referrer", referrer);
            payment.AddParameter("currency", currencyCode);
            return payment;
        }
    }

    /// <summary>
    /// A direct link to a contextual-commerce store. Each link made is reported to analytics.
    /// </summary>
    public class DirectContextualCommercePayment : WebPayment
    {
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        private readonly string _productId;

        public DirectContextualCommercePayment(IWebPaymentAnalyticsSender webPaymentAnalyticsSender, decimal price, IUriProvider uriProvider,
                                               string productId, string country, decimal discountAmount)
            : base(uriProvider.GetUri(), productId)
        {
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _productId = productId;
            AddParameter("price", price);
            AddParameter("country", country);
            AddParameter("discount", discountAmount);
        }

        public override string GenerateLink()
        {
            var link = base.GenerateLink();
            _webPaymentAnalyticsSender.SendPaymentLinkGenerated(_productId, link);
            return link;
        }
    }

    /// <summary>
    /// Sends the checkout links made to analytics. The host program hands it in.
    /// </summary>
    public interface IWebPaymentAnalyticsSender
    {
        void SendPaymentLinkGenerated(string productId, string link);
    }

    /// <summary>
    /// Tells whether the program runs against the test stores. The host program hands it in.
    /// </summary>
    public interface IEnvironmentProvider
    {
        bool IsTestEnvironment { get; }
    }
}
