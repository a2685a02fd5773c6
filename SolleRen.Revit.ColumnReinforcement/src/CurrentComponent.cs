/*
 * Resolves the product component with id CurrentComponentId.Id, and its installed counterpart,
 * once in a static constructor. It throws a localized exception at the first lookup that finds
 * nothing. Reading either field triggers this constructor and CurrentPackage's, so a failure
 * surfaces as a type initialization error on first use.
 */
using System;
using Ac.Mui;
using Ac.Products;

namespace SolleRen.Revit.ColumnReinforcement
{
    internal class CurrentComponent
    {
        #region Constructors

        static CurrentComponent()
        {
            if (CurrentPackage.Package == null)
                throw new Exception(Localization.GetString("messageUnableToLoadProductInformation") + CurrentComponentId.Id + "')");

            Component = CurrentPackage.Package.Components.GetComponent(CurrentComponentId.Id);
            if (Component == null)
                throw new Exception(Localization.GetString("messageSoftware") + CurrentComponentId.Id + Localization.GetString("messageNotFoundInProduct") +
                                    CurrentPackage.Package.Definition.Id + "')");

            // The installed side is checked only after the package definition yielded the
            // component.
            if (CurrentPackage.InstalledPackage == null)
                throw new Exception(Localization.GetString("messageUnableToLoadInstalledProduct") + CurrentComponentId.Id + "')");

            InstalledComponent =
                CurrentPackage.InstalledPackage.InstalledComponents.GetInstalledComponent(CurrentComponentId.Id);

            if (InstalledComponent == null)
                throw new Exception(Localization.GetString("messageInstalledSoftware") + CurrentComponentId.Id + Localization.GetString("messageNotFoundInProduct") +
                                    CurrentPackage.InstalledPackage.Id + "')");
        }

        #endregion

        #region Fields

        public static Component Component;
        public static InstalledComponent InstalledComponent;

        #endregion
    }
}
