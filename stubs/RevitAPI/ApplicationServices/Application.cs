// Stand-in for Revit's API: the application (one per stand-in session), with the documents opened in it.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        private readonly List<Document> _documents = new List<Document>();

        internal Application() { }

        /// <summary>
        /// Revit runs WPF, which registers the pack: URI scheme that add-ins name their WPF resources
        /// with; the stand-in registers it too, since WPF does not load here.
        /// </summary>
        static Application()
        {
            if (!System.UriParser.IsKnownScheme("pack"))
                System.UriParser.Register(new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), "pack", -1);
        }

        /// <summary>The session's application (the stand-in runs one Revit).</summary>
        internal static Application Session { get; } = new Application();

        public string VersionNumber => "2024";
        public string Language => "English_USA";

        /// <summary>The user signed in to Autodesk (the stand-in reports the operating system user).</summary>
        public string LoginUserId => System.Environment.UserName;

        /// <summary>Documents open in the session, the most recently opened (the active one) last.</summary>
        internal IList<Document> OpenDocuments => _documents;
    }
}
