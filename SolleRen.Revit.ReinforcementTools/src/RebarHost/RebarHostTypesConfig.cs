/*
 * Builds, for one Revit category, a list of view models that pairs each concrete or precast
 * concrete family type with the reinforcement configuration linked to it, and writes those links
 * back to the types. Init reads any stored link from each type through the beam or column schema
 * provider. It wraps that link, or an empty one when nothing is stored, in a view model and sorts
 * the list by family name. FindInConfig matches a placed instance's type against that list.
 * Persist saves each entry back through the same kind of schema that Init read from, and the
 * static factories load the column or beam configurations from their repository before
 * constructing.
 */
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.RebarHost.Model;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModel;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using SolleRen.Common.ValueProviders.Interfaces;
using SolleRen.ElementUtils;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Repository.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

namespace SolleRen.Revit.ReinforcementTools.RebarHost
{
    public class RebarHostTypesConfig
    {
        /// <summary>
        /// Static and shared by all instances. It is set only by GetAllLinkInfo(Document,
        /// StructuralType). Persist reads it only for a config that Init has not set up.
        /// </summary>
        private static bool _isColumn;

        /// <summary>
        /// Set by Init from the category, so each config keeps its own host kind.
        /// </summary>
        private bool? _isColumnHost;

        /// <summary>
        /// After Init this holds one entry per allowed family type, sorted by family name. The
        /// parameterless constructor leaves it null, and FindInConfig and Persist then get past
        /// that only through their catch blocks.
        /// </summary>
        public List<RebarHostAndConfigInfoVM> RebartHostTypes { get; set; }

        /// <summary>
        /// Both providers are created per instance; columns are read and written through the column
        /// provider, and every other category goes through the beam provider.
        /// </summary>
        IProvider<GeneralElementSchema<RebarHostAndConfigInfo>> _beamReinfLinkSchemaProvider = new BeamLinkPersistanceSchemaProvider();
        IProvider<GeneralElementSchema<RebarHostAndConfigInfo>> _columnReinfLinkSchemaProvider = new ColumnLinkPersistanceSchemaProvider();

        public RebarHostTypesConfig()
        {

        }

        public RebarHostTypesConfig(Document doc, BuiltInCategory category,
            List<DeserializedObjectFromFile<BeamReinforcementConfig>> allBeamConfigs,
            List<DeserializedObjectFromFile<ColumnReinforcementConfig>> allColumnConfigs = null)
        {
            // The list must exist before Init, which only adds to it and re-sorts it.
            RebartHostTypes = new List<RebarHostAndConfigInfoVM>();
            Init(doc, category, allBeamConfigs, allColumnConfigs);
        }

        protected void Init(Document doc, BuiltInCategory category,
            List<DeserializedObjectFromFile<BeamReinforcementConfig>> allBeamConfigs,
            List<DeserializedObjectFromFile<ColumnReinforcementConfig>> allColumnConfigs = null)
        {
            

            // Only structural columns count as column hosts; framing and walls take the beam path
            // both here and in Persist.
            _isColumnHost = category == BuiltInCategory.OST_StructuralColumns;
            var elementTypesInAssemblyCategory = doc.GetElementTypesOfCategory(category);
            foreach (var elementType in elementTypesInAssemblyCategory)
            {
                // Types that are not FamilySymbol, or whose family material is neither concrete
                // nor precast concrete, are left out of the list entirely.
                if (elementType is FamilySymbol && IsFamilyAllowed(elementType as FamilySymbol))
                {
                    RebarHostAndConfigInfo storedRebarHostAndConfig = null;
                    if (_isColumnHost.Value) 
                    {
                        storedRebarHostAndConfig = _columnReinfLinkSchemaProvider.Provide().GetInfo(elementType);
                    }
                    else
                    {
                        storedRebarHostAndConfig = _beamReinfLinkSchemaProvider.Provide().GetInfo(elementType);
                    }                    
                    // A type with nothing stored still gets an entry, built from a new empty
                    // RebarHostAndConfigInfo, so every allowed type appears in the list.
                    var viewModelInfo = storedRebarHostAndConfig != null ? 
                        new RebarHostAndConfigInfoVM(storedRebarHostAndConfig, 
                        elementType as FamilySymbol, allBeamConfigs, allColumnConfigs) : null;
                    if (viewModelInfo != null)
                    {                        
                        RebartHostTypes.Add(viewModelInfo);
                    }
                    else
                    {                          
                        RebartHostTypes.Add(new RebarHostAndConfigInfoVM(new RebarHostAndConfigInfo(), 
                            elementType as FamilySymbol, allBeamConfigs, allColumnConfigs));
                    }
                }
            }
            // Sorting replaces the list with a new one; types that share a family name keep the
            // order the document returned them in, since OrderBy is stable.
            RebartHostTypes = RebartHostTypes.OrderBy(x=>x.RebartHostTypeInfo.FamilyName).ToList();
        }

        
        /// <summary>
        /// The property patterns fail when Family is null, so such a symbol counts as not allowed.
        /// </summary>
        private static bool IsFamilyAllowed(FamilySymbol bt)
        {
            return bt is { Family: { StructuralMaterialType: StructuralMaterialType.Concrete } } ||
                   bt is { Family: { StructuralMaterialType: StructuralMaterialType.PrecastConcrete } };
        }

        /// <summary>
        /// find host and reinforcement connection in config file by FamilySymbol
        /// </summary>
        /// <param name="rebarHostType"></param>
        /// <returns></returns>
        public RebarHostAndConfigInfoVM FindInConfig(FamilyInstance rebarHostType)
        {
            RebarHostAndConfigInfoVM hostInfo = null;
            try
            {
                // Because && binds tighter than ||, an entry matches when its GUID equals the
                // symbol's UniqueId, or when both its family name and its type name match; Find
                // returns the first such entry in the sorted list.
                hostInfo = RebartHostTypes.Find(x =>
                              x.RebartHostTypeInfo?.GUID == rebarHostType?.Symbol.UniqueId ||
                              x.RebartHostTypeInfo?.FamilyName == rebarHostType?.Symbol.FamilyName &&
                              x.RebartHostTypeInfo?.TypeName == rebarHostType?.Symbol.Name
                );
            }
            catch
            {
                //ignored
            }
            // Any exception during the search, such as a null list or a null Symbol, leaves the
            // result null, so callers get null both when nothing matches and when the search
            // fails.
            return hostInfo;
        }



        /// <summary>
        /// Persist host config file into certain Revit Element
        /// </summary>
        public virtual void Persist()
        {
            // A config made by Init uses its own host kind, so a column config built by Init still
            // saves through the column schema even if a later call reset _isColumn to false.
            if (_isColumnHost ?? _isColumn)
            {
                try
                {
                    foreach (var bht in RebartHostTypes)
                    {
                        // Entries without a target element type are skipped, because SaveInfo
                        // needs an element to store the link on.
                        if (bht?.RebartHostTypeInfo?.RebarHostType != null)
                        {
                            // A fresh model is filled from the view model, so only these five
                            // values are taken from it; if copying throws, the catch keeps the
                            // partly filled object and it is still saved.
                            RebarHostAndConfigInfo rebarHostInfo = new RebarHostAndConfigInfo();
                            try
                            {
                                rebarHostInfo.ConfigInfo.Configuration = bht.ConfigInfo.Configuration;
                                rebarHostInfo.RebartHostTypeInfo.GUID = bht.RebartHostTypeInfo.GUID;
                                rebarHostInfo.RebartHostTypeInfo.FamilyName = bht.RebartHostTypeInfo.FamilyName;
                                rebarHostInfo.RebartHostTypeInfo.TypeName = bht.RebartHostTypeInfo.TypeName;
                                rebarHostInfo.RebartHostTypeInfo.BType = bht.RebartHostTypeInfo.BType;
                            }
                            catch
                            {
                                //ignored
                            }                            
                            // An exception from any save falls to the outer catch and ends the
                            // loop silently, so the entries after it are not written.
                            _columnReinfLinkSchemaProvider.Provide().SaveInfo(bht.RebartHostTypeInfo.RebarHostType, rebarHostInfo);
                        }
                    }
                }
                catch
                {
                    //ignored
                }
            }
            else
            {
                // Beams and walls both save through the beam schema, because they are not
                // columns.
                try
                {
                    foreach (var bht in RebartHostTypes)
                    {
                        if (bht?.RebartHostTypeInfo?.RebarHostType != null)
                        {
                            RebarHostAndConfigInfo rebarHostInfo = new RebarHostAndConfigInfo();
                            try
                            {
                                rebarHostInfo.ConfigInfo.Configuration = bht.ConfigInfo.Configuration;
                                rebarHostInfo.RebartHostTypeInfo.GUID = bht.RebartHostTypeInfo.GUID;
                                rebarHostInfo.RebartHostTypeInfo.FamilyName = bht.RebartHostTypeInfo.FamilyName;
                                rebarHostInfo.RebartHostTypeInfo.TypeName = bht.RebartHostTypeInfo.TypeName;
                                rebarHostInfo.RebartHostTypeInfo.BType = bht.RebartHostTypeInfo.BType;
                            }
                            catch
                            {
                                //ignored
                            }
                            // This is the same copy-and-save sequence as the column branch, using
                            // the beam schema provider.
                            _beamReinfLinkSchemaProvider.Provide().SaveInfo(bht.RebartHostTypeInfo.RebarHostType, rebarHostInfo);
                        }
                    }
                }
                catch
                {
                    //ignored
                }
            }
        }

        /// <summary>
        /// The two overloads differ only in the element type of the list; this one passes beam
        /// configurations and leaves the column ones null.
        /// </summary>
        public static RebarHostTypesConfig GetConfig(Document doc, BuiltInCategory category, List<DeserializedObjectFromFile<BeamReinforcementConfig>> allBeamConfigs)
        {
            return new RebarHostTypesConfig(doc, category, allBeamConfigs);
        }

        public static RebarHostTypesConfig GetConfig(Document doc, BuiltInCategory category, List<DeserializedObjectFromFile<ColumnReinforcementConfig>> allColumnConfigs)
        {
            // Beam configurations are passed as null, so the view models built for column hosts
            // see only column configurations.
            return new RebarHostTypesConfig(doc, category, null, allColumnConfigs);
        }

        /// <summary>
        /// Columns read their configurations from the column repository and every other category
        /// from the beam repository; ToList turns the sequence into the list the constructor needs.
        /// </summary>
        public static RebarHostTypesConfig GetAllLinkInfo(Document doc, BuiltInCategory category) 
        {          
            RebarHostTypesConfig info = null;
            if (category == BuiltInCategory.OST_StructuralColumns)
            {
                var colConfigs = ColumnReinforcementRepository.GetRepository(doc).Configurations.ToList();
                info = GetConfig(doc, category, colConfigs);
            }
            else
            {
                var beamConfigs = BeamReinforcementRepository.GetRepository(doc).Configurations.ToList();
                info = GetConfig(doc, category, beamConfigs);
            }
            return info;
        }


        /// <summary>
        /// check Structural type and get all host and reinforcement connections from viewmodel. 
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="strucType"></param>
        /// <returns></returns>
        public static RebarHostTypesConfig GetAllLinkInfo(Document doc, StructuralType strucType)
        {
            // The static flag is reset first, so an earlier column call cannot carry over into a
            // beam or wall lookup; it ends up true only after a Column request.
            _isColumn = false;
            RebarHostTypesConfig info = null;
            if (strucType == StructuralType.Beam) 
            {
                info = GetAllLinkInfo(doc, BuiltInCategory.OST_StructuralFraming);
            }
            else if (strucType == StructuralType.Column) 
            {
                _isColumn = true;
                info = GetAllLinkInfo(doc, BuiltInCategory.OST_StructuralColumns);
            }
            else
            {
                // Any structural type other than Beam or Column, such as Brace or Footing, is
                // handled as walls.
                info = GetAllLinkInfo(doc, BuiltInCategory.OST_Walls);
            }
            return info;
        }       


    }
}
