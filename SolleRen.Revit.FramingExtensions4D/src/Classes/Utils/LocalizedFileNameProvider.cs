namespace SolleRen.Revit.FramingExtensions4D.Classes.Utils
{
    public static class LocalizedFileNameProvider
    {
        /// <summary>
        /// The file name of a picture for the UI language. This assembly ships its pictures in one
        /// language only, so every language gets the name as given.
        /// </summary>
        public static string GetLocalizedFileName(string fileName)
        {
            return fileName;
        }
    }
}
