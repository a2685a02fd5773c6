using LicenceServer;

namespace Ac.Products.Licence
{
    /// <summary>
    /// Licence checks of installed package components, answered by the licence server.
    /// </summary>
    public static class Manager
    {
        public static bool CheckLicence(Package package, InstalledPackageBase installedPackage, string componentId)
        {
            if (package == null || installedPackage == null || installedPackage.InstalledComponents.GetInstalledComponent(componentId) == null)
                return false;

            return LicenceServerClient.RequestLicence(package.Definition.Id, componentId, out _);
        }
    }
}
