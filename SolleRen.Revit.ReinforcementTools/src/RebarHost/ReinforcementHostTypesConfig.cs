/*
 * Builds the list of host types (wall, floor, ceiling or roof types) that reinforcement
 * configurations can be linked to, and writes those links back into the document. Init collects
 * the project's materials and the candidate types, screens out wall types that fail
 * IsWallTypeAllowed, and for each remaining wall type reuses the link info stored in the document
 * schema when one exists, otherwise it builds fresh info from the type itself. Persist later
 * copies current configuration names onto each layer and saves every entry through the same schema
 * provider. The static GetAllLinkInfo overloads are the usual entry points: they pick the host
 * type classes from global state and prepend a "-1" None choice to the configuration list.
 */
using SolleRen.Common.Model;
using SolleRen.Common.ValueProviders.Interfaces;
using SolleRen.ElementUtils;
using SolleRen.ElementUtils.ExtensibleStorageUtils;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.ElementUtils.PersistanceUtils.Serializing;
using SolleRen.Revit.FramingExtensions4D;
using SolleRen.Revit.FramingExtensions4D.NewFolder;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;
using SolleRen.Utilities.Extensions;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using SolleRen.Revit.FramingExtensions4D.FrameHost.HostObjAttributes;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;

namespace SolleRen.Revit.ReinforcementTools.RebarHost
{
    /// <summary>
    /// Only ReinforcementHostTypes among the public properties is left to XML serialization; the
    /// other two lists are rebuilt from the document by Init.
    /// </summary>
    public class ReinforcementHostTypesConfig
    {
        /// <summary>
        /// Only set by the document-taking constructor; Persist needs it to erase the old schema
        /// after a migration.
        /// </summary>
        Document _doc;

        [XmlIgnore]
        public List<DisplayModel> AllReinforcementConfigurations { get; set; }
        public List<HostObjectAttrbutesAndLayerInfo> ReinforcementHostTypes { get; set; }
        [XmlIgnore]
        public List<PersistableMaterial> AllProjectMaterials { get; set; }

        /// <summary>
        /// Same schema is used to read stored links in Init and to write them in Persist, so both
        /// sides agree on the stored shape.
        /// </summary>
        IProvider<GeneralElementSchema<HostObjectAttrbutesAndLayerInfo>>
            _reinforcementLinkPersistanceSchemaProvider
            = new ReinforcementLinkPersistanceSchemaProvider();

        /// <summary>
        /// Parameterless constructor lets XmlSerializer create instances; such an instance has no
        /// document and empty lists until filled.
        /// </summary>
        public ReinforcementHostTypesConfig()
        {

        }
        public ReinforcementHostTypesConfig(Document doc, List<DisplayModel> allReinforcementConfigurations, IEnumerable<Type> hostObjectTypes)
        {
            this._doc = doc;

            this.ReinforcementHostTypes = new List<HostObjectAttrbutesAndLayerInfo>();

            Init(doc, allReinforcementConfigurations, hostObjectTypes);
        }

        /// <summary>
        /// With showOnlyInstanciatedTypes false, as the constructor calls it, every type of the
        /// requested classes is considered, whether placed in the model or not.
        /// </summary>
        protected void Init<T>(Document doc, List<T> allReinforcementConfigurations, IEnumerable<Type> hostObjectTypes,
            Func<HostObjAttributes, HostObjectAttrbutesAndLayerInfo>
            getLinkInfo = null, bool showOnlyInstanciatedTypes = false) 
            where T : DisplayModel
        {
            InitAllProjectMaterials(doc);

            this.AllReinforcementConfigurations = allReinforcementConfigurations.Cast<DisplayModel>().ToList();

            List<Element> reinforcementHostTypes = doc.GetElementTypesOfClass(hostObjectTypes);

            // Keeps only types that at least one placed wall uses; for example with walls of types
            // A and A and B, the set becomes {A, B} and an unused type C is dropped.
            if (showOnlyInstanciatedTypes)
            {
                try
                {
                    var allWalls = new FilteredElementCollector(doc).OfCategoryId(ElementIdWrapper.Create((long)BuiltInCategory.OST_Walls)).WhereElementIsNotElementType().Cast<Wall>();
                    List<ElementId> reinforcementHostTypeIdsCurrentlyInstanciated = allWalls
                        .GroupBy(x => x.WallType.Id)
                        .Where(group => group.Any())
                        .Select(singleInGroup => singleInGroup.Key)
                        .ToList();

                    reinforcementHostTypes.RemoveAll(x => !reinforcementHostTypeIdsCurrentlyInstanciated.Contains(x.Id));
                }
                catch
                {

                }
            }

            foreach (var item in reinforcementHostTypes)
            {
                bool isAllowed = true;

                HostObjAttributes hostObjAttributesType = null;
                HostObjectAttrbutesAndLayerInfo infoFromGlobalSchema = null;

                // Non-wall types (floor, ceiling, roof) skip this block, so they stay allowed and
                // always get fresh info built from the type.
                if (item is WallType)
                {
                    WallType wallType = item as WallType;

                    if (IsWallTypeAllowed(wallType))
                    {
                        hostObjAttributesType = wallType;

                        infoFromGlobalSchema = this._reinforcementLinkPersistanceSchemaProvider.Provide().GetInfo(wallType);
                    }
                    else
                    {
                        isAllowed = false;
                    }

                }

                // No stored info means either a non-wall type or a wall type without a saved link;
                // a rejected wall type also lands here and is skipped.
                if (infoFromGlobalSchema == null)
                {
                    if(isAllowed == false)
                    {
                        continue;
                    }

                    HostObjectAttrbutesAndLayerInfo hostObjectTypeInfo = new HostObjectAttrbutesAndLayerInfo(item as HostObjAttributes);

                    hostObjectTypeInfo.LayerInfo = UpdateUseOnThisLayerParameter(hostObjectTypeInfo.LayerInfo);

                    this.ReinforcementHostTypes.Add(hostObjectTypeInfo);
                }
                else
                {
                    // Stored info is refreshed against the live type and the current configuration
                    // list so names and layers match the document as it is now.
                    infoFromGlobalSchema.Update(hostObjAttributesType, null, AllReinforcementConfigurations);

                    infoFromGlobalSchema.LayerInfo = UpdateUseOnThisLayerParameter(infoFromGlobalSchema.LayerInfo);

                    this.ReinforcementHostTypes.Add(infoFromGlobalSchema);
                }

            }

            // Sorting happens after both branches so restored and new entries are mixed into one
            // alphabetical list.
            this.ReinforcementHostTypes = this.ReinforcementHostTypes.OrderBy(x => x.ReinforcementHostTypeInfo.FamilyAndTypeName).ToList();

            this.ReinforcementHostTypes.ForEach(x =>
            {
                x.LayerInfo.ForEach(y =>
                {
                    // Hooks each layer's pre-change callback to its own name-change handler; done
                    // last so every entry, restored or new, gets it.
                    y.beforeConfigurationNameChange = y.OnConfigurationNameChanged;
                });
            });
        }

        /// <summary>
        /// Accepts only basic or stacked walls whose function is exterior or interior; a curtain
        /// wall, or a basic wall with a foundation function, returns false.
        /// </summary>
        public static bool IsWallTypeAllowed(WallType wt)
        {
            return (wt.Kind == WallKind.Basic || wt.Kind == WallKind.Stacked) &&
                (wt.Function == WallFunction.Exterior || wt.Function == WallFunction.Interior);
        }
        /// <summary>
        /// Wraps every Material in the document and orders the result by name.
        /// </summary>
        private void InitAllProjectMaterials(Document doc)
        {
            this.AllProjectMaterials = new List<PersistableMaterial>();

            foreach (Material item in doc.GetElementsOfClass<Material>())
            {
                this.AllProjectMaterials.Add(new PersistableMaterial(item));
            }

            this.AllProjectMaterials = this.AllProjectMaterials.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Matches on the stored Guid against the type's UniqueId first, then falls back to
        /// matching the type name; returns null for a null argument or when neither matches.
        /// </summary>
        public HostObjectAttrbutesAndLayerInfo FindInConfig(HostObjAttributes reinforcementHostType)
        {
            HostObjectAttrbutesAndLayerInfo reinforcementHostTypeInConfig = null;

            try
            {
                if (reinforcementHostType != null)
                {
                    reinforcementHostTypeInConfig = this.ReinforcementHostTypes.Find(x => x.ReinforcementHostTypeInfo?.Guid == reinforcementHostType.UniqueId) ??
                    this.ReinforcementHostTypes.Find(x => x.ReinforcementHostTypeInfo?.TypeName == reinforcementHostType.Name);
                }
            }
            catch
            {

            }

            return reinforcementHostTypeInConfig;
        }
        /// <summary>
        /// Entries without a FrameHostType are not saved; each saved entry first gets its layer
        /// names synchronised with the current configurations.
        /// </summary>
        public virtual void Persist()
        {
            try
            {
                foreach (var item in this.ReinforcementHostTypes)
                {
                    if (item?.ReinforcementHostTypeInfo?.FrameHostType != null)
                    {
                        try
                        {
                            foreach (var layer in item.LayerInfo)
                            {
                                try
                                {
                                    // A layer whose configuration still exists takes that
                                    // configuration's current name, so renames reach the stored
                                    // data.
                                    var reinforcementConfigurationModel = this.AllReinforcementConfigurations.Find(x => x.Id == layer.ConfigurationGUID);

                                    if (reinforcementConfigurationModel != null)
                                    {
                                        layer.ConfigurationName = reinforcementConfigurationModel.Name;
                                    } 
                                    else if(layer.ConfigurationName == Ac.Mui.Localization.GetString("ListItemNone", "-- None --") && layer.ConfigurationGUID != "-1" &&  layer.ConfigurationWasSetToNoneByUserInUiSession)
                                    {
                                        // Turns a None chosen by the user during this session into
                                        // the "-1" id used for the None display entry.
                                        layer.ConfigurationGUID = "-1";
                                    }
                                }
                                catch
                                {

                                }
                            }

                            item.LayerInfo = UpdateUseOnThisLayerParameter(item.LayerInfo);
                        }
                        catch
                        {

                        }

                        bool wasMigrated = false;
                        // SaveInfo reports through wasMigrated whether it moved data to the
                        // current schema.
                        _reinforcementLinkPersistanceSchemaProvider.Provide().SaveInfo(item.ReinforcementHostTypeInfo.FrameHostType, item, out wasMigrated);

                        if(wasMigrated)
                        {
                            // After a migration the old schema and all its entities are removed
                            // from the document.
                            SchemaUtils.EraseSchemaAndAllEntities("94A6F138-80B4-4D02-B7DE-19306A7C81A7", _doc);
                        }
                    }
                }

            }
            catch
            {

            }

        }

        public static ReinforcementHostTypesConfig GetConfig(Document doc, List<DisplayModel> allReinforcementConfigurations, IEnumerable<Type> hostObjectTypes)
        {
            ReinforcementHostTypesConfig reinforcementHostTypesConfig =
                new ReinforcementHostTypesConfig(doc, allReinforcementConfigurations, hostObjectTypes);

            return reinforcementHostTypesConfig;
        }
        /// <summary>
        /// The None entry with id "-1" goes first, followed by one entry per stored wall
        /// reinforcement configuration, keyed by its GUID.
        /// </summary>
        public static ReinforcementHostTypesConfig GetAllLinkInfo(Document doc, IEnumerable<Type> hostObjectTypes)
        {
            WallReinforcementRepository reinforcementRepository = WallReinforcementRepository.GetRepository(doc);

            List<DisplayModel> allConfigurations = new List<DisplayModel> { 
                new DisplayModel("-1", Ac.Mui.Localization.GetString("ListItemNone", "-- None --")) 
            };           

            allConfigurations.AddRange(reinforcementRepository.Configurations.Select(x => new DisplayModel(x.Item.GUID, x.Item.ConfigurationName)));

            return GetConfig(doc, allConfigurations, hostObjectTypes);
        }
        /// <summary>
        /// The floor-or-ceiling-or-roof check runs before IsRoof, so that state yields floor and
        /// ceiling types; anything matching neither falls back to wall types.
        /// </summary>
        public static ReinforcementHostTypesConfig GetAllLinkInfo(Document doc)
        {  
            if (GLOBAL_STATE.FRAME_HOST_TYPE == FramingExtensions4D.Classes.DataClasses.FrameHostType.FloorOrCeilingOrRoof)
            {
                return GetAllLinkInfo(doc, new List<Type>() { typeof(FloorType), typeof(CeilingType) });
            }
            
            if (GLOBAL_STATE.IsRoof())
            {
                return GetAllLinkInfo(doc, new List<Type>() { typeof(RoofType) });
            }
            
            return GetAllLinkInfo(doc, new List<Type>() { typeof(WallType) });
        }
        /// <summary>
        /// Only ever clears UseOnThisLayer, when the layer has the "-1" None id or its
        /// configuration is disabled; it changes the list in place and returns the same list.
        /// </summary>
        private static List<HostObjectLayerConfigVM> UpdateUseOnThisLayerParameter(List<HostObjectLayerConfigVM> layerInfo)
        {
            try
            {
                foreach (var layer in layerInfo)
                {
                    if (layer.ConfigurationGUID == "-1" || layer.IsReinforcementConfigurationEnabled == false)
                    {
                        layer.UseOnThisLayer = false;
                    }
                }
            }
            catch
            {

            }

            return layerInfo;
        }
    }
}
