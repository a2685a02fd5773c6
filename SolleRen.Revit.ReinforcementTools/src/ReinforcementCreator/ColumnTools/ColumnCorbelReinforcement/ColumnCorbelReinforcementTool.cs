/*
 * Builds the reinforcement for the corbels hosted by one column from a column reinforcement
 * configuration. CreateCorbelRebar collects hosted corbel elements and then calls
 * GetParallelCorbels, which drops the second corbel of each aligned same-type pair and flags the
 * one it keeps. Each remaining rectangular corbel is then matched against the configured corbel
 * types, and every configured item becomes grouped curves and then rebar sets through
 * GetRebarGrouped. The static document field is set at the start of CreateCorbelRebar and read by
 * GetRebarGrouped, so that helper only works inside that call. Finished groups then get face
 * constraints and optional view visibility settings.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using Autodesk.Revit.UI;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.Services;
using Ac.Mui;
using static SolleRen.Geometry.GeometryUtils;
using static SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools.RebarCreator;
using static SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools.CurveShapeGenerator;
using static SolleRen.Geometry.VectorUtils;
using static Autodesk.Revit.DB.ViewType;
using static SolleRen.ElementUtils.ElementSelectionManager;
using static SolleRen.Geometry.BBoxUtils;
using static SolleRen.ElementUtils.CategoryUtils;
using static SolleRen.ElementUtils.MaterialUtils;
using static Autodesk.Revit.DB.BuiltInCategory;
using static Autodesk.Revit.DB.BuiltInParameter;
using static Autodesk.Revit.DB.ReferencePlaneType;
using System;
using static Autodesk.Revit.DB.Plane;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Creation;

using Application = Autodesk.Revit.ApplicationServices.Application;
using Document = Autodesk.Revit.DB.Document;
using Transaction = Autodesk.Revit.DB.Transaction;
using View = Autodesk.Revit.DB.View;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnCorbelReinforcement
{
    public class ColumnCorbelReinforcementTool
    {
        /// <summary>
        /// Shared by the static methods; CreateCorbelRebar reassigns it on every call before any
        /// rebar is created.
        /// </summary>
        private static Autodesk.Revit.DB.Document _doc;
        
        public static List<List<Rebar>> CreateCorbelRebar(UIDocument uiDoc, Element column, ColumnReinforcementConfig rebarConfig, bool partialUpdate = false)
        {
            _doc = uiDoc.Document;
            List<List<Rebar>> result = new List<List<Rebar>>();

            // Runs when at least one corbel type is configured and either this is a full update or
            // a partial update with corbel rebar marked for update; otherwise only the
            // post-processing below runs, on an empty result.
            if (rebarConfig.CorbelBarConfig.Types.Count != 0 && !partialUpdate || (rebarConfig.CorbelBarConfig.Types.Count != 0 && partialUpdate && ColumnReinforcementCreator.PartialUpdateVM.UpdateCorbelRebar))
            {
                List<Element> corbelElements = GetCorbelElements(column);

                // Filled by GetParallelCorbels with one flag per corbel that remains in
                // corbelElements, in the same order.
                List<bool> parallelEqualCorbs =new List<bool>();

                if (corbelElements.Count != 0)
                {
                    bool removeInserts = rebarConfig.CorbelBarConfig.CommonSettings.RemoveInserts;
                    ColumnDataCollector columnDataCollector = new ColumnDataCollector(column, removeInserts);


                    // This call removes the paired duplicates from corbelElements itself, so the
                    // loop below visits only the corbels that were kept.
                    GetParallelCorbels(corbelElements, parallelEqualCorbs, columnDataCollector);


                    foreach (Element curCorbel in corbelElements)
                    {
                        CorbelDataCollector corbelData = new CorbelDataCollector(curCorbel, 0.5, columnDataCollector.Normal,
                            columnDataCollector.FacingDirect, removeInserts);
                        SectionShape corbelSectionType = corbelData.SectionType;
                        // Only rectangular sections, plain or cut at the bottom, get bars; other
                        // corbel shapes are skipped silently.
                        if (corbelSectionType == SectionShape.Rect || corbelSectionType == SectionShape.RectCutBot)
                        {
                            // Both hook orientations are given the same fixed value and are passed
                            // unchanged for every row position.
                            RebarHookOrientation zeroOrientation = (RebarHookOrientation) (-1);
                            RebarHookOrientation normalOrientation = (RebarHookOrientation) (-1);
                            // Fetched once per corbel and shared by all of its items for partition
                            // assignment in GetRebarGrouped.
                            NumberingSchema rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);

                        
                            string partitionName = rebarConfig.MainBarConfig.CommonSettings.Partition;
                            foreach (ColumnCorbelTypeConfig corbelTypeConfig in rebarConfig.CorbelBarConfig.Types)
                            {
                                string curCorbelUniqueId = (curCorbel as FamilyInstance).Symbol.UniqueId;                                                                
                                string curCorbelName = (curCorbel as FamilyInstance).Symbol.FamilyName + "\n" +  (curCorbel as FamilyInstance).Symbol.Name;
                                string configCorbelId = corbelTypeConfig.CorbelType.Id;
                                string configCorbelName = corbelTypeConfig.CorbelType.Name;

                                // A configured type matches either by the symbol's UniqueId or by
                                // the family name and type name joined with a newline. Several
                                // configured types can match the same corbel, and each match adds
                                // its own bars.
                                if (curCorbelUniqueId == configCorbelId || curCorbelName == configCorbelName)
                                {
                                    foreach (ColumnCorbelItemInConfig item in corbelTypeConfig.Items)
                                    {                                           
                                        // Items with a zero count or an unset row position produce
                                        // no bars.
                                        if (item.Count != 0 && item.RowPos != 0)
                                        {
                                            // Reading the three Ids fails when the bar type or
                                            // either hook type is missing from the item. In that
                                            // case the bars created so far are returned, and the
                                            // face constraint and view settings at the end are not
                                            // applied to them.
                                            try
                                            {
                                                string typeId = item.RebarBarType.Id;
                                                string startTypeId = item.StartHookType.Id;
                                                string endTypeId = item.EndHookType.Id;
                                            }
                                            catch (Exception)
                                            {
                                                MessageGenerator.WarningCount++;
                                                return result;
                                            }

                                            // Layout direction handed to CreateSingleRebar; each
                                            // branch below assigns it.
                                            XYZ xyz0;
                                          
                                            RebarStyle rebarStyle = RebarStyle.StirrupTie;
                                           
                                            RebarBarType rebarType= GetRebarBarType(_doc, item.RebarBarType);
                                            RebarHookType startHookTypeRb = null;
                                            RebarHookType endHookTypeRb = null;
                                           
                                            // Rows Bar1 to Bar4 are standard bars without hooks
                                            // laid out along the corbel's handle direction.
                                            if (item.RowPos == RowPosition.Bar1 ||
                                                item.RowPos == RowPosition.Bar3  ||
                                                item.RowPos == RowPosition.Bar4 ||
                                                item.RowPos == RowPosition.Bar2)
                                            {
                                                rebarStyle = RebarStyle.Standard;
                                                xyz0 = corbelData.HandleDirect;
                                            }
                                            else if (item.RowPos == RowPosition.Bar7 ||
                                                     item.RowPos == RowPosition.Bar8)
                                            {
                                                xyz0 = corbelData.FacingDirect;
                                                startHookTypeRb = GetRebarStirrupHookType(_doc, item.StartHookType);
                                                endHookTypeRb = startHookTypeRb;

                                            }
                                            else if (item.RowPos == RowPosition.Bar5)
                                            {
                                                rebarStyle = RebarStyle.Standard;
                                                xyz0 = corbelData.Normal.Negate();

                                            }
                                            else
                                            {
                                                xyz0 = corbelData.Normal;
                                                startHookTypeRb = GetRebarStirrupHookType(_doc, item.StartHookType);
                                                endHookTypeRb = startHookTypeRb;
                                            }

                                            if (rebarType != null)
                                            {
                                                // The parallel flag is looked up by the corbel's
                                                // position in the reduced list, which lines up with
                                                // parallelEqualCorbs because both lists were trimmed
                                                // together.
                                                ColumnCorbelRebarCurvesCreator curvesFabric = new ColumnCorbelRebarCurvesCreator(curCorbel, corbelData, columnDataCollector, item, rebarConfig.Covers, rebarType, parallelEqualCorbs[corbelElements.IndexOf(curCorbel)]);
                                                List<List<List<Curve>>> listCurvesGrouped = curvesFabric.GetMultipleCurvesGrouped();
                                               
                                                // Each outer entry of the grouped curves becomes one
                                                // rebar set, so listRebar holds one bar set per
                                                // curve group.
                                                List<Rebar> listRebar = GetRebarGrouped(column, listCurvesGrouped, rebarStyle, rebarType,
                                                    startHookTypeRb, endHookTypeRb, zeroOrientation,
                                                    normalOrientation, xyz0, rebarNrSchema, partitionName);

                                                result.Add(listRebar);
                                            }
                                            else
                                            {
                                                string partitionCorbel = Localization.GetString("labelCorbelRebar", "Corbel rebar");
                                                MessageGenerator.ShowRebarTypeWarning(rebarConfig.ConfigurationName + " -> " + partitionCorbel);
                                                MessageGenerator.WarningCount++;
                                                return new List<List<Rebar>>();
                                            }
                                           
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            SetPrefferedConstraintToHostFaceAll(result); //установка смещения от грани для созданной арматуры

            // Visibility settings apply to every created group in the active view, not only to the
            // last corbel's bars.
            if (rebarConfig.CorbelBarConfig.CommonSettings.IsSolidInView)
            {
              
                SetSolidIn3DViewRebar(uiDoc.ActiveView, result);
                
            }
            if (rebarConfig.CorbelBarConfig.CommonSettings.IsUnobscured)
            {
                SetUnobscuredInViewRebar(uiDoc.ActiveView, result);
            }

            return result;
        }

        /// <summary>
        /// Collects the column's hosted elements of two kinds: FamilyInstances in the structural
        /// connections or structural framing categories with concrete or precast concrete material,
        /// and generic model FamilyInstances whose family COMPONENT_CODE reads as integer 1. Any
        /// exception yields an empty list, which makes the caller create no corbel bars.
        /// </summary>
        private static List<Element> GetCorbelElements(Element element)
        {
            try
            {
                
                List<Element> massing = GetHostedElements(element).Where(x => IsElementOfCategory(x, OST_StructConnections) || IsElementOfCategory(x, OST_StructuralFraming)).Where(x => x is FamilyInstance && ((x as FamilyInstance).StructuralMaterialType == StructuralMaterialType.PrecastConcrete||(x as FamilyInstance).StructuralMaterialType == StructuralMaterialType.Concrete)).ToList();
                     
                
                List<Element> groupGenericModel =
                    GetHostedElements(element).Where(x => IsElementOfCategory(x, OST_GenericModel)).ToList();
                // A family without COMPONENT_CODE is not taken as a corbel.
                List<Element> groupGenericModel2 = groupGenericModel.Where(x => x is FamilyInstance && (x as FamilyInstance).Symbol.Family.get_Parameter(COMPONENT_CODE)?.AsInteger() == 1).ToList();

                List<Element> result = new List<Element>();
                result.AddRange(massing);
                result.AddRange(groupGenericModel2);
               
                return result;
            }
            catch(Exception)
            {
                return new List<Element>();
            }
        }

        /// <summary>
        /// Takes one reference point per corbel at its face toward the column center. For each
        /// corbel i it searches later corbels j for one of the same symbol whose direction from i
        /// is parallel to the column's facing or handle direction. On the first such match, it
        /// flags i and removes j from both lists, so j is never examined again. Example: corbels A,
        /// B, C where A and C are aligned and of the same type; i=0 flags A and removes C, then B
        /// finds no partner. The result is corbels [A, B] with flags [true, false].
        /// </summary>
        private static void GetParallelCorbels(List<Element> corbels, List<bool> parallelEqualCorbs, ColumnDataCollector columnData)
        {
            List<XYZ> parentCor = new List<XYZ>();

           
            foreach (Element curCorbel in corbels)
            {
                CorbelDataCollector corbelDataCol = new CorbelDataCollector(curCorbel, 0.5, columnData.Normal,
                    columnData.FacingDirect, false);
                XYZ face=corbelDataCol.GetFaceAtColumnCenterPoint();
                
                parentCor.Add(face);
            }
            int count = parentCor.Count;

            // count is refreshed after every removal, so the loop stops at the shortened length
            // and exactly one flag is added per remaining corbel.
            for (int i = 0; i < count; i++)
            {
                parallelEqualCorbs.Add(false);
                for (int j = i + 1; j < count; j++)
                {

                    // Direction between the two reference points; either sign counts as parallel
                    // in the checks below.
                    XYZ firstVec = (parentCor[j] - parentCor[i]).Normalize();
                    bool isParallel = IsVectorsEqualAnySide(firstVec,columnData.FacingDirect) || IsVectorsEqualAnySide(firstVec,columnData.HandleDirect);
                    bool isEqualType = (corbels[i] as FamilyInstance).Symbol.UniqueId == (corbels[j] as FamilyInstance).Symbol.UniqueId ;

                    if (isParallel & isEqualType)
                    {
                        parallelEqualCorbs[i] = isParallel;
                        parentCor.RemoveAt(j);
                        corbels.RemoveAt(j);
                        count = parentCor.Count;
                        // Only the first partner is removed; a third aligned corbel of the same
                        // type stays in the list and is compared again as a later i.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates one rebar per curve group from that group's first curve list, with bar counts
        /// and spacings taken from GetCurvesGroupData. Relies on _doc having been set by
        /// CreateCorbelRebar.
        /// </summary>
        private static List<Rebar> GetRebarGrouped(Element column, List<List<List<Curve>>> curvesList,
            RebarStyle rebarStyle, RebarBarType rebarType, RebarHookType startHookType, RebarHookType endHookType,
            RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient, XYZ layoutDirect,
            NumberingSchema rebarNrSchema, string partitionName)
        {
            string invalidPartitionName =  Localization.GetString("labelInvalidName", "Invalid name");
            List<Rebar> listRebar = new List<Rebar>();

            (List<int> barNumbers, List<double> spacing) = GetCurvesGroupData(curvesList);
            // Receives the same group counts and spacings before any bar of this call is created.
            CheckForExistingRebarGroupInElement(column, curvesList, barNumbers, spacing, true);

            for (int i = 0; i < curvesList.Count; i++)
            {
                RebarCreatorData rebarCreatorData = new RebarCreatorData(
                    column, curvesList[i].FirstOrDefault(), rebarStyle, rebarType,
                    startHookType, endHookType, startHookOrient,
                    endHookOrient, 0, 0);
                
                Rebar rb = CreateSingleRebar(_doc, rebarCreatorData, layoutDirect);

                // Total layout length is spacing times the gaps between bars; for example, 5 bars
                // at spacing 0.1 give 0.4. Single bars keep their default layout.
                double spacingI = spacing[i] * (barNumbers[i] - 1);
                if (barNumbers[i] > 1)
                {
                    SetLayoutFixedNumber(rb, barNumbers[i], spacingI, true);
                }

                ISet<ElementId> elementIdSet =
                    new HashSet<ElementId>
                    {
                        rb.Id
                    };
               
                        
                        // A bar is added to the numbering partition only when the name is
                        // non-blank and accepted by the schema; otherwise it keeps its default
                        // partition.
                        if (!string.IsNullOrWhiteSpace(partitionName) && NumberingSchema.IsValidPartitionName(partitionName, out invalidPartitionName))
                        {
                            rebarNrSchema.AssignElementsToSequence(elementIdSet, partitionName);
                        }
               
                listRebar.Add(rb);
            }

            return listRebar;
        }
    }
}
