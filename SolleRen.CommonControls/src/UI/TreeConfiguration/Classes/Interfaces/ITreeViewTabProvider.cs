namespace SolleRen.CommonControls.UI.TreeConfiguration.Classes.Interfaces
{
    /// <summary>
    /// One tab of a tree node. TAG is the key of the DataTemplate that shows the tab; Data is what
    /// the tab edits.
    /// </summary>
    public interface ITreeViewTabProvider
    {
        string TAG { get; set; }

        string DisplayName { get; set; }

        object Data { get; set; }
    }
}
