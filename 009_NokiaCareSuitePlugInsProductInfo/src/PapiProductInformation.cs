/*
 * Reads a connected product's type, product code and software version from the detection
 * information of the product that the injected IPapi returns. Each getter fetches the product
 * again and logs a warning before wrapping a COMException as ProductInfoException. For the
 * software version, the parsed value is preferred over the raw one.
 */
using Nokia.ProductApi.ProductInformation;
using System.Runtime.InteropServices;
using Nokia.CareSuite.Diagnostics;
using Nokia.CareSuite.ProductAdaptation;
using Nokia.RD.PlugIn.Attributes;

namespace Nokia.CareSuite.PlugIns.ProductInformation
{
    [PlugIn]
    public sealed class PapiProductInformation : IProductInfo, IProductAdaptation
    {
        /// <summary>
        /// Set once by the importing constructor and used by every getter to get the current
        /// product.
        /// </summary>
        private readonly IPapi papi;

        [System.CLSCompliant(false)]
        [System.ComponentModel.Composition.ImportingConstructor]
        public PapiProductInformation(IPapi papi)
        {
            this.papi = papi;
        }

        #region IProductInfo Members
        string IProductAdaptation.ProductAdaptation
        {
            get { return "PAPI"; }
        }

        string IProductInfo.GetProductType()
        {
            // This call is outside the try block, so a COMException from GetProduct itself is not
            // wrapped in ProductInfoException.
            var product = papi.GetProduct();
            try
            {
                return product.ProductInformation.ProductDetection.ProductDetectionInformation.Type;
            }
            catch (COMException e)
            {
                Tracer<PapiProductInformation>.WriteWarning(e);
                throw new ProductInfoException("Reading ProductType fails.", e);
            }
        }

        string IProductInfo.GetProductCode()
        {
            var product = papi.GetProduct();
            try
            {
                // ProductCode is read through the IProductDetectionInformation3 interface, so the
                // detection information is cast to it first.
                var productDetectionInformation =
                    (IProductDetectionInformation3)product.ProductInformation.ProductDetection.ProductDetectionInformation;
                return productDetectionInformation.ProductCode;
            }
            catch (COMException e)
            {
                Tracer<PapiProductInformation>.WriteWarning(e);
                throw new ProductInfoException("Reading ProductCode fails.", e);
            }
        }

        string IProductInfo.GetSoftwareVersion()
        {
            var product = papi.GetProduct();
            try
            {
                var productDetectionInformation =
                    (IProductDetectionInformation3)product.ProductInformation.ProductDetection.ProductDetectionInformation;
                try
                {
                    return productDetectionInformation.SwVersionParsed;
                }
                catch (System.ArgumentException e)
                {
                    Tracer<PapiProductInformation>.WriteWarning(e);
                    // Falls back to the unparsed version string, and a COMException here still
                    // reaches the outer handler.
                    return productDetectionInformation.SwVersion;
                }
            }
            catch (COMException e)
            {
                Tracer<PapiProductInformation>.WriteWarning(e);
                throw new ProductInfoException("Reading SoftwareVersion fails.", e);
            }
        }
        #endregion
    }
}
