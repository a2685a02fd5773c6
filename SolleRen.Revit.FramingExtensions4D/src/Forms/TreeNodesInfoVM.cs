/*
 * Describes how each node of a framing settings tree should look for a given host and
 * configuration: its caption, tree icon path, preview-image key and visibility. Every instance
 * starts from wall-oriented field defaults, and the static factories layer overrides on top of
 * them. Some factories chain (GetLogInfo feeds GetSidingInfo, which feeds GetVerticalSidingInfo
 * and GetBattenInfo), so later assignments win. The host-type constructor copies a prepared floor
 * or roof description in through SetTo. SetTo on a tab collection and SetTabNames then write
 * names, icons and visibility onto live tabs, and GetPreviewImage builds preview keys from Ct and
 * Ft.
 */
namespace SolleRen.Revit.FramingExtensions4D.Forms
{
    using SolleRen.CollectionExtensions;
    using SolleRen.Revit.FramingDimensioning.DimensionUtils;
    using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses;
    using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig;
    using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel;
    using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel.Noggings;
    using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel.Openings;
    using SolleRen.Revit.FramingExtensions4D.Classes.Mark;
    using SolleRen.Revit.FramingExtensions4D.Classes.Utils;
    using SolleRen.Revit.FramingExtensions4D.Forms.RP;
    using Autodesk.Revit.DB.Structure;
    using SolleRen.Wpf.Extensions.ObservableCollections;
    using System.Linq;
    using static SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;
    /// <summary>
    /// Holds twenty TreeNodeInfoVM descriptors, one per settings-tree node, plus the frame host
    /// type (Ft) and configuration type (Ct) they were prepared for. Instances are mutable.
    /// Factories and constructors overwrite node properties in place, and SetTo can replace whole
    /// node entries, so the order of assignments decides the final result.
    /// </summary>
    public class TreeNodesInfoVM
    {

        /// <summary>
        /// Starts as FloorFrame, so an instance made with the parameterless constructor reports a
        /// floor host until a factory or the host-type constructor assigns Ft. GetPreviewImage
        /// reads it to decide whether wood configurations get the "Floor" prefix.
        /// </summary>
        FrameHostType _ft = FrameHostType.FloorFrame;
        /// <summary>
        /// Holds the enum's default value until a factory, SetTo or the Ct setter assigns it.
        /// GetPreviewImage switches on it, and SetTabNames passes it to GetTabName.
        /// </summary>
        ConfigurationType ct;
        public FrameHostType Ft { get { return _ft; } set { _ft = value; } }


        public ConfigurationType Ct { get { return ct; } set { ct = value; } }

        /// <summary>
        /// Field initializers run before any constructor body. Every instance, including those
        /// created inside the factories, therefore begins with these defaults: a caption (localized
        /// or literal English), an icon under the root tree-image path, and the node's tag
        /// arguments. Factories and constructors then overwrite individual properties.
        /// </summary>
        TreeNodeInfoVM _commonSettings = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionCommonSettings", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Common_Settings.png", TREE_NODE_TAGS.CommonSettings, "WallFrame");
        public TreeNodeInfoVM CommonSettings { get { return _commonSettings; } set { _commonSettings = value; } }


        /// <summary>
        /// This literal caption is replaced in the parameterless constructor by the host-type
        /// string plus the localized framing word, or by the roof caption when a roof is active.
        /// </summary>
        TreeNodeInfoVM _wallFraming = new TreeNodeInfoVM("Wall Framing", GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Common_Settings.png", TREE_NODE_TAGS.WallFraming, TREE_NODE_TAGS.OpeningFrame);
        public TreeNodeInfoVM WallFraming { get { return _wallFraming; } set { _wallFraming = value; } }


        TreeNodeInfoVM _windowFraming = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionWindowFraming", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Window_Framing.png", TREE_NODE_TAGS.WindowFraming, TREE_NODE_TAGS.WindowFraming);
        public TreeNodeInfoVM WindowFraming { get { return _windowFraming; } set { _windowFraming = value; } }


        TreeNodeInfoVM _doorFraming = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionDoorFraming", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Door_Framing.png", TREE_NODE_TAGS.DoorFraming, TREE_NODE_TAGS.DoorFraming);
        public TreeNodeInfoVM DoorFraming { get { return _doorFraming; } set { _doorFraming = value; } }


        TreeNodeInfoVM _openingFraming = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionOpeningFraming", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Opening_Framing.png", TREE_NODE_TAGS.OpeningFraming, TREE_NODE_TAGS.OpeningFrame);
        public TreeNodeInfoVM OpeningFraming { get { return _openingFraming; } set { _openingFraming = value; } }


        /// <summary>
        /// The L and T connection captions start as literal English. They are replaced by localized
        /// strings in the parameterless constructor, which every constructor path runs.
        /// </summary>
        TreeNodeInfoVM _lConnection = new TreeNodeInfoVM("L Connection", GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"L_Connections.png", TREE_NODE_TAGS.LConnection, TREE_NODE_TAGS.OpeningFrame);
        public TreeNodeInfoVM LConnection { get { return _lConnection; } set { _lConnection = value; } }


        TreeNodeInfoVM _tConnection = new TreeNodeInfoVM("T Connection", GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"T_Connections.png", TREE_NODE_TAGS.TConnection, TREE_NODE_TAGS.OpeningFrame);
        public TreeNodeInfoVM TConnection { get { return _tConnection; } set { _tConnection = value; } }


        /// <summary>
        /// The free-end caption is first read from one localization key. It is then overwritten in
        /// the parameterless constructor with the value of a different key,
        /// globalCaptionFConnection.
        /// </summary>
        TreeNodeInfoVM _fConnection = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionFreeEndConnection", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Free_End_Connection.png", TREE_NODE_TAGS.FConnection, TREE_NODE_TAGS.OpeningFrame);
        public TreeNodeInfoVM FConnection { get { return _fConnection; } set { _fConnection = value; } }


        TreeNodeInfoVM _vConnection = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionVConnectionTree", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"V_Connections.png", TREE_NODE_TAGS.VConnection, TREE_NODE_TAGS.OpeningFrame);
        public TreeNodeInfoVM VConnection { get { return _vConnection; } set { _vConnection = value; } }


        TreeNodeInfoVM _ridge = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionRidgeStud", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Ridge.png", TREE_NODE_TAGS.Ridge, TREE_NODE_TAGS.OpeningFrame);
        public TreeNodeInfoVM Ridge { get { return _ridge; } set { _ridge = value; } }



        /// <summary>
        /// This node and most nodes below pass TREE_NODE_TAGS.Nogging as the third argument. SetTo
        /// on the tab collection picks the node for each tab by explicit property, not by these tag
        /// values.
        /// </summary>
        TreeNodeInfoVM _nogging = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionNogging1", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Noging.png", TREE_NODE_TAGS.Nogging, "Nogging");
        public TreeNodeInfoVM Nogging { get { return _nogging; } set { _nogging = value; } }



        /// <summary>
        /// Second nogging node. The host-type constructor sets its preview key to
        /// TREE_NODE_TAGS.Bridging for every material. SetTo feeds both the Nogging2 tab and the
        /// Bridging2 tab from it.
        /// </summary>
        TreeNodeInfoVM _nogging2 = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionNogging2", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Noging.png", TREE_NODE_TAGS.Nogging, "Bridging");
        public TreeNodeInfoVM Nogging2 { get { return _nogging2; } set { _nogging2 = value; } }


        TreeNodeInfoVM _verticalNogging = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionVerticalNoggingTree", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"SecondaryNoging.png", TREE_NODE_TAGS.Nogging, "SecondaryNoggingNotAlternating");
        public TreeNodeInfoVM VerticalNogging { get { return _verticalNogging; } set { _verticalNogging = value; } }


        TreeNodeInfoVM _cutOpenings = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("tabHorizontalServiceHoles", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"CutOpenings.png", TREE_NODE_TAGS.Nogging, "HorizontalServiceHoles");
        public TreeNodeInfoVM CutOpenings { get { return _cutOpenings; } set { _cutOpenings = value; } }






        TreeNodeInfoVM _horAdditionalElements = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("treeHorizontalAdditionalElements", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"AddHor.png", TREE_NODE_TAGS.Nogging, "AddHorElement");
        public TreeNodeInfoVM HorAdditionalElements { get { return _horAdditionalElements; } set { _horAdditionalElements = value; } }


        TreeNodeInfoVM _vertHolesElements = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("tabVerticalServiceHoles", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"VerticalHoles.png", TREE_NODE_TAGS.Nogging, "AddVerHoles");
        public TreeNodeInfoVM VertHolesElements { get { return _vertHolesElements; } set { _vertHolesElements = value; } }


        /// <summary>
        /// Starts with the vertical-holes icon. The floor and roof factories switch it to the
        /// details-on-horizontal icon, and the log, nailer, siding and batten factories hide it.
        /// </summary>
        TreeNodeInfoVM _detailsOnStud = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("tabDetailsOnStud", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"VerticalHoles.png", TREE_NODE_TAGS.Nogging, "AddDetailsonHorizontal");
        public TreeNodeInfoVM DetailsOnStud { get { return _detailsOnStud; } set { _detailsOnStud = value; } }


        TreeNodeInfoVM _detailsOnHorElements = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("tabDetailsOnHorizontal", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"DetailsOnHorizontal.png", TREE_NODE_TAGS.Nogging, "AddDetailsonHorizontal");
        public TreeNodeInfoVM DetailsOnHorElements { get { return _detailsOnHorElements; } set { _detailsOnHorElements = value; } }


        TreeNodeInfoVM _verAdditionalElements = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionAdditionalStud", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"AddVer.png", TREE_NODE_TAGS.Nogging, "AddVerElement");
        public TreeNodeInfoVM VerAdditionalElements { get { return _verAdditionalElements; } set { _verAdditionalElements = value; } }


        /// <summary>
        /// The third argument is the literal "Brace", which is the same literal that SetTo searches
        /// for in the tab collection.
        /// </summary>
        TreeNodeInfoVM _brace = new TreeNodeInfoVM(FramingLocalizationUtils.GetString("globalCaptionBracing", ""), GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Bracing.png", "Brace", TREE_NODE_TAGS.Bracing);
        public TreeNodeInfoVM Brace { get { return _brace; } set { _brace = value; } }


        /// <summary>
        /// Builds a description for the given host and material. After the parameterless
        /// constructor has set the captions, a floor or roof layout is prepared on a separate
        /// instance and copied in. Material- and host-specific nogging icons are then applied on
        /// top. Wall hosts keep the field defaults apart from the nogging changes.
        /// </summary>
        public TreeNodesInfoVM(FrameHostType ft, StructuralMaterialType mt = StructuralMaterialType.Wood) : this()
        {
            // Set first so that a wall host keeps it. For other hosts, SetTo below overwrites it
            // with the prepared instance's value, so any host other than WallFrame and RoofFrame
            // ends up as FloorFrame.
            Ft = ft;
            if (ft != FrameHostType.WallFrame)
            {
                if (ft == FrameHostType.RoofFrame)
                {
                    // SetTo copies Ct, Ft and every node entry from the freshly built roof
                    // description into this instance.
                    GetRoofInfo().SetTo(this);
                }
                else
                {
                    GetFloorInfo().SetTo(this);
                }
            }

            // Steel swaps both nogging icons to the bridging image and gives the first nogging
            // node the bridging preview key. The icons set here are replaced again below when the
            // host is not a wall.
            if (mt == StructuralMaterialType.Steel)
            {
                _nogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_BASE + @"Forms\Resources\Images\Tree\Bridging.png";
                _nogging.TAG = TREE_NODE_TAGS.Nogging;
                _nogging.PreviewResourceImage = TREE_NODE_TAGS.Bridging;
                _nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_BASE + @"Forms\Resources\Images\Tree\Bridging.png";
                _nogging2.TAG = TREE_NODE_TAGS.Nogging;
            }
            // Runs for every material, so the second nogging node always previews as bridging once
            // this constructor finishes. Factories that build on this constructor may set another
            // key afterwards.
            _nogging2.PreviewResourceImage = TREE_NODE_TAGS.Bridging;


            if (ft != FrameHostType.WallFrame)
            {


                // Enum ToString returns the member name, so the icon folder follows the host. For
                // example, FloorFrame gives ...Tree\FloorFrame\Noging.png and
                // ...Tree\FloorFrame\ContinuousNoging.png. This runs after the steel step, so
                // non-wall steel hosts get these icons while keeping the steel tag and preview
                // key.
                var strRoatation = ft.ToString();
                _nogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_BASE + @"Forms\Resources\Images\Tree\" + strRoatation + @"\Noging.png";
                _nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_BASE + @"Forms\Resources\Images\Tree\" + strRoatation + @"\ContinuousNoging.png";
            }
        }

        /// <summary>
        /// Shared first step of every constructor path. It replaces the literal and initial
        /// captions with values that depend on the current global frame host and on localization.
        /// </summary>
        public TreeNodesInfoVM()
        {
            // The wall-framing caption joins the global host name and the localized framing word
            // with a space. For roofs, the check below replaces it entirely with a dedicated roof
            // caption.
            _wallFraming.DisplayName = GLOBAL_STATE.GetFrameHostString() + " " + FramingLocalizationUtils.GetString("globalCaptionFraming", "");
            if (GLOBAL_STATE.IsRoof())
            {
                _wallFraming.DisplayName = FramingLocalizationUtils.GetString("globalCaptionStudTopBottomPlateTreeNodeTextRoof", "");
            }

            LConnection.DisplayName = FramingLocalizationUtils.GetString("globalCaptionLConnection", "");
            TConnection.DisplayName = FramingLocalizationUtils.GetString("globalCaptionTConnection", "");
            VConnection.DisplayName = FramingLocalizationUtils.GetString("globalCaptionVConnectionTree", "");
            FConnection.DisplayName = FramingLocalizationUtils.GetString("globalCaptionFConnection", "");
        }

        /// <summary>
        /// Returns a floor-frame, wood description built from a fresh default instance. Icons move
        /// to the FloorFrame folder, several captions switch to floor-specific keys, the door and
        /// L, T and V connection nodes are hidden, and most preview keys gain a "Floor" prefix.
        /// </summary>
        public static TreeNodesInfoVM GetFloorInfo()
        {
            var resultValue = new TreeNodesInfoVM();

            resultValue.Ft = FrameHostType.FloorFrame;
            resultValue.Ct = Config.ConfigurationType.Wood;
            // Every icon path is rebuilt under the FloorFrame subfolder of the tree-image path.
            // The details-on-stud node shares the details-on-horizontal image.
            resultValue._commonSettings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\Common_Settings.png";
            resultValue._wallFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\Wall_Framing.png";
            resultValue._windowFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\Window_Framing.png";
            resultValue._doorFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\Door_Framing.png";
            resultValue._openingFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\Opening_Framing.png";
            resultValue._lConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\L_Connections.png";
            resultValue._tConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\T_Connections.png";
            resultValue._fConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\Free_End_Connection.png";
            resultValue._vConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\V_Connections.png";
            resultValue._ridge.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\Ridge.png";
            resultValue._nogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\Noging.png";
            resultValue._nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\ContinuousNoging.png";
            resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\ContinuousNoging.png";
            resultValue._brace.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\Bracing.png";

            resultValue._horAdditionalElements.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\AddHor.png";
            resultValue._verAdditionalElements.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\AddVer.png";
            resultValue._cutOpenings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\CutOpenings.png";
            resultValue._detailsOnHorElements.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\DetailsOnHorizontal.png";
            resultValue._detailsOnStud.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\DetailsOnHorizontal.png";
            resultValue._vertHolesElements.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"FloorFrame\VerticalHoles.png";



            // Common settings get a fixed floor preview tag instead of being prefixed like the
            // other nodes.
            resultValue._commonSettings.PreviewResourceImage = TREE_NODE_TAGS.FloorWallFrame;
            // Captions for the additional-element, details and service-hole nodes use the floor
            // variants of their localization keys.
            resultValue._verAdditionalElements.DisplayName = FramingLocalizationUtils.GetString("globalCaptionAdditionalStud", "");
            resultValue._detailsOnStud.DisplayName = FramingLocalizationUtils.GetString("tabDetailsOnStudFloor", "");
            resultValue._detailsOnHorElements.DisplayName = FramingLocalizationUtils.GetString("tabDetailsOnHorizontalFloor", "");
            resultValue._cutOpenings.DisplayName = FramingLocalizationUtils.GetString("tabHorizontalServiceHolesFloor", "");
            resultValue._vertHolesElements.DisplayName = FramingLocalizationUtils.GetString("tabVerticalServiceHolesFloor", "");
            // Window and ridge nodes are shown, while the door and the L, T and V connection nodes
            // are hidden. Free-end connection visibility keeps its default.
            resultValue._windowFraming.IsVisible = true;
            resultValue._doorFraming.IsVisible = false;
            resultValue._ridge.IsVisible = true;
            resultValue._lConnection.IsVisible = false;
            resultValue._tConnection.IsVisible = false;
            resultValue._vConnection.IsVisible = false;
            resultValue._ridge.DisplayName = FramingLocalizationUtils.GetString("globalCaptionRidgeStudFloor", "");
            // Prefixing turns each existing preview key K into "FloorK". This relies on the keys
            // still holding their initializer values, so it has to run once and after any other
            // preview change on these nodes; a second pass would give "FloorFloorK".
            var strPr = "Floor";
            resultValue._wallFraming.PreviewResourceImage = strPr + resultValue._wallFraming.PreviewResourceImage;
            resultValue._windowFraming.PreviewResourceImage = strPr + resultValue._windowFraming.PreviewResourceImage;
            resultValue._doorFraming.PreviewResourceImage = strPr + resultValue._doorFraming.PreviewResourceImage;
            resultValue._openingFraming.PreviewResourceImage = strPr + resultValue._openingFraming.PreviewResourceImage;
            resultValue._lConnection.PreviewResourceImage = strPr + resultValue._lConnection.PreviewResourceImage;
            resultValue._tConnection.PreviewResourceImage = strPr + resultValue._tConnection.PreviewResourceImage;
            resultValue._fConnection.PreviewResourceImage = strPr + resultValue._fConnection.PreviewResourceImage;
            resultValue._vConnection.PreviewResourceImage = strPr + resultValue._vConnection.PreviewResourceImage;
            resultValue._ridge.PreviewResourceImage = strPr + resultValue._ridge.PreviewResourceImage;
            resultValue._nogging.PreviewResourceImage = strPr + resultValue._nogging.PreviewResourceImage;
            resultValue._nogging2.PreviewResourceImage = strPr + resultValue._nogging2.PreviewResourceImage;
            resultValue._verticalNogging.PreviewResourceImage = strPr + resultValue._verticalNogging.PreviewResourceImage;
            resultValue._brace.PreviewResourceImage = resultValue._brace.PreviewResourceImage;

            return resultValue;
        }

        /// <summary>
        /// Roof counterpart of GetFloorInfo. It follows the same steps with the RoofFrame icon
        /// folder, the roof common-settings preview tag and a "Roof" preview prefix. Its captions
        /// use the same floor-variant localization keys as the floor description.
        /// </summary>
        public static TreeNodesInfoVM GetRoofInfo()
        {
            var resultValue = new TreeNodesInfoVM();
            resultValue.Ft = FrameHostType.RoofFrame;
            resultValue.Ct = Config.ConfigurationType.Wood;
            resultValue._commonSettings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\Common_Settings.png";
            resultValue._wallFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\Wall_Framing.png";
            resultValue._windowFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\Window_Framing.png";
            resultValue._doorFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\Door_Framing.png";
            resultValue._openingFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\Opening_Framing.png";
            resultValue._lConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\L_Connections.png";
            resultValue._tConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\T_Connections.png";
            resultValue._fConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\Free_End_Connection.png";
            resultValue._vConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\V_Connections.png";
            resultValue._ridge.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\Ridge.png";
            resultValue._nogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\Noging.png";
            resultValue._nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\ContinuousNoging.png";
            resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\ContinuousNoging.png";
            resultValue._brace.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\Bracing.png";

            resultValue._horAdditionalElements.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\AddHor.png";
            resultValue._verAdditionalElements.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\AddVer.png";
            resultValue._cutOpenings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\CutOpenings.png";
            resultValue._detailsOnHorElements.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\DetailsOnHorizontal.png";
            resultValue._detailsOnStud.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\DetailsOnHorizontal.png";
            resultValue._vertHolesElements.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"RoofFrame\VerticalHoles.png";


            // Roof common settings get their own preview tag rather than a prefixed one.
            resultValue._commonSettings.PreviewResourceImage = TREE_NODE_TAGS.RoofWallFrame;
            resultValue._verAdditionalElements.DisplayName = FramingLocalizationUtils.GetString("globalCaptionAdditionalStud", "");
            resultValue._detailsOnStud.DisplayName = FramingLocalizationUtils.GetString("tabDetailsOnStudFloor", "");
            resultValue._detailsOnHorElements.DisplayName = FramingLocalizationUtils.GetString("tabDetailsOnHorizontalFloor", "");
            resultValue._cutOpenings.DisplayName = FramingLocalizationUtils.GetString("tabHorizontalServiceHolesFloor", "");
            resultValue._vertHolesElements.DisplayName = FramingLocalizationUtils.GetString("tabVerticalServiceHolesFloor", "");
            resultValue._windowFraming.IsVisible = true;
            resultValue._doorFraming.IsVisible = false;
            resultValue._ridge.IsVisible = true;
            resultValue._lConnection.IsVisible = false;
            resultValue._tConnection.IsVisible = false;
            resultValue._vConnection.IsVisible = false;
            resultValue._ridge.DisplayName = FramingLocalizationUtils.GetString("globalCaptionRidgeStudFloor", "");
            // With the prefix "Roof", each preview key K below becomes "RoofK".
            var strPr = "Roof";
            resultValue._wallFraming.PreviewResourceImage = strPr + resultValue._wallFraming.PreviewResourceImage;
            resultValue._windowFraming.PreviewResourceImage = strPr + resultValue._windowFraming.PreviewResourceImage;
            resultValue._doorFraming.PreviewResourceImage = strPr + resultValue._doorFraming.PreviewResourceImage;
            resultValue._openingFraming.PreviewResourceImage = strPr + resultValue._openingFraming.PreviewResourceImage;
            resultValue._lConnection.PreviewResourceImage = strPr + resultValue._lConnection.PreviewResourceImage;
            resultValue._tConnection.PreviewResourceImage = strPr + resultValue._tConnection.PreviewResourceImage;
            resultValue._fConnection.PreviewResourceImage = strPr + resultValue._fConnection.PreviewResourceImage;
            resultValue._vConnection.PreviewResourceImage = strPr + resultValue._vConnection.PreviewResourceImage;
            resultValue._ridge.PreviewResourceImage = strPr + resultValue._ridge.PreviewResourceImage;
            resultValue._nogging.PreviewResourceImage = strPr + resultValue._nogging.PreviewResourceImage;
            resultValue._nogging2.PreviewResourceImage = strPr + resultValue._nogging2.PreviewResourceImage;
            resultValue._verticalNogging.PreviewResourceImage = strPr + resultValue._verticalNogging.PreviewResourceImage;
            resultValue._brace.PreviewResourceImage = resultValue._brace.PreviewResourceImage;

            return resultValue;
        }

        /// <summary>
        /// Returns a wood-log description built from a wall-host instance, so the host-type
        /// constructor's non-wall branch never runs. Icons point at the Log folder and preview keys
        /// are log-specific. All four connection nodes are shown, while brace, ridge, cut openings,
        /// stud details, vertical holes and horizontal details are hidden. GetSidingInfo builds on
        /// this result.
        /// </summary>
        public static TreeNodesInfoVM GetLogInfo(FrameHostType ft)
        {
            // Uses a wall host and the default Wood material, so the steel and non-wall nogging
            // changes are skipped. The second nogging node's preview key starts as the bridging
            // tag and is replaced below.
            var resultValue = new TreeNodesInfoVM(FrameHostType.WallFrame);
            resultValue.Ct = Config.ConfigurationType.WoodLog;
            resultValue._commonSettings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\Common_Settings.png";
            // Preview keys in this method are literal strings, and most opening and nogging nodes
            // share the "LogOpeningFrame" key.
            resultValue._commonSettings.PreviewResourceImage = "LogWallFrame";
            resultValue._wallFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\Wall_Framing.png";
            resultValue._windowFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\Window_Framing.png";
            resultValue._windowFraming.PreviewResourceImage = "LogOpeningFrame";
            resultValue._doorFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\Door_Framing.png";
            resultValue._doorFraming.PreviewResourceImage = "LogOpeningFrame";
            resultValue._openingFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\Opening_Framing.png";
            resultValue._openingFraming.PreviewResourceImage = "LogOpeningFrame";
            resultValue._lConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\L_Connections.png";
            resultValue._tConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\T_Connections.png";
            resultValue._fConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\Free_End_Connection.png";
            resultValue._vConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\V_Connections.png";
            resultValue._ridge.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\Ridge.png";
            resultValue._nogging.PreviewResourceImage = "LogOpeningFrame";
            resultValue._nogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\Noging.png";
            resultValue._nogging2.PreviewResourceImage = "LogOpeningFrame";
            resultValue._nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\Noging.png";
            resultValue._verticalNogging.PreviewResourceImage = "LogOpeningFrame";
            resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\SecondaryNoging.png";
            // Literal, non-localized caption for the first nogging node in log mode. GetSidingInfo
            // replaces it.
            resultValue._nogging.DisplayName = "Wood Log";
            resultValue._brace.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\Bracing.png";
            // The visibility flags set here are the baseline that GetSidingInfo partly overrides.
            resultValue._brace.IsVisible = false;
            resultValue._ridge.IsVisible = false;
            resultValue._lConnection.IsVisible = true;
            resultValue._tConnection.IsVisible = true;
            resultValue._vConnection.IsVisible = true;
            resultValue._fConnection.IsVisible = true;
            resultValue._cutOpenings.IsVisible = false;
            resultValue._horAdditionalElements.IsVisible = true;
            resultValue._detailsOnStud.IsVisible = false;
            resultValue._verAdditionalElements.IsVisible = true;
            resultValue._vertHolesElements.IsVisible = false;
            resultValue._detailsOnHorElements.IsVisible = false;
            // The door node previews with the log cut-bottom-plate key.
            resultValue._doorFraming.PreviewResourceImage = "LogWallFraming_Bottom_Plate_Cut";
            resultValue._lConnection.PreviewResourceImage = "LogOpeningFrame";
            resultValue._tConnection.PreviewResourceImage = "LogOpeningFrame";
            resultValue._fConnection.PreviewResourceImage = "LogOpeningFrame";
            resultValue._vConnection.PreviewResourceImage = "LogOpeningFrame";


            resultValue._nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Noging.png";


            return resultValue;
        }

        /// <summary>
        /// Returns a nailer description for the caller-chosen configuration type cf. It is built on
        /// a wall-host instance, takes its icons from the Nail folder and uses the
        /// "NailerWallFrame" common preview key. Other preview keys keep the values the wall
        /// constructor gave them.
        /// </summary>
        public static TreeNodesInfoVM GetNailerInfo(FrameHostType ft, Config.ConfigurationType cf)
        {
            var resultValue = new TreeNodesInfoVM(FrameHostType.WallFrame);
            // Ct comes from the caller rather than being fixed, so GetPreviewImage later chooses
            // its prefix from whatever cf holds.
            resultValue.Ct = cf;
            resultValue._commonSettings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\Common_Settings.png";
            resultValue._commonSettings.PreviewResourceImage = "NailerWallFrame";
            resultValue._wallFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\Wall_Framing.png";
            resultValue._windowFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\Window_Framing.png";
            resultValue._doorFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\Door_Framing.png";
            resultValue._openingFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\Opening_Framing.png";
            resultValue._lConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\L_Connections.png";
            resultValue._tConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\T_Connections.png";
            resultValue._fConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\Free_End_Connection.png";
            resultValue._vConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\V_Connections.png";
            resultValue._ridge.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\Ridge.png";
            resultValue._nogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\Noging.png";
            resultValue._nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\Noging.png";
            resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\SecondaryNoging.png";
            resultValue._brace.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Nail\Bracing.png";
            resultValue._brace.IsVisible = false;
            // Horizontal nogging is hidden only when the concrete tool is active and OPEN_ALL_TREE
            // is off. The second nogging node is shown.
            resultValue._nogging.IsVisible = IsHorizontalNoggingVisible(resultValue.Ct);
            resultValue._nogging2.IsVisible = true;
            resultValue._tConnection.IsVisible = false;
            resultValue._detailsOnStud.IsVisible = false;
            resultValue._cutOpenings.IsVisible = false;
            // The additional horizontal and vertical element nodes are shown, while cut openings,
            // stud details, vertical holes and horizontal details are hidden.
            resultValue._horAdditionalElements.IsVisible = true;
            resultValue._verAdditionalElements.IsVisible = true;
            resultValue._vertHolesElements.IsVisible = false;
            resultValue._detailsOnHorElements.IsVisible = false;
            resultValue._tConnection.IsVisible = true;
            return resultValue;
        }


        /// <summary>
        /// Returns a vertical-siding description by taking the siding description for ft and
        /// overriding Ct and several preview keys and icons.
        /// </summary>
        public static TreeNodesInfoVM GetVerticalSidingInfo(FrameHostType ft)
        {
            var resultValue = GetSidingInfo(ft);
            // Ct is reassigned after GetSidingInfo returns, so GetPreviewImage on the result uses
            // the "VerticalSiding" prefix.
            resultValue.Ct = Config.ConfigurationType.VerticalSiding;
            resultValue._commonSettings.PreviewResourceImage = TREE_NODE_TAGS.VerticalSidingWallFrame;
            resultValue._openingFraming.PreviewResourceImage = TREE_NODE_TAGS.VerticalSidingOpeningFrame;
            resultValue._fConnection.PreviewResourceImage = TREE_NODE_TAGS.VerticalSidingOpeningFrame;
            resultValue._lConnection.PreviewResourceImage = TREE_NODE_TAGS.VerticalSidingOpeningFrame;
            resultValue._tConnection.PreviewResourceImage = TREE_NODE_TAGS.VerticalSidingOpeningFrame;
            // The door preview uses a literal vertical-siding cut-bottom-plate key, and both
            // nogging nodes preview with the log opening key.
            resultValue._doorFraming.PreviewResourceImage = "VerticalSidingWallFraming_Bottom_Plate_Cut";
            resultValue._nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Noging.png";
            resultValue._nogging.PreviewResourceImage = "LogOpeningFrame";
            resultValue._nogging2.PreviewResourceImage = "LogOpeningFrame";
            resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"VerticalSiding\Noging.png";
            resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"VerticalSiding\VerticalNoging.png";
            // The common-settings icon is set to the vertical nogging image.
            resultValue._commonSettings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"VerticalSiding\VerticalNoging.png";
            return resultValue;
        }

        /// <summary>
        /// Returns a siding description built on top of GetLogInfo. For floor and roof hosts it
        /// becomes a flooring layout: icons come from a &lt;Floor|Roof&gt;_Flooring folder, nogging
        /// captions become transverse and longitudinal flooring, and the door and L, T and V
        /// connection nodes are hidden. For walls it uses vertical-siding icons and shows the L, T
        /// and free-end connections. Both paths end with the same visibility block.
        /// </summary>
        public static TreeNodesInfoVM GetSidingInfo(FrameHostType ft)
        {
            var resultValue = GetLogInfo(ft);
            resultValue.Ct = Config.ConfigurationType.Siding;
            resultValue._commonSettings.PreviewResourceImage = TREE_NODE_TAGS.SidingWallFrame;
            // Siding captions replace the literal log caption on the first nogging node and set
            // the vertical nogging caption. The flooring branch replaces both again.
            resultValue._nogging.DisplayName = FramingLocalizationUtils.GetString("enumFrameLayerTypeSiding", "Horizontal Siding");
            resultValue._verticalNogging.DisplayName = FramingLocalizationUtils.GetString("globalCaptionVerticalSiding", "");

            if (ft != FrameHostType.WallFrame)
            {


                // Folder prefix: RoofFrame gives "Roof" and any other non-wall host gives "Floor".
                // A roof's common icon path therefore ends in Roof_Flooring\Common_Settings.png.
                var strPr = "Floor";
                if (ft == FrameHostType.RoofFrame)
                {
                    strPr = "Roof";
                }

                resultValue._commonSettings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\Common_Settings.png";
                resultValue._commonSettings.PreviewResourceImage = TREE_NODE_TAGS.FlooringWallFrame;
                resultValue._wallFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\Wall_Framing.png";
                resultValue._windowFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\Window_Framing.png";
                resultValue._windowFraming.PreviewResourceImage = "LogOpeningFrame";
                resultValue._doorFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\Door_Framing.png";
                resultValue._doorFraming.PreviewResourceImage = "LogOpeningFrame";
                resultValue._openingFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\Opening_Framing.png";
                resultValue._openingFraming.PreviewResourceImage = "LogOpeningFrame";
                resultValue._lConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\L_Connections.png";
                resultValue._tConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\T_Connections.png";
                resultValue._fConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\Free_End_Connection.png";
                resultValue._vConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\V_Connections.png";
                resultValue._ridge.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\Ridge.png";
                resultValue._nogging.PreviewResourceImage = "LogOpeningFrame";
                resultValue._nogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\Common_Settings.png";
                resultValue._nogging2.PreviewResourceImage = "LogOpeningFrame";
                resultValue._nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\Common_Settings.png";
                resultValue._verticalNogging.PreviewResourceImage = "LogOpeningFrame";
                resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\FLFlooring.png";
                // Literal, non-localized caption for the second nogging node in flooring mode.
                resultValue._nogging2.DisplayName = "Flooring";
                resultValue._brace.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Flooring\Bracing.png";
                resultValue._commonSettings.PreviewResourceImage = TREE_NODE_TAGS.FlooringWallFrame;
                resultValue._wallFraming.IsVisible = true;
                resultValue._windowFraming.IsVisible = true;
                resultValue._doorFraming.IsVisible = false;
                resultValue._lConnection.IsVisible = false;
                resultValue._fConnection.IsVisible = true;
                // Ridge and horizontal nogging visibility follow IsConcreteVisible. They are
                // hidden only inside the concrete tool with OPEN_ALL_TREE off.
                resultValue._ridge.IsVisible = IsRidgeVisible(resultValue.Ct);
                resultValue._vConnection.IsVisible = false;
                resultValue._tConnection.IsVisible = false;
                resultValue._nogging2.IsVisible = true;
                resultValue._brace.IsVisible = false;
                resultValue._verticalNogging.IsVisible = true;
                resultValue._nogging.IsVisible = IsHorizontalNoggingVisible(resultValue.Ct);
                resultValue._verticalNogging.DisplayName = FramingLocalizationUtils.GetString("glocalCaptionLongitudinalFlooring", "");
                resultValue._nogging.DisplayName = FramingLocalizationUtils.GetString("glocalCaptionTransverseFlooring", "");
                // Additional-element and cut-opening icons come from the plain <Floor|Roof>Frame
                // folder that GetFloorInfo and GetRoofInfo use, not from the flooring folder.
                resultValue._verAdditionalElements.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"Frame\AddVer.png";
                resultValue._horAdditionalElements.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"Frame\AddHor.png";
                resultValue._cutOpenings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"Frame\CutOpenings.png";
            }
            else
            {
                // Wall siding: vertical nogging gets the vertical-siding opening preview key and
                // the second nogging node gets the not-alternating key. The L, T and free-end
                // connections are shown.
                resultValue._verticalNogging.PreviewResourceImage = TREE_NODE_TAGS.VerticalSidingOpeningFrame;
                resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"VerticalSiding\Noging.png";
                resultValue._nogging2.PreviewResourceImage = TREE_NODE_TAGS.NoggingNotAlternating;
                resultValue._nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Noging.png";
                resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"VerticalSiding\VerticalNoging.png";
                resultValue._doorFraming.PreviewResourceImage = "LogWallFraming_Bottom_Plate_Cut";
                resultValue._lConnection.PreviewResourceImage = "LogOpeningFrame";
                resultValue._tConnection.PreviewResourceImage = "LogOpeningFrame";
                resultValue._fConnection.PreviewResourceImage = "LogOpeningFrame";
                resultValue._vConnection.PreviewResourceImage = "LogOpeningFrame";
                resultValue._lConnection.IsVisible = true;
                resultValue._fConnection.IsVisible = true;
                resultValue._ridge.IsVisible = IsRidgeVisible(resultValue.Ct);
                resultValue._tConnection.IsVisible = true;
            }
            // Applies to both branches. Cut openings and additional elements are shown, ridge and
            // brace follow the concrete check, and stud details, vertical holes and horizontal
            // details are hidden. Because this block runs last, it wins over anything the branches
            // set for these nodes.
            resultValue._cutOpenings.IsVisible = true;
            resultValue._ridge.IsVisible = IsRidgeVisible(resultValue.Ct);
            resultValue._horAdditionalElements.IsVisible = true;
            resultValue._verAdditionalElements.IsVisible = true;
            resultValue._brace.IsVisible = IsBraceVisible(resultValue.Ct);
            resultValue._detailsOnStud.IsVisible = false;
            resultValue._vertHolesElements.IsVisible = false;
            resultValue._detailsOnHorElements.IsVisible = false;

            return resultValue;
        }

        /// <summary>
        /// Returns IsConcreteVisible(), as IsBraceVisible and IsHorizontalNoggingVisible also do,
        /// so ridge, brace and horizontal nogging visibility always change together.
        /// </summary>
        private static bool IsRidgeVisible(ConfigurationType ct)
        {
            return IsConcreteVisible();
        }

        private static bool IsBraceVisible(ConfigurationType ct)
        {
            return IsConcreteVisible();
        }

        private static bool IsHorizontalNoggingVisible(ConfigurationType ct)
        {
            return IsConcreteVisible();
        }

        /// <summary>
        /// Returns false only when GLOBAL_STATE reports the concrete tool and OPEN_ALL_TREE is off.
        /// Every other combination returns true, including OPEN_ALL_TREE on inside the concrete
        /// tool.
        /// </summary>
        public static bool IsConcreteVisible()
        {
            if (GLOBAL_STATE.IsConcreteTool() && !GLOBAL_SETTINGS.OPEN_ALL_TREE)
            {
                return false;

            }

            return true;
        }

        /// <summary>
        /// Returns a batten description built on top of GetSidingInfo. Ct becomes Batting, and
        /// every opening, nogging and connection node previews with the batten opening key. Floor
        /// and roof hosts then take their icons from a &lt;Floor|Roof&gt;_Batten folder. Walls
        /// become a horizontal-nailer layout with localized nailer captions.
        /// </summary>
        public static TreeNodesInfoVM GetBattenInfo(FrameHostType ft)
        {
            var resultValue = GetSidingInfo(ft);
            // Set right after GetSidingInfo returns, so GetPreviewImage on the result uses the
            // "Batten" prefix.
            resultValue.Ct = Config.ConfigurationType.Batting;
            resultValue._commonSettings.PreviewResourceImage = TREE_NODE_TAGS.SidingWallFrame;
            resultValue._nogging.DisplayName = "Horizontal Siding";
            resultValue._windowFraming.PreviewResourceImage = TREE_NODE_TAGS.BattenOpeningFrame;
            resultValue._doorFraming.PreviewResourceImage = TREE_NODE_TAGS.BattenOpeningFrame;
            resultValue._openingFraming.PreviewResourceImage = TREE_NODE_TAGS.BattenOpeningFrame;
            resultValue._nogging.PreviewResourceImage = TREE_NODE_TAGS.BattenOpeningFrame;
            resultValue._nogging2.PreviewResourceImage = TREE_NODE_TAGS.BattenOpeningFrame;
            resultValue._verticalNogging.PreviewResourceImage = TREE_NODE_TAGS.BattenOpeningFrame;
            resultValue._lConnection.PreviewResourceImage = TREE_NODE_TAGS.BattenOpeningFrame;
            resultValue._tConnection.PreviewResourceImage = TREE_NODE_TAGS.BattenOpeningFrame;
            resultValue._fConnection.PreviewResourceImage = TREE_NODE_TAGS.BattenOpeningFrame;
            resultValue._vConnection.PreviewResourceImage = TREE_NODE_TAGS.BattenOpeningFrame;
            // Uses the same folder-prefix rule as GetSidingInfo. For example, a floor host gets
            // ...Floor_Batten\Bracing.png as its brace icon.
            if (ft != FrameHostType.WallFrame)
            {
                var strPr = "Floor";
                if (ft == FrameHostType.RoofFrame)
                {
                    strPr = "Roof";
                }
                resultValue._commonSettings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\Common_Settings.png";
                resultValue._wallFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\Wall_Framing.png";
                resultValue._windowFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\Window_Framing.png";
                resultValue._doorFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\Door_Framing.png";
                resultValue._openingFraming.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\Opening_Framing.png";
                resultValue._lConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\L_Connections.png";
                resultValue._tConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\T_Connections.png";
                resultValue._fConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\Free_End_Connection.png";
                resultValue._vConnection.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\V_Connections.png";
                resultValue._ridge.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\Ridge.png";
                resultValue._nogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\Noging.png";
                resultValue._nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\Noging.png";
                // Vertical nogging takes its icon from the plain <Floor|Roof>Frame folder rather
                // than from the batten folder.
                resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"Frame\ContinuousNoging.png";
                resultValue._brace.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + strPr + @"_Batten\Bracing.png";
                resultValue._commonSettings.PreviewResourceImage = TREE_NODE_TAGS.BattenWallFrame;
                resultValue._nogging.DisplayName = "Batten";
                // The L, T and free-end connections preview with the batten free-end key. The V
                // connection keeps the batten opening key set above.
                resultValue._lConnection.PreviewResourceImage = TREE_NODE_TAGS.BattenFreeEnd;
                resultValue._tConnection.PreviewResourceImage = TREE_NODE_TAGS.BattenFreeEnd;
                resultValue._fConnection.PreviewResourceImage = TREE_NODE_TAGS.BattenFreeEnd;
                // Floor and roof battens show wall framing, free-end connections and vertical
                // nogging. They hide the L and T connections and the second nogging node, and
                // ridge follows the concrete check.
                resultValue._wallFraming.IsVisible = true;
                resultValue._lConnection.IsVisible = false;
                resultValue._fConnection.IsVisible = true;
                resultValue._ridge.IsVisible = IsRidgeVisible(resultValue.Ct);
                resultValue._tConnection.IsVisible = false;
                resultValue._nogging2.IsVisible = false;
                resultValue._verticalNogging.IsVisible = true;
            }
            else
            {
                // Wall battens are presented as horizontal nailers. Both nogging nodes get
                // localized nailer captions, the first nogging node and the common settings node
                // get nailer icons, and common settings get the nailer wall-frame preview key.
                resultValue._verticalNogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Log\SecondaryNoging.png";
                resultValue._nogging.DisplayName = FramingLocalizationUtils.GetString("globalCaptionHorizontalNailer", ""); ;
                resultValue._nogging2.DisplayName = FramingLocalizationUtils.GetString("globalCaptionHorizontalNailer2", ""); ;

                resultValue._nogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Noging.png";
                resultValue._nogging.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"HorizontalNailer\Noging.png";
                resultValue._commonSettings.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"HorizontalNailer\Noging.png";
                resultValue._nogging2.ResourceImage = GLOBAL_CONSTS.RESOURCE_PATH_TREE + @"Noging.png";
                resultValue._commonSettings.PreviewResourceImage = TREE_NODE_TAGS.HorizontalNailerWallFrame;
                resultValue._lConnection.IsVisible = true;
                resultValue._fConnection.IsVisible = true;
                resultValue._ridge.IsVisible = IsRidgeVisible(resultValue.Ct);
            }

            // Applies to both branches and replaces the vertical-nogging caption that
            // GetSidingInfo set.
            resultValue._verticalNogging.DisplayName = FramingLocalizationUtils.GetString("globalCaptionVerticalNoggingTree", ""); ;

            return resultValue;
        }

        /// <summary>
        /// Copies Ct, Ft and every node property of this instance into TreeInfo; a null target is
        /// ignored. The host-type constructor uses this to adopt a prepared floor or roof
        /// description.
        /// </summary>
        public void SetTo(TreeNodesInfoVM TreeInfo)
        {
            if (TreeInfo != null)
            {
                TreeInfo.Ct = Ct;
                TreeInfo.Ft = Ft;
                TreeInfo.CommonSettings = CommonSettings;
                TreeInfo.WallFraming = WallFraming;
                TreeInfo.WindowFraming = WindowFraming;
                TreeInfo.DoorFraming = DoorFraming;
                TreeInfo.OpeningFraming = OpeningFraming;
                TreeInfo.LConnection = LConnection;
                TreeInfo.TConnection = TConnection;
                TreeInfo.FConnection = FConnection;
                TreeInfo.VConnection = VConnection;
                TreeInfo.Ridge = Ridge;
                TreeInfo.Nogging = Nogging;
                TreeInfo.Nogging2 = Nogging2;
                TreeInfo.VerticalNogging = VerticalNogging;
                TreeInfo.Brace = Brace;
                TreeInfo.CutOpenings = CutOpenings;
                TreeInfo.HorAdditionalElements = HorAdditionalElements;
                TreeInfo.VerAdditionalElements = VerAdditionalElements;
                TreeInfo.VertHolesElements = VertHolesElements;
                TreeInfo.DetailsOnHorElements = DetailsOnHorElements;
                TreeInfo.DetailsOnStud = DetailsOnStud;
            }
        }

        /// <summary>
        /// Pushes captions, icons and visibility from the node descriptions onto the matching tabs
        /// of the live tree. Each tab is looked up by tag, and each lookup runs in its own try
        /// block, so a missing tab or a failure on one node does not stop the remaining ones. Most
        /// tags come from TREE_NODE_TAGS, and a few are literal strings.
        /// </summary>
        internal void SetTo(ObservableCollectionEx<NameIRuleParameterProviderExtended> TreeTabs)
        {
            try
            {
                try
                {
                    // FirstOrDefault takes only the first tab with this tag and yields null when
                    // there is none. In that case the private SetTo does nothing.
                    var commonSettings = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.CommonSettings);
                    SetTo(commonSettings, CommonSettings);
                }
                catch
                {
                }

                try
                {
                    var wallFrameRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.WallFraming);
                    SetTo(wallFrameRealNode, WallFraming);
                }
                catch
                {
                }

                try
                {
                    var windowGroupingRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.WindowFraming);
                    SetTo(windowGroupingRealNode, WindowFraming);
                }
                catch
                {
                }

                try
                {
                    var doorGroupingRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.DoorFraming);
                    SetTo(doorGroupingRealNode, DoorFraming);
                }
                catch
                {
                }





                try
                {
                    var openingWallFramingRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.OpeningFraming);
                    SetTo(openingWallFramingRealNode, OpeningFraming);
                }
                catch
                {
                }



                try
                {
                    var LConnectionRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.LConnection);
                    SetTo(LConnectionRealNode, LConnection);
                }
                catch
                {
                }

                try
                {
                    var TConnectionRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.TConnection);
                    SetTo(TConnectionRealNode, TConnection);
                }
                catch
                {
                }

                try
                {
                    var FConnectionRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.FConnection);
                    SetTo(FConnectionRealNode, FConnection);
                }
                catch
                {
                }

                try
                {
                    var VConnectionRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.VConnection);
                    SetTo(VConnectionRealNode, VConnection);
                }
                catch
                {
                }

                try
                {
                    var RidgeRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.Ridge);
                    SetTo(RidgeRealNode, Ridge);
                }
                catch
                {
                }

                try
                {
                    var nr = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.Nogging);
                    SetTo(nr, Nogging);
                }
                catch
                {
                }

                try
                {
                    var nr2 = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.Nogging2);
                    SetTo(nr2, Nogging2);
                }
                catch
                {
                }

                try
                {
                    // Literal tag strings are used for the vertical nogging, cut openings, brace,
                    // vertical additional element and vertical holes tabs.
                    var vNr = TreeTabs.FirstOrDefault(x => x.TAG == "VerticalNogging");
                    SetTo(vNr, VerticalNogging);
                }
                catch
                {
                }

                try
                {
                    // Bridging tabs are fed from the nogging nodes: Bridging from Nogging and
                    // Bridging2 from Nogging2. They therefore share caption, icon and visibility
                    // with the nogging tabs.
                    var vB = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.Bridging);
                    SetTo(vB, Nogging);
                }
                catch
                {
                }

                try
                {
                    var vB1 = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.Bridging2);
                    SetTo(vB1, Nogging2);
                }
                catch
                {
                }

                try
                {
                    var cuttOpennings = TreeTabs.FirstOrDefault(x => x.TAG == "CutOpenings");
                    SetTo(cuttOpennings, CutOpenings);
                }
                catch
                {
                }



                try
                {
                    var ByJoistRealNode = TreeTabs.FirstOrDefault(x => x.TAG == "Brace");
                    SetTo(ByJoistRealNode, Brace);
                }
                catch
                {
                }

                try
                {
                    var HorAddBlockingRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.HorAdditionalElements);
                    SetTo(HorAddBlockingRealNode, HorAdditionalElements);
                }
                catch
                {
                }

                try
                {
                    var HorAddBlockingRealNode = TreeTabs.FirstOrDefault(x => x.TAG == "VerAdditionalElements");
                    SetTo(HorAddBlockingRealNode, VerAdditionalElements);
                }
                catch
                {
                }

                try
                {
                    var vHolesRealNode = TreeTabs.FirstOrDefault(x => x.TAG == "VerHoleElements");
                    SetTo(vHolesRealNode, VertHolesElements);
                }
                catch
                {
                }

                try
                {
                    var hDetailsRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.DetailsOnHorElements);
                    SetTo(hDetailsRealNode, DetailsOnHorElements);
                }
                catch
                {
                }

                try
                {
                    var hDetailsRealNode = TreeTabs.FirstOrDefault(x => x.TAG == TREE_NODE_TAGS.DetailsOnStud);
                    SetTo(hDetailsRealNode, DetailsOnStud);
                }
                catch
                {
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Copies the caption and icon from nodeInfo onto the tab. Visibility is copied only when
        /// OPEN_ALL_TREE is off; with it on, each tab keeps whatever visibility it already had. A
        /// null tab, meaning no match was found, is a no-op.
        /// </summary>
        private void SetTo(NameIRuleParameterProviderExtended realNode, TreeNodeInfoVM nodeInfo)
        {
            try
            {
                if (realNode != null)
                {
                    realNode.Name = nodeInfo.DisplayName;
                    realNode.ImageResourceName = nodeInfo.ResourceImage;
                    if (!GLOBAL_SETTINGS.OPEN_ALL_TREE)
                    {
                        realNode.IsVisible = nodeInfo.IsVisible;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the preview-image key for a tab tag and stud type. A prefix is chosen from Ct,
        /// and from Ft for wood. Opening and window tags then map each stud type to a key such as
        /// &lt;prefix&gt;&lt;WindowFraming tag&gt;_King_Studs, and door tags do the same for doors.
        /// Any other tag maps plate, nogging and vertical studs to WallFraming-based keys.
        /// </summary>
        public string GetPreviewImage(string tag, StudType studType)
        {

            string strPreview = "";
            // Prefix rule: VerticalSiding gives "VerticalSiding", Siding and WoodLog give "Log",
            // and Batting gives "Batten". Wood gives "Floor" on any non-wall host, roofs included,
            // and an empty prefix on walls. Any other Ct leaves the prefix empty.
            switch (Ct)
            {
                case Config.ConfigurationType.VerticalSiding:
                    {
                        strPreview = "VerticalSiding";
                        break;
                    }
                case Config.ConfigurationType.Siding:
                case Config.ConfigurationType.WoodLog:
                    {
                        strPreview = "Log";
                        break;
                    }
                case Config.ConfigurationType.Batting:
                    {
                        strPreview = "Batten";
                        break;
                    }
                case Config.ConfigurationType.Wood:
                    {
                        if (Ft != FrameHostType.WallFrame)
                        {
                            strPreview = "Floor";
                        }
                        break;
                    }
            }


            try
            {
                switch (tag)
                {
                    // The empty case label falls through, so opening-framing tags use the window
                    // keys. For example, Ct Siding with tag OpeningFraming and TrimmerStud gives
                    // "Log" + TREE_NODE_TAGS.WindowFraming + "_Trimmer_Studs".
                    case TREE_NODE_TAGS.OpeningFraming:

                    case TREE_NODE_TAGS.WindowFraming:
                        switch (studType)
                        {
                            case StudType.KingStud:
                                return strPreview + TREE_NODE_TAGS.WindowFraming + "_King_Studs";

                            case StudType.TrimmerStud:
                                return strPreview + TREE_NODE_TAGS.WindowFraming + "_Trimmer_Studs";

                            case StudType.TopTrimmerStud:
                                return strPreview + TREE_NODE_TAGS.WindowFraming + "_Top_Trimmer_Studs";

                            case StudType.BottomCripleStud:
                                return strPreview + TREE_NODE_TAGS.WindowFraming + "_Bottom_Cripple_Studs";

                            case StudType.SillStud:
                                return strPreview + TREE_NODE_TAGS.WindowFraming + "_Sill";

                            case StudType.TopCrippleStud:
                                return strPreview + TREE_NODE_TAGS.WindowFraming + "_Top_Cripple_Studs";

                            case StudType.BottomTrimmerStud:
                                return strPreview + TREE_NODE_TAGS.WindowFraming + "_Bottom_Trimmer_Studs";

                            case StudType.HeaderStud:
                            case StudType.TopSupportHeaderStud:
                                return strPreview + TREE_NODE_TAGS.WindowFraming + "_Header";

                            // Stud types without their own window key return the window node's
                            // stored preview key instead of a built one.
                            default:
                                return WindowFraming.PreviewResourceImage;
                        }

                    case TREE_NODE_TAGS.DoorFraming:
                        switch (studType)
                        {
                            case StudType.KingStud:
                                return strPreview + TREE_NODE_TAGS.DoorFraming + "_King_Studs";

                            case StudType.TrimmerStud:
                                return strPreview + TREE_NODE_TAGS.DoorFraming + "_Trimmer_Studs";

                            case StudType.TopTrimmerStud:
                                return strPreview + TREE_NODE_TAGS.DoorFraming + "_Top_Trimmer_Studs";

                            // Bottom trimmer and bottom cripple studs of doors have no key of
                            // their own. They use the door node's stored preview key, as does any
                            // unlisted stud type.
                            case StudType.BottomTrimmerStud:
                            case StudType.BottomCripleStud:
                                return DoorFraming.PreviewResourceImage;

                            case StudType.TopCrippleStud:
                                return strPreview + TREE_NODE_TAGS.DoorFraming + "_Top_Cripple_Studs";

                            // Door sills share the window sill key.
                            case StudType.SillStud:
                                return strPreview + TREE_NODE_TAGS.WindowFraming + "_Sill";

                            case StudType.HeaderStud:
                            case StudType.TopSupportHeaderStud:
                                return strPreview + TREE_NODE_TAGS.DoorFraming + "_Header";

                            default:
                                return DoorFraming.PreviewResourceImage;
                        }

                    // Covers tags other than opening, window and door framing. Plates, nogging and
                    // vertical studs each get a WallFraming-based key.
                    default:
                        switch (studType)
                        {
                            case StudType.TopStud:
                                return strPreview + "WallFraming_Top_Plate";

                            // Bottom plates pick a variant by tag. For example, Ct WoodLog with
                            // tag "Bottom_Plate_Cut" returns "LogWallFraming_Bottom_Plate_Cut",
                            // while any unlisted tag returns "<prefix>WallFraming_Bottom_Plate".
                            case StudType.BottomStud:
                                switch (tag)
                                {
                                    case "Bottom_Plate_Cut":
                                        return strPreview + "WallFraming_Bottom_Plate_Cut";

                                    case "Bottom_Plate__Not_Cut":
                                        return strPreview + "WallFraming_Bottom_Plate__Not_Cut";

                                    default:
                                        return strPreview + "WallFraming_Bottom_Plate";
                                }

                            // Nogging studs use the tab tag itself after the prefix; for example,
                            // prefix "Batten" and tag T give "BattenT".
                            case StudType.NoggingStud:
                                return strPreview + tag;

                            case StudType.VerticalStud:
                                return strPreview + "WallFraming_Vertical_Stud";

                            // Wall-end free ends and all unlisted stud types preview with the
                            // prefixed opening-frame key.
                            case StudType.WallEndFEnd:

                            default:
                                return strPreview + TREE_NODE_TAGS.OpeningFrame;
                        }
                }
            }
            catch
            {

            }

            // Every branch of the switch returns, so this line is reached only when building a key
            // throws.
            return OpeningFraming.PreviewResourceImage;
        }

        /// <summary>
        /// Rewrites the DisplayName of the rule-parameter providers inside each tab. The name is
        /// the stud-type based name from GetTabName, plus an index suffix for indexed nogging
        /// entries. Opening providers with two tabs also have the providers nested in their
        /// rule-parameter values renamed the same way. Failures are caught per tab and per opening
        /// provider, so one bad entry does not stop the rest.
        /// </summary>
        public void SetTabNames(ObservableCollectionEx<NameIRuleParameterProviderExtended> treeTabs, StructuralMaterialType mt)
        {
            try
            {
                if (treeTabs != null)
                {
                    foreach (var item in treeTabs)
                    {
                        try
                        {
                            // Null entries and tabs without providers are skipped.
                            if (item?.RuleParamProvider != null)
                            {
                                {
                                    // Tabs for horizontal details, vertical holes, stud details,
                                    // additional details and horizontal additional elements keep
                                    // their provider names. This condition guards the whole
                                    // foreach below it.
                                    if (item.TAG != TREE_NODE_TAGS.DetailsOnHorElements && item.TAG != "VerHoleElements" && item.TAG != TREE_NODE_TAGS.DetailsOnStud && item.TAG != TREE_NODE_TAGS.AdditionalDetails && item.TAG != TREE_NODE_TAGS.HorAdditionalElements)
                                        foreach (var provider in item.RuleParamProvider)
                                        {
                                            // Providers tagged CustomDisplayName are skipped
                                            // completely, including the nested opening check
                                            // below. Providers tagged CustomHeaderSill,
                                            // JoinedOpeningBottomTrimmer or
                                            // JoinedTrimmerCustomType keep their own name but
                                            // still reach that check.
                                            if (provider.TAG == "CustomDisplayName")
                                            {
                                                continue;
                                            }
                                            else if (provider.TAG == "CustomHeaderSill" || provider.TAG == "JoinedOpeningBottomTrimmer" || provider.TAG == "JoinedTrimmerCustomType")
                                            {

                                            }
                                            else
                                            {
                                                // GroupName is passed as the fallback, so when no
                                                // stud-type name is found, the provider's group name
                                                // becomes the base of its caption.
                                                var strTabName = GetTabName(Ct, provider.TAG, provider.GroupName, provider.StudsType, mt);
                                                // Nogging entries get the base name plus the string
                                                // that GetRomanNumberFromIndexSkipFirst returns for
                                                // their Index. Nogging blocks append their own
                                                // GetIndexString(), and all other providers get the
                                                // base name alone.
                                                if (provider is NoggingInfoVM noggingInfo)
                                                {
                                                    provider.DisplayName = strTabName + NoggingInfoVM.GetRomanNumberFromIndexSkipFirst(noggingInfo.Index);
                                                }
                                                else if (provider is NoggingBlockVm noggingBlockVm)
                                                {
                                                    provider.DisplayName = strTabName + noggingBlockVm.GetIndexString();
                                                }
                                                else
                                                {
                                                    provider.DisplayName = strTabName;
                                                }

                                            }

                                            // Applies to every provider that reaches this point,
                                            // whichever branch handled its name above.
                                            if (provider is DoubleTabOpeningRuleParameterProviderBase openingFraming)
                                            {
                                                try
                                                {
                                                    foreach (var rp in openingFraming.RuleParameters)
                                                    {
                                                        // Only rule parameters whose ValueObject is a
                                                        // provider collection are walked. For any other
                                                        // value the as-cast gives null and the parameter is
                                                        // passed over.
                                                        ObservableCollectionEx<IRuleParameterExtendedProvider> noggingStuds = rp.ValueObject as ObservableCollectionEx<IRuleParameterExtendedProvider>;
                                                        if (noggingStuds != null)
                                                        {
                                                            foreach (var item2 in noggingStuds)
                                                            {
                                                                // Nested entries skip nulls, CustomHeaderSill and
                                                                // CustomDisplayName. Unlike in the outer loop,
                                                                // JoinedOpeningBottomTrimmer and
                                                                // JoinedTrimmerCustomType entries are renamed here.
                                                                if (item2 == null)
                                                                    continue;
                                                                else if (item2.TAG == "CustomHeaderSill" || item2.TAG == "CustomDisplayName")
                                                                {

                                                                }
                                                                else
                                                                {
                                                                    // Uses the same naming rule as the top-level
                                                                    // providers, including the nogging index suffixes.
                                                                    var strTabName = GetTabName(Ct, item2.TAG, item2.GroupName, item2.StudsType, mt);
                                                                    if (item2 is NoggingInfoVM noggingInfo)
                                                                    {
                                                                        item2.DisplayName = strTabName + NoggingInfoVM.GetRomanNumberFromIndexSkipFirst(noggingInfo.Index);
                                                                    }
                                                                    else if (item2 is NoggingBlockVm noggingBlockVm)
                                                                    {
                                                                        item2.DisplayName = strTabName + noggingBlockVm.GetIndexString();
                                                                    }
                                                                    else
                                                                    {
                                                                        item2.DisplayName = strTabName;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {

                                                }
                                            }
                                        }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {

            }
        }

       

        /// <summary>
        /// Returns the name that StudTypeUtilities.GetEnumName gives for the stud type,
        /// configuration, material and tab tag. It returns defaultValue instead when the stud type
        /// is INVALID, when that name is null, empty or whitespace, or when the lookup throws.
        /// </summary>
        private string GetTabName(ConfigurationType ct, string tabTag, string defaultValue, StudType st, Autodesk.Revit.DB.Structure.StructuralMaterialType mt)
        {
            try
            {
                // INVALID never reaches the lookup. For example, a provider with StudType.INVALID
                // and GroupName G is named G, plus any nogging suffix added by the caller.
                if (st != StudType.INVALID)
                {
                    var tabName = StudTypeUtilities.GetEnumName(st, ct, mt, tabTag);
                    if(!string.IsNullOrWhiteSpace(tabName))
                    {
                        return tabName;
                    }
                }
            }
            catch
            {
              
            }

            return defaultValue;
        }


    }
}
