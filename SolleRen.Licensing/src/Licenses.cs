using LicenceServer;

namespace SolleRen.Licensing
{
    /// <summary>
    /// The licence checks of the tools, answered by the licence server.
    /// </summary>
    public static class Licenses
    {
        public const string Product = "SolleRen Precast Concrete";

        /// <summary>The server's reason for the last refusal.</summary>
        public static string LastRefusal { get; private set; }

        public static bool CheckForColumnReinforcementLicense()
        {
            return Check("ColumnReinforcement");
        }

        internal static bool Check(string component)
        {
            var granted = LicenceServerClient.RequestLicence(Product, component, out var reason);
            LastRefusal = granted ? null : reason;
            return granted;
        }
    }
}
