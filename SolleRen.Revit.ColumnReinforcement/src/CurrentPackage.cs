/*
 * Loads the product package, and the installed package matching this assembly, once in a static
 * constructor that throws if either is missing. CheckLicence passes both, with the component id,
 * to the licence manager.
 */
using System;
using System.Reflection;
using Ac.Products;
using Ac.Products.Licence;

namespace SolleRen.Revit.ColumnReinforcement
{
    internal class CurrentPackage
    {
        #region Constructors

        static CurrentPackage()
        {
            Package = Package.Load();
            if (Package == null)
                throw new Exception("Failed to load product information for software '" + CurrentComponentId.Id + "')");
            // The executing assembly's file location is what links this add-in to a particular
            // installation.
            InstalledPackage = InstalledPackageAnalizer.GetInstalledPackage(Package, Assembly.GetExecutingAssembly().Location);

            if (InstalledPackage == null)
                throw new Exception("Failed to load installed product information for software '" + CurrentComponentId.Id + "')");
        }

        #endregion

        #region Methods

        public static bool CheckLicence()
        {
            return Manager.CheckLicence(Package, InstalledPackage, CurrentComponentId.Id);
        }


        #endregion

        #region Fields

        public static Package Package;
        public static InstalledPackageBase InstalledPackage;

        #endregion
    }
}
