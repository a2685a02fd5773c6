/*
 * Constructs and discards one instance of each listed type, which makes the runtime load the
 * assemblies that define them.
 */
using Ac.WpfControls;
using SolleRen.DataAnalytics;
using SolleRen.HelpWindow.ToolTipModlessWindow;
using SolleRen.Microsoft.Xaml.Behaviors.Media;
using SolleRen.Wpf.Common;
using SolleRen.Wpf.Controls;
using SolleRen.Wpf.Extensions;
using SolleRen.Wpf.Styles;

namespace SolleRen.Wpf.Preload
{
	public static class Preloader
	{
		public static void Load()
		{
			// Full names are needed because both imported namespaces define a WpfStylesPreload
			// class.
			_ = new SolleRen.Wpf.Extensions.WpfStylesPreload();
			_ = new SolleRen.Wpf.Styles.WpfStylesPreload();
			_ = new Controls.Preload();
			_ = new Common.Preload();
			_ = new IntegerUpDown();
			_ = new TextChangedBehavior();
			_ = new SolleRen.HelpWindow.ToolTipModlessWindow.HelpItem();
			_ = new PlaySoundAction();

			// The factory call loads TelemetryEvent's assembly too.
			_ = TelemetryEvent.Create("dummy", "dummy", 1);
		}
	}
}
