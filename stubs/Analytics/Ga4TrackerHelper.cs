// Stand-in for the analytics service client: window tracking records which windows were opened.
using System.Windows;

namespace SolleRen.DataAnalytics.GoogleAnalytics
{
    public static class Ga4TrackerHelper
    {
        /// <summary>Extra information sent with the next window event (e.g. the section shape).</summary>
        public static string OwnerInfo { get; set; }

        public static void AttachGATrakcingToWindow(Window window, bool trackClose)
        {
            window.Loaded += (s, e) => Ga4Helper.SendCommandEventToGa(window.Title, "Opened", OwnerInfo ?? "None");
            if (trackClose)
                window.Closed += (s, e) => Ga4Helper.SendCommandEventToGa(window.Title, "Closed", OwnerInfo ?? "None");
        }
    }
}
