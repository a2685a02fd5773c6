/*
 * Holds a copy of a type's name, family name, UID, width and depth, taken from either of two
 * source type shapes or from raw values, and checks whether a given source type matches it.
 * Matching looks only at name, family name and UID.
 */
namespace SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig;

public class OriginalTypeInfoNotFoundInCurrentProject
{
    public string TypeName { get; set; }

    /// <summary>
    /// Тип инфо не найден в текущем проекте. название семейства.
    /// </summary>
    public string TypeFamilyName { get; }

    public string TypeUID { get; set; }
    public double Width { get; set; }
    public double Depth { get; set; }


    public OriginalTypeInfoNotFoundInCurrentProject(CommonTypeInfoBase commonTypeInfo)
    {
        TypeName = commonTypeInfo.TypeName;
        // TypeFamilyName has no setter, so the constructors are the only place it is assigned.
        TypeFamilyName = commonTypeInfo.TypeFamilyName;
        TypeUID = commonTypeInfo.TypeUID;
        Width = commonTypeInfo.Width;
        Depth = commonTypeInfo.Depth;
    }

    public OriginalTypeInfoNotFoundInCurrentProject(SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.OpeningModel.Configurations.LayeredTypes.SerializedType commonTypeInfo)
    {
        TypeName = commonTypeInfo.TypeName;
        TypeFamilyName = commonTypeInfo.TypeFamilyName;
        TypeUID = commonTypeInfo.TypeUID;
        Width = commonTypeInfo.Width;
        Depth = commonTypeInfo.Depth;
    }


    /// <summary>
    /// The family name comes before the type name here, which is the reverse of the property order.
    /// </summary>
    public OriginalTypeInfoNotFoundInCurrentProject(string typeFamilyName, string typeName, string typeUid,
        double width,
        double depth)
    {
        TypeFamilyName = typeFamilyName;
        TypeName = typeName;
        TypeUID = typeUid;
        Width = width;
        Depth = depth;
    }


    /// <summary>
    /// Returns false for null, otherwise does case-sensitive ordinal string comparisons, so two
    /// null names count as equal.
    /// </summary>
    public bool IsEqaulTo(CommonTypeInfoBase commonTypeInfo)
    {
        if (commonTypeInfo == null)
            return false;

        return commonTypeInfo.TypeName == TypeName && commonTypeInfo.TypeFamilyName == TypeFamilyName &&
               commonTypeInfo.TypeUID == TypeUID;
    }

    public bool IsEqaulTo(SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.OpeningModel.Configurations.LayeredTypes.SerializedType commonTypeInfo)
    {
        // The object cast makes this a reference null check that skips any == operator
        // SerializedType may define.
        if ((object)commonTypeInfo == null)
            return false;

        return commonTypeInfo.TypeName == TypeName && commonTypeInfo.TypeFamilyName == TypeFamilyName &&
               commonTypeInfo.TypeUID == TypeUID;
    }
}
