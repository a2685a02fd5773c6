namespace SolleRen.HelpWindow.ToolTipModlessWindow
{
    /// <summary>
    /// One entry of the help shown beside a control: a caption, its text and an optional picture
    /// (pack URI) and link.
    /// </summary>
    public class HelpItem
    {
        public string Caption { get; set; }

        public string Text { get; set; }

        public string ImageUri { get; set; }

        public string Url { get; set; }
    }
}
