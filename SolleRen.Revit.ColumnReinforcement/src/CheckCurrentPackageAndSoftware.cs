/*
 * Reports whether product and component metadata can be loaded. When they cannot, it shows a
 * localized reinstall message and the exception details, and returns false.
 */
using System;
using System.Windows.Forms;
using Ac.Gui.Forms;
using Ac.Mui;

namespace SolleRen.Revit.ColumnReinforcement
{
    internal class CheckCurrentPackageAndSoftware
    {
        #region Methods

        public static bool Check()
        {
            try
            {
                // The discarded reads exist only to touch the static fields. The first access runs
                // the CurrentPackage and CurrentComponent static constructors, and anything they
                // throw lands in the catch.
                _ = CurrentPackage.Package.Definition.Id;
                _ = CurrentPackage.InstalledPackage.Id;
                _ = CurrentComponent.Component.Definition.Id;
                _ = CurrentComponent.InstalledComponent.Id;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(Localization.GetString("messageUnableToLoadProductInf") + Environment.NewLine +
                                Localization.GetString("messageReinstallProduct"));
                ExceptionHandler.Show(ex);
                return false;
            }
        }

        #endregion
    }
}
