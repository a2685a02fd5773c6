/*
 * Builds three ParamInfo entries that stand for special choices rather than ordinary parameters:
 * pick a predefined configuration, create a new shared parameter, or a calculated sort mark
 * number. Each entry is keyed by a fixed GUID string. The Is... extension methods let callers
 * recognize these entries later by comparing a uid against the same fields the constructors read.
 */
using SolleRen.BimCore.Enums;
using SolleRen.BimCore.Models.Parameters;
using SolleRen.Revit.Extentions.Utilities;

using Autodesk.Revit.DB;

namespace SolleRen.Revit.Extentions.Common.Controls.SortMarkClasses.HellperClasses;

public static class AdditionalCalculatedParamInfoUtils {
    
    /// <summary>
    /// ConstructByConfigurationParamInfo and IsByConfigParam both read this field, so the uid they
    /// use always matches.
    /// </summary>
    public static string ByConfigParamGuid = "6D0E0173-3C21-4896-B996-9FB0F8EF743B";
    public static string CreateSharedParamGuid = "9F2B2CB6-2F4E-4915-B0DB-F47B31083911";
    public static string CalculatedSortMarkParamGuid = "954C61B0-1066-4FE2-89EE-4832D32C8857";
    
    public static ParamInfo ConstructByConfigurationParamInfo() {
        return new ParamInfo(ByConfigParamGuid, TranslationUtilities.GetText("globalCaptionParameterByConfiguration", "<Select Predefined Configuration with Parameter>"));
    }

    public static ParamInfo ConstructCreateSharedParamParamInfo() {
        return new ParamInfo(CreateSharedParamGuid, TranslationUtilities.GetText("globalCaptionCreateNewSharedParameterItem", "<Create New Shared Parameter>"));
    }

    /// <summary>
    /// Unlike the two entries above, this one sets an integer instance storage type and is marked
    /// read-only.
    /// </summary>
    public static ParamInfo ConstructSortMarkNumberParameterData() {
        return new ParamInfo {
            Uid = CalculatedSortMarkParamGuid,
            Name = TranslationUtilities.GetText("globalCaptionSortMarkNumber", "Sort Mark Number"),
            Source = ParameterSource.Instance,
            ParamStorageType = StorageType.Integer,
            IsReadOnly = true
        };
    }

    /// <summary>
    /// String == compares ordinally and case-sensitively, so a lowercase spelling of the same GUID
    /// or a null uid returns false.
    /// </summary>
    public static bool IsByConfigParam(this string uid) {
        return uid == ByConfigParamGuid;
    }
    public static bool IsCreateSharedParamGuid(this string uid) {
        return uid == CreateSharedParamGuid;
    }
    public static bool IsCalculatedSortMarkParamGuid(this string uid) {
        return uid == CalculatedSortMarkParamGuid;
    }
}
