namespace SolleRen.Revit.FramingExtensions4D.FrameHost.HostObjAttributes
{
    /// <summary>
    /// Identity of a host type (wall, floor, roof type) as it is saved: its unique id and names.
    /// Serialized with XmlSerializer, so the read/write properties are what is saved.
    /// </summary>
    public class HostObjAttributesInfoBase
    {
        /// <summary>
        /// The type's UniqueId.
        /// </summary>
        public string Guid { get; set; }

        public string TypeName { get; set; }

        public string FamilyName { get; set; }

        /// <summary>
        /// "Family: Type", or only the type name when the family name is empty.
        /// </summary>
        public string FamilyAndTypeName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FamilyName))
                    return TypeName;

                return FamilyName + ": " + TypeName;
            }
        }

        public HostObjAttributesInfoBase()
        {

        }

        public HostObjAttributesInfoBase(Autodesk.Revit.DB.HostObjAttributes hostType)
        {
            Guid = hostType.UniqueId;
            TypeName = hostType.Name;
            FamilyName = hostType.FamilyName;
        }
    }
}
