using Autodesk.Revit.DB;

using SolleRen.BimCore.Enums;

namespace SolleRen.BimCore.Models.Parameters
{
    /// <summary>
    /// Describes one parameter offered for choice: its id, its caption, where it is read from, how
    /// its value is stored and whether the user may edit it.
    /// </summary>
    public class ParamInfo
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public ParameterSource Source { get; set; }
        public StorageType ParamStorageType { get; set; }
        public bool IsReadOnly { get; set; }

        public ParamInfo()
        {
        }

        public ParamInfo(string uid, string name)
        {
            Uid = uid;
            Name = name;
        }
    }
}
