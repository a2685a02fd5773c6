/*
 * Code-behind class for a XAML resource dictionary; its constructor is empty.
 */
using System.Windows;

namespace SolleRen.Revit.ReinforcementTools.View.Column
{
    public partial class ColumnReinforcementTabTemplates : ResourceDictionary
    {
        public ColumnReinforcementTabTemplates()
        {
        }
    }
}
