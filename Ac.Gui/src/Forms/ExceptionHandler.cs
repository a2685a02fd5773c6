using System;
using System.Windows.Forms;

namespace Ac.Gui.Forms
{
    /// <summary>
    /// Shows an unexpected error to the user.
    /// </summary>
    public static class ExceptionHandler
    {
        public static void Show(Exception exception)
        {
            if (exception == null)
                return;

            MessageBox.Show(exception.ToString(), exception.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
