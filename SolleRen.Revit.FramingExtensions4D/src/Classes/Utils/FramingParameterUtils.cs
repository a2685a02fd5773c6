using Autodesk.Revit.DB;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Utils
{
    public static class FramingParameterUtils
    {
        /// <summary>
        /// Writes the text to the element's parameter of that name. An element without such a
        /// parameter, or with a read-only one, is left as it is.
        /// </summary>
        public static void SetParameterValue(Element element, string parameterName, string value)
        {
            Parameter parameter = element.LookupParameter(parameterName);
            if (parameter == null || parameter.IsReadOnly)
            {
                return;
            }

            parameter.Set(value ?? "");
        }
    }
}
