using System.Reflection;
using System.Windows.Forms;
using Ac.Mui;
namespace SolleRen.SmartBrowser.Mui
{
    public static class SmartBrowserMui
    {
        //Let's place all of the GetString methods in the target class since 
        //MUI uses the calling methods assembly to find the method object. 
        //If the tool and the target are in different assemblies it will fail to find the method.
#pragma warning disable CS0162
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetString(string mlCode, string defaultValue = "")
        {
            // Always looks up strings in the assembly that holds this class, whichever assembly
            // made the call.
            return Ac.Mui.Localization.GetString(Assembly.GetExecutingAssembly(), mlCode, defaultValue);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetString(string name, object[] arguments)
        {
            // Looks up the caller's assembly, so NoInlining is needed: if this method were
            // inlined, the reported assembly could change.
            return Ac.Mui.Localization.GetString(Assembly.GetCallingAssembly(), name, arguments);
        }
#pragma warning restore CS0162

        public static void SetControlsText(Control container)
        {
            Localization.SetControlsText(container);
        }
    }
    public class SmartBrowserMuiHack
    {
    }
}
