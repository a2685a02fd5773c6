/*
 * Builds the main longitudinal rebar of a Revit column from a column reinforcement configuration,
 * one configuration item at a time. CreateMainRebar gathers column geometry and bar curves inside
 * sub-transactions that are always rolled back. It then creates the bars, as one laid-out rebar
 * per section-shape group or, for round configurations, one rebar per curve set, and attaches
 * couplers and numbering partitions. It also records per-row data in a static list, which
 * GetMainBarDataByRowPos later reads to give bar positions across the section, so that method
 * reflects only the most recent CreateMainRebar call.
 */
using Autodesk.Revit.DB; 
using Autodesk.Revit.DB.Structure; 
using Autodesk.Revit.UI;
using SolleRen.Geometry; 
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools; 
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors; 
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column; 
using SolleRen.Revit.ReinforcementTools.Services; 
using System; 
using System.Collections.Generic; 
using System.Linq; 
using Ac.Mui;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnMainReinforcement;

/// <summary>
/// Класс инструмента для создания рабочей арматуры колонны
/// </summary>
public class ColumnMainReinforcementTool
{
    /// <summary>
    /// Set at the start of every CreateMainRebar call and read by the private creation helpers, so
    /// those helpers work on whichever document was passed last.
    /// </summary>
    private static Document _doc;
    /// <summary>
    /// Filled with one entry per processed configuration item during CreateMainRebar and reset to
    /// empty at its start. GetMainBarDataByRowPos reads it, so CreateMainRebar must run first for
    /// the same column and configuration.
    /// </summary>
    private static List<(Enums.RowPosition RowPos, int Count, double ArrayLength, bool AddedToBotTopStirrup, Enums.HorizontalPosition HorPos, Enums.VerticalPosition VerPos, double VerDist, RebarBarType BarType)> _mainBarDataByRowPos;

    /// <summary>
    /// Returns one inner list of created bars per configuration item that produced rebar. If the
    /// configuration has no items, or a partial update asks for neither main rebar nor stirrups, no
    /// bars are created and the post-processing at the end runs on an empty list.
    /// </summary>
    public static List<List<Rebar>> CreateMainRebar(UIDocument uiDoc, Element column, ColumnReinforcementConfig rebarConfig, bool partialUpdate = false)
    {
        _doc = uiDoc.Document;
        // Cleared here so row data from an earlier column does not reach GetMainBarDataByRowPos.
        _mainBarDataByRowPos = [];
        var rebarList = new List<List<Rebar>>();
        // The item list must be non-empty. On a partial update, either the main-rebar flag or the
        // stirrup flag must also be set, because stirrups need the row data recorded below even
        // when no main bars are rebuilt.
        if ((rebarConfig.MainBarConfig.Items.Count != 0 && !partialUpdate)
            || (rebarConfig.MainBarConfig.Items.Count != 0 && partialUpdate
            && (ColumnReinforcementCreator.PartialUpdateVM.UpdateMainRebar
            || ColumnReinforcementCreator.PartialUpdateVM.UpdateStirrups)))
        {
            var removeInserts = rebarConfig.MainBarConfig.CommonSettings.RemoveInserts;
            List<List<List<Curve>>> bendedCurvesBySectionShape;
            XYZ handDirect;
            Enums.SectionShape sectionType;
            ColumnDataCollector elementData;
            double arrayLength;
            // Column data is only read here. Anything the collector changes in the model is undone
            // by the rollback, and only the section type and hand direction are kept.
            using (SubTransaction trans = new(_doc))
            {
                trans.Start();
                elementData = new ColumnDataCollector(column, removeInserts);
                sectionType = elementData.SectionType;
                handDirect = elementData.HandleDirect;
                var locationLine = elementData.GetLocationCurve();
                // Without a location curve the method returns the empty list at once and skips the
                // constraint and view settings at the end.
                if (locationLine == null)
                {
                    trans.RollBack();
                    return rebarList;
                }
                trans.RollBack();
            }
            // An undefined section shape skips all bar creation, but the constraint and view
            // post-processing below still runs on the empty list.
            if (sectionType != Enums.SectionShape.Undefined)
            {
                var maxStirrupType = ColumnStirrupReinforcement.ColumnStirrupReinforcementTool.GetMaxStirrupRebarType(_doc, rebarConfig);
                // No hook types are set. The hook types stay null and, together with the
                // orientation values below, are passed unchanged to every bar created in the loop.
                var rebarStyle = RebarStyle.Standard;
                RebarHookType? startHookType = null;
                RebarHookType? endHookType = null;
                var startHookOrient = unchecked((RebarHookOrientation)(-1));
                var endHookOrient = unchecked((RebarHookOrientation)(-1));
                var rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
                var partitionName = rebarConfig.MainBarConfig.CommonSettings.Partition;
                // These two flags say whether any item in the whole configuration is a bottom or
                // top protrusion row. They are computed once and passed to the curve creator of
                // every item, so each row's curves can take the protrusion rows into account.
                var proturtionFrameAtBot = rebarConfig.MainBarConfig.Items.Exists(x => x.RowPos == Enums.RowPosition.BotProtrusion);
                var proturtionFrameAtTop = rebarConfig.MainBarConfig.Items.Exists(x => x.RowPos == Enums.RowPosition.TopProtrusion);                
                // Clears the shared CheckPts collection before any item's curves are generated.
                GlobalToolHelper.CheckPts = [];
                foreach (var item in rebarConfig.MainBarConfig.Items)
                {
                    // Items with an undefined row or a zero or negative count are skipped silently
                    // and add nothing to the result.
                    if (item.RowPos != Enums.RowPosition.Undefined && item.Count > 0)
                    {
                        // The "-1" text is kept when a coupler cannot be read, so the GetElement
                        // lookups below give null and no coupler is created. If only one
                        // coupler fails, the other coupler id is still kept.
                        string startCouplerGuid = "-1";
                        string endCouplerGuid = "-1";
                        try
                        {
                            // Reading the Id only tests whether the bar type reference can be
                            // used. If it throws, a warning is counted and the bars built so far
                            // are returned without the constraint and view settings applied at the
                            // end.
                            _ = item.RebarBarType.Id;
                        }
                        catch (Exception)
                        {
                            MessageGenerator.WarningCount++;
                            return rebarList;
                        }
                        // The configured bar type is resolved to a RebarBarType in the document. A
                        // null result leads to the warning branch at the bottom of the loop.
                        var mainStirrupRebarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);
                        try
                        {
                            startCouplerGuid = item.StartCoupler.Id;
                        }
                        catch (Exception)
                        { 
                        }
                        try
                        {
                            endCouplerGuid = item.EndCoupler.Id;
                        }
                        catch (Exception)
                        { 
                        }
                        // GetElement is called with a string, so the ids are looked up as unique
                        // ids. The null-conditional turns a failed lookup into a null coupler id.
                        var startCouplerElementId = _doc.GetElement(startCouplerGuid)?.Id;
                        var endCouplerElementId = _doc.GetElement(endCouplerGuid)?.Id;
                        if (mainStirrupRebarType != null)
                        {
                            // The curves and array length are computed inside a rolled-back
                            // sub-transaction. Only these computed values survive the rollback and
                            // are used afterwards.
                            using (SubTransaction trans = new(_doc))
                            {
                                trans.Start();
                                // The collector is rebuilt for each item because the one created
                                // earlier belonged to a sub-transaction that has already been
                                // rolled back.
                                elementData = new ColumnDataCollector(column, removeInserts);
                                var bendRcurvesCreator = new ColumnMainRebarCurvesCreator(column, elementData, rebarConfig.MainBarConfig, item, rebarConfig.Covers, mainStirrupRebarType, maxStirrupType, proturtionFrameAtBot, proturtionFrameAtTop);
                                bendedCurvesBySectionShape = bendRcurvesCreator.GetGroupedCurvesBySectionShape();
                                arrayLength = bendRcurvesCreator.ArrayLength;
                                trans.RollBack();
                            }
                            if (item.RowPos != Enums.RowPosition.Undefined)
                            {
                                // The row data is recorded even when the gate below skips bar
                                // creation. This lets a stirrup-only partial update still supply
                                // main-bar positions to GetMainBarDataByRowPos.
                                _mainBarDataByRowPos.Add((item.RowPos, item.Count, arrayLength, AddedToBotTopStirrup: false, item.HorPos, item.VerPos, item.VerDist, mainStirrupRebarType));
                            }
                            // Bars are created on a full update or when the main-rebar flag is
                            // set. They are also created when the stirrup flag is clear, which
                            // cannot happen on a partial update because of the outer condition. So
                            // a partial update that only refreshes stirrups records data but
                            // creates no main bars.
                            if (!partialUpdate
                                || ColumnReinforcementCreator.PartialUpdateVM.UpdateMainRebar
                                || !ColumnReinforcementCreator.PartialUpdateVM.UpdateStirrups)
                            {
                                // The choice between single and grouped bars follows the
                                // configuration's BType, not the section type read from the column
                                // geometry.
                                if (rebarConfig.BType == Enums.SectionShape.Round)
                                {
                                    var rebar = GetRebar(column, bendedCurvesBySectionShape, item.HorPos, rebarStyle, mainStirrupRebarType, startHookType, endHookType, startHookOrient, endHookOrient, handDirect, rebarNrSchema, partitionName, startCouplerElementId, endCouplerElementId);
                                    rebarList.Add(rebar);
                                }
                                else
                                {
                                    var groupedRebar = GetRebarGrouped(column, bendedCurvesBySectionShape, item.HorPos, rebarStyle, mainStirrupRebarType, startHookType, endHookType, startHookOrient, endHookOrient, handDirect, rebarNrSchema, partitionName, startCouplerElementId, endCouplerElementId);
                                    rebarList.Add(groupedRebar);
                                }
                            }
                        }
                        else
                        {
                            // A bar type that cannot be resolved stops the whole call. A fresh
                            // empty list is returned, so bars from earlier items are left out of
                            // the result and skip the post-processing below.
                            var configBarType = Localization.GetString("labelMainRebar", "Main rebar");
                            MessageGenerator.ShowRebarTypeWarning($"{rebarConfig.ConfigurationName} -> {configBarType}");
                            MessageGenerator.WarningCount++;
                            return [];
                        }
                    }
                }
            }
        }
        // The post-processing runs on every inner list collected so far, which is empty when no
        // creation took place.
        RebarCreator.SetPrefferedConstraintToHostFaceAll(rebarList);
        if (rebarConfig.MainBarConfig.CommonSettings.IsSolidInView)
        {
            RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, rebarList);
        }
        if (rebarConfig.MainBarConfig.CommonSettings.IsUnobscured)
        {
            RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, rebarList);
        }
        return rebarList;
    }

    /// <summary>
    /// Возвращает рассчитанные данные о расстоянии каждой доп. рабочей арматуры (доп. верх. и доп. ниж.) 
    /// и смещение, кратное диаметру анк. арм. колонны, для выравнивания секции, если установлен симметричный зазор
    /// </summary>
    /// <param name="rowPos">RowPosition, для которого отбитаются данные</param>
    /// <param name="elementData">ColumnDataCollector</param>
    /// <param name="rebarConfig">Конфигурация ColumnMainBarConfig</param>
    /// <returns>Список расстояний для раскладки арматуры и смещение</returns>
    public static (List<double> DistList, double VerDist, double BarRadius, Enums.SectionShape SectionShape) GetMainBarDataByRowPos(Enums.RowPosition rowPos, ColumnDataCollector elementData, ColumnReinforcementConfig rebarConfig)
    {
        // The x positions are measured across the section with the midpoint of each row's array
        // length as zero; positive values come first after the final sort.
        var sectionShape = elementData.SectionType;
        // For flanged shapes the shift is half the difference between the overall width and the
        // web width. For example, width 0.6 and web width 0.3 give 0.15. Rectangular, round and
        // cut-rectangle shapes use no shift.
        var topHeightFactor = sectionShape is Enums.SectionShape.Rect or Enums.SectionShape.Round or Enums.SectionShape.RectCutBot or Enums.SectionShape.RectCutTop ? 0 : (elementData.Width - elementData.WebWidth) / 2;
        // Unequal side covers move the whole row by half their difference. For example, left 0.05
        // and right 0.03 give 0.01, which is subtracted from every distance further down.
        double shapeOffset = (rebarConfig.Covers.Left - rebarConfig.Covers.Right) / 2;
        // Only entries of the requested row are used, and only those at undefined,
        // seat-top-stirrup, top-stirrup or center vertical positions; other vertical positions are
        // ignored.
        var dataFiltered = _mainBarDataByRowPos.FindAll(x => x.RowPos == rowPos && (x.VerPos == Enums.VerticalPosition.Undefined || x.VerPos == Enums.VerticalPosition.SeatTopStirrup || x.VerPos == Enums.VerticalPosition.TopStirrup || x.VerPos == Enums.VerticalPosition.Center));
        List<double> distList = [];
        double verDist = 0;
        double barRadius = 0;
        foreach (var item in dataFiltered)
        {
            // A single bar laid out from the right sits at the left end of its array, -L/2 minus
            // the flange shift, or plus the shift for an LLeft section.
            if (item.HorPos == Enums.HorizontalPosition.FromRight && item.Count == 1 && !item.AddedToBotTopStirrup)
            {
                double x = -item.ArrayLength / 2 - topHeightFactor;
                if (sectionShape == Enums.SectionShape.LLeft)
                {
                    x = -item.ArrayLength / 2 + topHeightFactor;
                }
                distList.Add(Math.Round(x, 4));
            }
            else
            {
                // Evenly spaced bars run from +L/2 down to -L/2, shifted by the flange amount. For
                // example, L 0.6 and Count 4 give a step of 0.2 and positions 0.3, 0.1, -0.1,
                // -0.3. With Count 1 the loop does not run, so only +L/2 is added.
                if (sectionShape == Enums.SectionShape.LRight && !item.AddedToBotTopStirrup)
                {
                    double x = item.ArrayLength / 2 - topHeightFactor;
                    distList.Add(Math.Round(x, 4));
                    double step = item.ArrayLength / (item.Count - 1);
                    for (int i = 1; i < item.Count; i++)
                    {
                        double x1 = x - step * i;
                        distList.Add(Math.Round(x1, 4));
                    }
                }
                else if (sectionShape == Enums.SectionShape.LLeft && !item.AddedToBotTopStirrup)
                {
                    // An LLeft section adds the flange shift where an LRight section subtracts it.
                    double x = item.ArrayLength / 2 + topHeightFactor;
                    distList.Add(Math.Round(x, 4));
                    double step = item.ArrayLength / (item.Count - 1);
                    for (int i = 1; i < item.Count; i++)
                    {
                        double x1 = x - step * i;
                        distList.Add(Math.Round(x1, 4));
                    }
                }
                else
                {
                    double x = item.ArrayLength / 2;
                    distList.Add(Math.Round(x, 4));
                    double step = item.ArrayLength / (item.Count - 1);
                    for (int i = 1; i < item.Count; i++)
                    {
                        double x1 = x - step * i;
                        distList.Add(Math.Round(x1, 4));
                    }
                }
            }
            // When several entries match, the vertical distance and the bar model diameter of the
            // last one are returned.
            verDist = item.VerDist;
            barRadius = item.BarType?.BarModelDiameter ?? 0d;
        }
        // The cover shift is applied after rounding, so shifted values are not rounded again.
        if (rebarConfig.Covers.Left != rebarConfig.Covers.Right)
        {
            for (int i = 0; i < distList.Count; i++)
            {
                distList[i] = distList[i] - shapeOffset;
            }
        }
        // The list is sorted from the largest to the smallest x, whatever the order in which the
        // entries were added.
        distList = [.. distList.OrderByDescending(x => x)];
        return (distList, verDist, barRadius, sectionShape);
    }

    /// <summary>
    /// Возвращает сгруппированную рабочую арматуру 
    /// </summary>
    /// <param name="column">Экземпляр колонны</param>
    /// <param name="curvesList">Список списков кривых изгиба рабочей арматуры</param>
    /// <param name="rebarStyle">Стиль арматуры</param>
    /// <param name="rebarType">Тип арматурного стержня</param>
    /// <param name="startHookType">Тип крюка в начале арматуры</param>
    /// <param name="endHookType">Тип крюка в конце арматуры</param>
    /// <param name="startHookOrient">Ориентация крюка в начале арматуры</param>
    /// <param name="endHookOrient">Ориентация крюка в конце арматуры</param>
    /// <param name="layoutDirect">Направление раскладки</param>
    /// <param name="rebarNrSchema">NumberingSchema этой схемы</param>
    /// <param name="partitionName">Имя схемы</param>
    /// <param name="startCoupler">Муфта в начале арматурного стержня</param>
    /// <param name="endCoupler">Муфта в конце арматурного стержня</param>
    /// <returns>Созданный под заказ список сгруппированной рабочей арматуры</returns>
    private static List<Rebar> GetRebarGrouped(Element column, List<List<List<Curve>>> curvesList, Enums.HorizontalPosition horPos,
                                               RebarStyle rebarStyle, RebarBarType rebarType, RebarHookType? startHookType,
                                               RebarHookType? endHookType, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient, XYZ layoutDirect,
                                               NumberingSchema rebarNrSchema, string partitionName,
                                               ElementId? startCoupler, ElementId? endCoupler)
    {
        var invalidName = Localization.GetString("labelInvalidName", "Invalid name");
        var resultRebarList = new List<Rebar>();
        // Each section-shape group gets a bar count and a spacing. The group's first curve set
        // becomes one rebar that is then laid out with that count and spacing.
        var groupData = CurveShapeGenerator.GetCurvesGroupData(curvesList);
        RebarCreator.CheckForExistingRebarGroupInElement(column, curvesList, groupData.barAmountList, groupData.barSpacingArray, true);
        bool revertLayout;
        // Bars laid out from the right keep the layout direction; every other horizontal position
        // reverses it.
        if (horPos == Enums.HorizontalPosition.FromRight)
        {
            revertLayout = false;
        }
        else
        {
            revertLayout = true;
        }
        for (int i = 0; i < curvesList.Count; i++)
        {
            XYZ? normal;
            var iFirstCurves = curvesList[i].FirstOrDefault();
            // For a bent shape made of several curves, the rebar normal is taken from the plane of
            // the curve loop, or from the layout direction if the loop is not planar. It is then
            // flipped so it points to the same side as the layout direction. A single straight
            // curve uses the layout direction directly.
            if (iFirstCurves.Count > 1)
            {
                CurveLoop curveLoop = new();
                iFirstCurves.ForEach(x => curveLoop.Append(x));
                normal = curveLoop.HasPlane() ? curveLoop.GetPlane().Normal : layoutDirect;
                if (!Geometry.VectorUtils.IsVectorPointingToSide(normal, layoutDirect, 0))
                {
                    normal = normal.Negate();
                }
            }
            else
            {
                normal = layoutDirect;
            }
            var creatorData = new RebarCreatorData(column, iFirstCurves, rebarStyle, rebarType, startHookType, endHookType,
                                                   startHookOrient, endHookOrient, 0, 0);
            var rebar = RebarCreator.CreateSingleRebar(_doc, creatorData, normal);
            // The layout length spans the first to the last bar. For example, spacing 0.1 with 5
            // bars gives 0.4.
            var totalLength = groupData.barSpacingArray[i] * (groupData.barAmountList[i] - 1);
            // A group with one bar keeps the single-bar layout.
            if (groupData.barAmountList[i] > 1)
            {
                RebarCreator.SetLayoutFixedNumber(rebar, groupData.barAmountList[i], totalLength, revertLayout);
            }
            // Couplers are added at end 0 for the start coupler and end 1 for the end coupler,
            // each only if its id was found in the document.
            if (startCoupler != null)
            {
                RebarCreator.CreateRebarCoupler(_doc, rebar, startCoupler, 0);
            }
            if (endCoupler != null)
            {
                RebarCreator.CreateRebarCoupler(_doc, rebar, endCoupler, 1);
            }
            ISet<ElementId> rebarIds = new HashSet<ElementId>()
            {
                rebar?.Id
            };
            // The bar is added to the numbering partition only when the name is not blank and the
            // numbering schema accepts it; otherwise it keeps its default numbering. The
            // invalid-name text is overwritten by the out argument and not used afterwards.
            if (!string.IsNullOrWhiteSpace(partitionName))
            {
                if (NumberingSchema.IsValidPartitionName(partitionName, out invalidName))
                {
                    rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                }
            }

            resultRebarList.Add(rebar);
        }
        return resultRebarList;
    }

    /// <summary>
    /// Возвращает несгруппированную рабочую арматуру 
    /// </summary>
    /// <param name="column">Экземпляр колонны</param>
    /// <param name="curvesList">Список списков кривых изгиба рабочей арматуры</param>
    /// <param name="horPos">Расп. по горизонтали</param>
    /// <param name="rebarStyle">Стиль арматуры</param>
    /// <param name="rebarType">Тип арматурного стержня</param>
    /// <param name="startHookType">Тип крюка в начале арматуры</param>
    /// <param name="endHookType">Тип крюка в конце арматуры</param>
    /// <param name="startHookOrient">Ориентация крюка в начале арматуры</param>
    /// <param name="endHookOrient">Ориентация крюка в конце арматуры</param>
    /// <param name="layoutDirect">Направление раскладки</param>
    /// <param name="rebarNrSchema">NumberingSchema этой схемы</param>
    /// <param name="partitionName">Имя схемы</param>
    /// <param name="startCoupler">Муфта в начале арматурного стержня</param>
    /// <param name="endCoupler">Муфта в конце арматурного стержня</param>
    /// <returns>Созданный под заказ список несгруппированной рабочей арматуры</returns>
    private static List<Rebar> GetRebar(Element column, List<List<List<Curve>>> curvesList, Enums.HorizontalPosition horPos,
                                        RebarStyle rebarStyle, RebarBarType rebarType, RebarHookType? startHookType,
                                        RebarHookType? endHookType, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient, XYZ layoutDirect,
                                        NumberingSchema rebarNrSchema, string partitionName,
                                        ElementId? startCoupler, ElementId? endCoupler)
    {
        var invalidName = Localization.GetString("labelInvalidName", "Invalid name");
        var resultRebarList = new List<Rebar>();
        // Unlike the grouped version, every curve set in every group becomes its own rebar with no
        // layout, and the horizontal position has no effect.
        RebarCreator.CheckForExistingRebarInElement(column, curvesList, true);
        for (int i = 0; i < curvesList.Count; i++)
        {
            var firstCurvesList = curvesList[i];
            foreach (var curves in firstCurvesList)
            {
                XYZ? normal;
                // The normal is chosen the same way as in GetRebarGrouped: the loop plane normal
                // turned towards the layout direction, or the layout direction itself for a single
                // curve.
                if (curves.Count > 1)
                {
                    CurveLoop curveLoop = new();
                    curves.ForEach(x => curveLoop.Append(x));
                    normal = curveLoop.HasPlane() ? curveLoop.GetPlane().Normal : layoutDirect;
                    if (!Geometry.VectorUtils.IsVectorPointingToSide(normal, layoutDirect, 0))
                    {
                        normal = normal.Negate();
                    }
                }
                else
                {
                    normal = layoutDirect;
                }
                var creatorData = new RebarCreatorData(column, curves, rebarStyle, rebarType, startHookType, endHookType,
                                                       startHookOrient, endHookOrient, 0, 0);
                var rebar = RebarCreator.CreateSingleRebar(_doc, creatorData, normal);
                // Each separate bar gets its own start and end couplers when their ids were
                // resolved.
                if (startCoupler != null)
                {
                    RebarCreator.CreateRebarCoupler(_doc, rebar, startCoupler, 0);
                }
                if (endCoupler != null)
                {
                    RebarCreator.CreateRebarCoupler(_doc, rebar, endCoupler, 1);
                }
                ISet<ElementId> rebarIds = new HashSet<ElementId>()
                {
                    rebar?.Id
                };
                // Partition assignment follows the same rule as in GetRebarGrouped and is done one
                // bar at a time.
                if (!string.IsNullOrWhiteSpace(partitionName))
                {
                    if (NumberingSchema.IsValidPartitionName(partitionName, out invalidName))
                    {
                        rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                    }
                }

                resultRebarList.Add(rebar);
            }
        }
        return resultRebarList;
    }

    /// <summary>
    /// Возвращает угол поворота рабочей арматуры
    /// </summary>
    /// <param name="mainBarConfig">Конфигурация ColumnMainBarConfig</param>
    /// <returns>Угол поворота арматурного стержня</returns>
    public static double GetMainBarRotationAngle(ColumnMainBarConfig mainBarConfig)
    {
        // Returns the rotation of the first item, in list order, that has a non-zero rotation, or
        // 0 if no item does; later items are ignored.
        double rotationAngle = 0;
        foreach (var item in mainBarConfig.Items)
        {
            if (item.Rotate != 0)
            {
                return rotationAngle = item.Rotate;
            }
        }
        return rotationAngle;
    }
}
