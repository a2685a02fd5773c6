/*
 * Holds one layer row of a Revit compound-structure host type for editing a reinforcement
 * configuration, together with its material, read-only state and visibility. Init reads the
 * layer's material id to choose the displayed material name, the persisted material, FrameMaterial
 * and IsReadOnly, then hands the layer to the base class for its own setup and thickness.
 * FindInType matches this row back to a layer of a host type through LayerComparer and returns the
 * first match. Fields marked XmlIgnore hold runtime-only state and callbacks and are left out of
 * XML serialization.
 */
using SolleRen.CompoundStructureExtensions.Classes;
using SolleRen.CompoundStructureExtensions.Utilities;
using SolleRen.ElementUtils;
using SolleRen.Revit.FramingExtensions4D.Frame.Layers;
using SolleRen.Revit.FramingExtensions4D.NewFolder;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities.Extensions.ElementIdExtensions;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using static System.Net.Mime.MediaTypeNames;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid
{    /// <summary>
     /// Predstavlja reprezentaciju red layer-a iz datog framing tipa.
     /// </summary>
    public class HostObjectLayerConfigVM : HostObjectLayerVm, INotifyPropertyChanged
    {
        public static bool LinkFrameHostFormIsActive = false;

        /// <summary>
        /// Set only by Init; IsReinforcementConfigurationEnabled dereferences it, so Init must run
        /// before that property is read.
        /// </summary>
        [XmlIgnore]
        public CompoundStructureLayerInfo TmpLayerInfo;
        public PersistableMaterial FrameMaterial { get; set; }

        /// <summary>
        /// Init sets this to false when the material resolves, and to true when it does not resolve
        /// and the id is not a dummy one, or when the layer is a Membrane.
        /// </summary>
        public bool IsReadOnly { get; set; }
        
        public bool IsMaterialReadOnly { get; set; }
        /// <summary>
        /// Naziv config
        /// </summary>
        public string ConfigurationName { get; set; } = Ac.Mui.Localization.GetString("ListItemNone", "-- None --");

        public string ConfigurationGUID { get; set; } = "-1";

        /// <summary>
        /// Da li layer ima koriscenje ili ne
        /// </summary>
        public bool UseOnThisLayer { get; set; } = true;

        [XmlIgnore]
        public bool IsRowVisible { get; set; } = true;

        [XmlIgnore]
        public Action<string> opPropertyCahnged;

        [XmlIgnore]
        public Action<string, string> beforeConfigurationNameChange;

        /// <summary>
        /// True only for Finish1, Finish2 and Structure layers; any other function, such as
        /// Membrane or Substrate, disables configuration.
        /// </summary>
        [XmlIgnore]
        public bool IsReinforcementConfigurationEnabled { get { return TmpLayerInfo.Layer.Function == MaterialFunctionAssignment.Finish1 || TmpLayerInfo.Layer.Function == MaterialFunctionAssignment.Finish2 || TmpLayerInfo.Layer.Function == MaterialFunctionAssignment.Structure; } }
        [XmlIgnore]
        public bool ConfigurationWasSetToNoneByUserInUiSession;

        /// <summary>
        /// Ctor.
        /// </summary>
        public HostObjectLayerConfigVM()
        {

        }

        /// <summary>
        /// The base constructor resolves the material from the id, and Init then resolves it again
        /// and fills this class's own fields.
        /// </summary>
        public HostObjectLayerConfigVM(Document doc, CompoundStructureLayerInfo csl) : base(csl, CollectorUtils.GetElement(doc, csl.Layer.MaterialId) as Material)
        {
            this.Init(doc, csl);
        }

        public void Init(Document doc, CompoundStructureLayerInfo csl, List<PersistableMaterial> allProjectMaterials = null)
        {
            // Any exception is swallowed, so fields assigned before the failing step keep their
            // new values and later ones keep their old values.
            try
            {
                this.TmpLayerInfo = csl;
                this.IsInCoreBoundary = csl.IsInCoreBoundary;
                Material material = CollectorUtils.GetElement(doc, csl.Layer.MaterialId) as Material;
                
                // Fallback text, kept as Material and used for a new FrameMaterial whenever the id
                // does not resolve to a Material element.
                string materialName = "by Category";
                this.Material = materialName;
                if (material != null)
                {
                    IsReadOnly = false;
                    this.Material = material.Name;
                    this.PersistedMaterial = new PersistableMaterial(material);
                }
                else if ((CompoundStructureLayerInfo.IsDummyCurtainWallLayerMaterialId(csl.Layer.MaterialId) ||
                   CompoundStructureLayerInfo.IsDummyExternalLayersMaterialId(csl.Layer.MaterialId)))
                {
                    ///Special pool material that represents 'Generic' material
                    PersistableMaterial mat = new PersistableMaterial();
                    mat.Id = csl.Layer.MaterialId.IntOrLong();
                    this.PersistedMaterial = mat;
                }
                else
                {
                    IsReadOnly = true;
                }


                // For non-dummy ids, Membrane overrides the earlier result, so a membrane with a
                // resolved material still ends up read-only.
                if (!CompoundStructureLayerInfo.IsDummyCurtainWallLayerMaterialId(csl.Layer.MaterialId) &&
                   !CompoundStructureLayerInfo.IsDummyExternalLayersMaterialId(csl.Layer.MaterialId))
                {
                    if (csl.Layer.Function == MaterialFunctionAssignment.Membrane)
                        IsReadOnly = true;
                }
                // A FrameMaterial that already exists, for example one restored from XML, is
                // refreshed from the document and the optional project list instead of being
                // replaced; allProjectMaterials may be null.
                if (this.FrameMaterial == null)
                {
                    if (material != null)
                    {
                        this.FrameMaterial = new PersistableMaterial(material);
                    }
                    else
                    {
                        this.FrameMaterial = new PersistableMaterial(doc);
                        this.FrameMaterial.Name = materialName;
                    }
                }
                else
                {
                    this.FrameMaterial.FillMaterialInfo(doc, allProjectMaterials);
                }

                // Whenever the material resolves, FrameMaterial is rebuilt from it, so the
                // branches above decide the result only when the lookup returned null.
                if (material != null)
                {
                    this.FrameMaterial = new PersistableMaterial(material);
                }

                base.Init(csl, material);
                base.InitThickness(doc, csl);
            }
            catch { }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate before the null check keeps a concurrent unsubscribe from
            // nulling it between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public void OnConfigurationNameChanged(string oldName, string newName)
        {
            // The flag is true only when the new name equals the localized None text; the old name
            // does not affect it.
            ConfigurationWasSetToNoneByUserInUiSession = newName == Ac.Mui.Localization.GetString("ListItemNone", "-- None --");
        }
        /// <summary>
        /// Metod koji pronamlazi layer u frameHostType
        /// </summary>
        public CompoundStructureLayerInfo FindInType(HostObjAttributes frameHostType, int explicitLayerNumberToFind = -1)
        {
            try
            {
                // Failure to read the layers or to search them yields null, the same as finding no
                // match.
                List<CompoundStructureLayerInfo> htLayers = HostObjectProfileUtilities.GetAllLayers(frameHostType);
                return FindInType(htLayers, frameHostType.Document, explicitLayerNumberToFind);
            }
            catch
            {

            }
            return null;
        }

        public CompoundStructureLayerInfo FindInType(List<CompoundStructureLayerInfo> layers, Document doc, int explicitLayerNumberToFind = -1)
        {
            try
            {
                // Returns the first layer that LayerComparer treats as equal to this row, or null
                // when the list is null, has no match or the comparison throws.
                if (layers != null)
                {
                    foreach (CompoundStructureLayerInfo csl in layers)
                    {

                        if (LayerComparer.IsEqual(doc, this, csl))
                            return csl;
                    }

                }
            }
            catch
            {

            }
            return null;
        }
    }
}
