using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolleRen.Repository.Common;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Repository.Files
{
    /// <summary>
    /// Reads a folder of XML files, one object per file.
    /// </summary>
    public static class XmlFilesFolder
    {
        /// <summary>
        /// Every *.xml file of the folder that reads as a T, in file name order. A file that is not
        /// a T (another root element, broken XML) is left out; a missing folder gives an empty list.
        /// </summary>
        public static List<DeserializedObjectFromFile<T>> ReadAll<T>(string folderPath)
        {
            var result = new List<DeserializedObjectFromFile<T>>();
            if (!Directory.Exists(folderPath))
            {
                return result;
            }

            foreach (var file in Directory.GetFiles(folderPath, "*.xml").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                try
                {
                    result.Add(new DeserializedObjectFromFile<T>(ApplicationData.DeserializeXmlWithPath<T>(file), file));
                }
                catch (InvalidOperationException)
                {
                    // XmlSerializer reports a file of another kind this way.
                }
                catch (IOException)
                {
                }
            }
            return result;
        }
    }
}
