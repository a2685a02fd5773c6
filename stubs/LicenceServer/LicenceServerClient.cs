// Stand-in for the licence server: there is no licence server here, so every request is refused.
namespace LicenceServer
{
    public static class LicenceServerClient
    {
        /// <summary>
        /// Asks for a licence of the product's component. Always refused; the reason says why.
        /// </summary>
        public static bool RequestLicence(string product, string component, out string reason)
        {
            reason = "The licence server refused the request for '" + component + "': no licence is available.";
            return false;
        }
    }
}
