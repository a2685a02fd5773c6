/*
 * Creates, matches and deletes Revit reinforcement for a host element, and resolves the element
 * types it needs. Rebar is built from curve lists through one helper that returns null on failure,
 * and fabric areas through a similar wrapper. Follow-up methods set layout rules, view visibility,
 * preferred host-face constraints and couplers. Two static lists hold the rebar and fabric areas
 * already in the host: GetRebarDataInHost fills them, the CheckForExisting methods drop existing
 * bars that match a planned one from both sides, and GetRebarIdsToDelete then returns the ids of
 * what remains. The getters fall back from a stored id to a name match, then to the first
 * available option.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using SolleRen.Common.Model;
using SolleRen.CollectionExtensions;
using SolleRen.ElementUtils;
using SolleRen.Geometry;
using SolleRen.Repository;
using SolleRen.Revit.Extentions;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SolleRen.Utilities;
using SolleRen.Utilities.Extensions;

#endregion


namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools
{
    public class RebarCreator
    {
        /// <summary>
        /// Rebar already in the host that has not yet been matched to a planned bar.
        /// GetRebarDataInHost fills it, and the CheckForExisting methods remove each matched bar so
        /// that it is kept. The Check methods return early while this is null, but
        /// GetRebarIdsToDelete and GetRebarIdsToDeleteByWallLayer read it without a check, so
        /// GetRebarDataInHost must run first.
        /// </summary>
        public static List<Rebar> RebarsToUpdateInHost { get; set; }
        /// <summary>
        /// Fabric areas found in the host by GetRebarDataInHost. No method here removes from it, so
        /// GetRebarIdsToDelete always returns all of their ids.
        /// </summary>
        public static List<FabricArea> FabricAreasToUpdateInHost { get; set; }
        #region RebarMethods

        /// <summary>
        /// Create first Rebar without creating Rebar Group
        /// </summary>
        public static Rebar CreateSingleRebar(Document doc, RebarCreatorData rebarData, XYZ normal)
        {
            // Uses the single curve list in rebarData.Curve rather than the Curves collection used
            // by CreateRebar, so exactly one bar is attempted and null comes back on failure.
            return GetSingleRebar(doc, rebarData, normal, rebarData.Curve);
        }

        /// <summary>
        /// Create Single (Raw Closed Curves) or Rebar Group
        /// </summary>
        public static List<Rebar> CreateRebar(Document doc, RebarCreatorData rebarData, XYZ normal)
        {
            var rebarGroup = new List<Rebar>();
            // Each entry of Curves is one bar's full curve chain, and every chain is created with
            // the same shared normal.
            foreach (var curves in rebarData.Curves)
            {
                var rebar = GetSingleRebar(doc, rebarData, normal, curves);
                // GetSingleRebar returns null when creation fails, so a bad chain is silently
                // dropped and the result can be shorter than Curves.
                if (rebar != null) 
                    rebarGroup.Add(rebar);
            }
            return rebarGroup;
        }

        /// <summary>
        /// Create Single (Raw Open Curves) or Rebar Group
        /// </summary>
        public static List<Rebar> CreateOpenRebar(Document doc, RebarCreatorData rebarData, XYZ normal)
        {
            var rebarGroup = new List<Rebar>();
            // CurvesList is one level deeper than Curves: each outer group holds several chains,
            // and the result flattens them all into one list in group order.
            foreach (var curveGroup in rebarData.CurvesList)
            {
                foreach (var curves in curveGroup)
                {
                    var rebar = GetSingleRebar(doc, rebarData, normal, curves);
                    if (rebar != null)
                        rebarGroup.Add(rebar);
                }
            }
            return rebarGroup;
        }

        /// <summary>
        /// Create Single (Perimiter U) or Rebar Group
        /// </summary>
        public static List<Rebar> CreatePerimURebar(Document doc, RebarCreatorData rebarData, XYZ normal)
        {
            var rebarGroup = new List<Rebar>();
            foreach (var curves in rebarData.Curves)
            {
                // Each U bar gets its own plane normal, the cross product of the first curve's
                // direction with the given normal. For example, a first curve along X with normal
                // Z gives X × Z = −Y, so a bar on a differently oriented edge lies in its own
                // plane.
                var rebarNormalVector = VectorUtils.GetVectorOfCurve(curves[0]).CrossProduct(normal);
                var rebar = GetSingleRebar(doc, rebarData, rebarNormalVector, curves);
                if (rebar != null)
                    rebarGroup.Add(rebar);
            }
            return rebarGroup;
        }

        /// <summary>
        /// Shared creation helper. Every style, type, hook and host setting comes from rebarData,
        /// and only the normal and curves vary per call.
        /// </summary>
        private static Rebar? GetSingleRebar(Document doc, RebarCreatorData rebarData, XYZ normal, List<Curve> curves)
        {
            try
            {
                // The invalid id is passed for both end-treatment arguments, so no end treatment
                // is applied here. The two trailing true flags let Revit reuse an existing shape
                // or create a new one.
                var id = ElementId.InvalidElementId;
                var rebar = Rebar.CreateFromCurves(doc, rebarData.RebarStyle, rebarData.RebarBarType,
                    rebarData.StartHook, rebarData.EndHook, rebarData.Host, normal, curves,
                    rebarData.StartHookOrientation, rebarData.EndHookOrientation, rebarData.HookRotationAtStart,
                    rebarData.HookRotationAtEnd, id, id, true, true);

                return rebar;
            }
            catch
            {
                // Any exception from Revit, such as curves that do not form a valid bar, becomes
                // null. Callers filter the nulls out instead of aborting the whole batch.
                return null;
            }
        }
        #endregion

        #region FabricMethods

        public static FabricArea? CreateFabricSheetArea(Document doc, Element element, List<CurveLoop> curves, XYZ majorDir, XYZ origin,
            ElementId fabricAreaType, ElementId fabricSheetType)
        {
            try
            {
                // Wraps FabricArea.Create; any exception becomes a null result, just as
                // GetSingleRebar does for rebar.
                return FabricArea.Create(doc, element, curves, majorDir, origin, fabricAreaType, fabricSheetType);
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region UniversalMethods

        public static void SetSolidIn3DViewRebar(Autodesk.Revit.DB.View view, List<List<Rebar>> rebars)
        {
        }

        public static void SetUnobscuredInViewRebar(Autodesk.Revit.DB.View view, List<List<Rebar>> rebars)
        {
            foreach (var rebarGroup in rebars)
            {
                foreach (var rebar in rebarGroup)
                {
                    // The null-conditional skips null entries, so lists that still hold failed
                    // creations can be passed straight in.
                    rebar?.SetUnobscuredInView(view, true);
                }
            }
        }

        /// <summary>
        /// Constrain Rebar to Host which has minimum distance between Rebar and Host face.
        /// </summary>
        /// <param name="rebars">Two dimentional Rebar set.</param>
        public static void SetPrefferedConstraintToHostFaceAll(List<List<Rebar>> rebars)
        {
            foreach (var rebarGroup in rebars)
            {
                foreach (var rebar in rebarGroup)
                {
                    // The == true comparison skips both null entries and bars whose constraints
                    // Revit will not let be edited. Every handle of the remaining bars is then
                    // processed, with no filter on handle type.
                    if (rebar?.ConstraintsCanBeEdited() == true)
                    {
                        var constraintManager = rebar.GetRebarConstraintsManager();
                        var constraintHandles = constraintManager.GetAllHandles();
                        foreach (var constraintHandle in constraintHandles)
                        {
                            SetPrefferedConstraintToHostFace(rebar, constraintManager, constraintHandle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Constrain Rebar to Host which has minimum distance between Rebar and Host face.
        /// </summary>
        /// <param name="rebars">Two dimentional Rebar set.</param>
        public static void SetPrefferedConstraintToHostFacePlaneEdge(List<List<Rebar>> rebars)
        {
            foreach (var rebarGroup in rebars)
            {
                // Delegates per group to the single-list overload, which checks the handle type.
                SetPrefferedConstraintToHostFacePlaneEdge(rebarGroup);
            }
        }


        public static void SetPrefferedConstraintToHostFacePlaneEdge(List<Rebar> rebars )
        {
            foreach (var rebar in rebars)
            {
                // Unlike the two-level All variant, this overload calls the rebar directly, so the
                // list it gets must hold no null entries.
                if (rebar.ConstraintsCanBeEdited())
                {
                    var constraintManager = rebar.GetRebarConstraintsManager();
                    var constraintHandles = constraintManager.GetAllHandles();
                    foreach (var constraintHandle in constraintHandles)
                    {
                        // Only plane, edge and custom handles are constrained here, so other
                        // handle types keep whatever constraint Revit assigned.
                        if (constraintHandle.GetHandleType() == RebarHandleType.RebarPlane ||
                            constraintHandle.GetHandleType() == RebarHandleType.Edge ||
                            constraintHandle.GetHandleType() == RebarHandleType.Custom)
                        {
                            SetPrefferedConstraintToHostFace(rebar, constraintManager, constraintHandle);
                        }
                    }
                }
            }
        }

        private static void SetPrefferedConstraintToHostFace(Rebar rebar, RebarConstraintsManager constraintManager, RebarConstrainedHandle constraintHandle)
        {
            // Only candidates that tie the handle to a face of the bar's own host are considered,
            // and other constraint types are filtered out.
            var constraintsToFace = constraintManager
                .GetConstraintCandidatesForHandle(constraintHandle, rebar.GetHostId()).ToList()
                .FindAll(x => x.GetConstraintType() == RebarConstraintType.HostFace);
            var constraintsToFaceDistance = constraintsToFace.Select(constr => Math.Abs(constr.GetDistanceToTargetHostFace())).ToList();
            // The chosen candidate is the first one whose signed distance to the face is not
            // greater than the smallest absolute distance among the candidates. When there are no
            // face candidates, FirstOrDefault gives null and nothing is set.
            var closestConstraint = constraintsToFace.FirstOrDefault(x => x.GetDistanceToTargetHostFace() <= constraintsToFaceDistance.Min());
            try
            {
                // An exception from SetPreferredConstraint is swallowed, so one handle that cannot
                // take the constraint does not stop the others.
                if (closestConstraint != null) 
                    constraintManager.SetPreferredConstraint(closestConstraint);
            }
            catch
            {
                // ignored
            }

        }

        public static void DeleteRebarsInHost(Document doc, Element host)
        {
            // Rebar is hosted by the parent element rather than by a Part, so the parent's host
            // data is read.
            if (host is Part)
                host = HostObjectUtilities.GetParentHostObject(host);

            var rebarHostData = RebarHostData.GetRebarHostData(host);
            var rebarsInHost = rebarHostData.GetRebarsInHost().ToList();
            var fabricAreasInHost = rebarHostData.GetFabricAreasInHost().ToList();
            // Every rebar and fabric area in the host is removed, without any matching against
            // planned reinforcement.
            DocumentUtils.Delete(rebarsInHost, doc);
            DocumentUtils.Delete(fabricAreasInHost, doc);
        }

        public static void DeleteRebarsInHostById(Document doc, Element host, List<long> rebarIds)
        {
            if (host is Part)
                host = HostObjectUtilities.GetParentHostObject(host);

            var rebarHostData = RebarHostData.GetRebarHostData(host);
            var rebarsInHost = rebarHostData.GetRebarsInHost().ToList();
            var fabricAreasInHost = rebarHostData.GetFabricAreasInHost().ToList();
            var rebarsToDelete = new List<Rebar?>();
            var fabricsToDelete = new List<FabricArea?>();

            foreach (var rebarId in rebarIds)
            {
                // Each id is searched in both the rebar and the fabric lists. Find yields null
                // where the id is absent, so both delete lists usually contain null entries
                // alongside the real matches.
                rebarsToDelete.Add(rebarsInHost.Find(x => x.Id.IntOrLong() == rebarId));
                fabricsToDelete.Add(fabricAreasInHost.Find(x => x.Id.IntOrLong() == rebarId));
            }

            DocumentUtils.Delete(rebarsToDelete, doc);
            DocumentUtils.Delete(fabricsToDelete, doc);
        }

        /// <summary>
        /// Removes from newRebarCurves every planned bar whose curves all match one existing bar in
        /// RebarsToUpdateInHost, and removes that bar too. Matched bars are then neither recreated
        /// nor deleted. Bar counts and spacings are not compared in this overload.
        /// </summary>
        public static void CheckForExistingRebarInElement(Element host, List<List<Curve>> newRebarCurves,
            bool ignoreHooks = true)
        {
            if (RebarsToUpdateInHost == null) return;

            // The centerline curves are computed once up front. hostRebarGroups stays
            // index-aligned with RebarsToUpdateInHost because both are trimmed at the same index
            // below.
            var hostRebarGroups = RebarsToUpdateInHost
                .Select(rebar => rebar.GetCenterlineCurves(false, ignoreHooks, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                .ToList();

            // Iterating backwards lets RemoveAt(i1) run without shifting the indexes still to be
            // visited.
            for (var i1 = newRebarCurves.Count - 1; i1 >= 0; i1--)
            {
                if (newRebarCurves.Count == 0)
                    continue;

                var hostRebarCurves = new List<Curve>();
                var hostRebarStrategyKeeper = new List<int>();

                foreach (var currentRebarCurve in newRebarCurves[i1])
                {
                    for (var i2 = hostRebarGroups.Count - 1; i2 >= 0; i2--)
                    {
                        // IsCurvesEqualAnyDirection tests one new curve against an existing bar's
                        // whole curve list, ignoring direction. One new curve can match several
                        // existing bars, and each match adds an entry.
                        if (!currentRebarCurve.IsCurvesEqualAnyDirection(hostRebarGroups[i2].ToList()))
                            continue;
                        hostRebarCurves.Add(currentRebarCurve);
                        hostRebarStrategyKeeper.Add(i2);
                    }
                }

                // A planned bar counts as existing only when the number of matches equals its
                // curve count. For example, a three-curve stirrup needs exactly three hits; two
                // hits leave it to be created.
                if (hostRebarCurves.Count != newRebarCurves[i1].Count)
                    continue;

                newRebarCurves.RemoveAt(i1);
                
                // Only the first recorded match is removed. Entries are appended while scanning i2
                // downwards, so this is the highest-index existing bar matched by the first new
                // curve.
                hostRebarGroups.RemoveAt(hostRebarStrategyKeeper[0]);
                RebarsToUpdateInHost.RemoveAt(hostRebarStrategyKeeper[0]);
            }
        }

        public static void CheckForExistingRebarInElement(Element host, 
            List<List<List<Curve>>> newRebarCurves, bool ignoreHooks = true)
        {
            foreach (var rebarOptionSet in newRebarCurves)
            {
                // Runs the curve-only check on each option set independently. All of them share
                // and trim the same RebarsToUpdateInHost list, so an existing bar matched by one
                // set is unavailable to later sets.
                CheckForExistingRebarInElement(host, rebarOptionSet, ignoreHooks);
            }
        }

        /// <summary>
        /// Group variant driven by the existing bars. An existing bar is kept when each of its
        /// curves matches a planned curve set with the same bar count and the same rounded total
        /// length. The matched planned group is then removed along with its count and, when
        /// present, its spacing.
        /// </summary>
        public static void CheckForExistingRebarGroupInElement(Element host,
            List<List<List<Curve>>> newRebarCurves, List<int> counts, List<double> spacings, bool ignoreHooks = true)
        {
            if (RebarsToUpdateInHost == null) return;

            var hostRebarGroups = RebarsToUpdateInHost
                .Select(rebar => rebar.GetCenterlineCurves(false, ignoreHooks, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                .ToList();


            // Walks existing bars from the end so RemoveAt(i1) on both aligned lists does not
            // disturb unvisited indexes.
            for (var i1 = hostRebarGroups.Count - 1; i1 >= 0; i1--)
            {
                var hostRebarCurves = new List<Curve>();
                var hostRebarStrategyKeeper = new List<int>();
                foreach (var hostCurve in hostRebarGroups[i1])
                {
                    for (var i2 = newRebarCurves.Count - 1; i2 >= 0; i2--)
                    {
                        if (newRebarCurves.Count == 0) 
                            continue;

                        foreach (var newCurveSet in newRebarCurves[i2])
                        {
                            int hostNrOfStirrup = RebarsToUpdateInHost[i1].NumberOfBarPositions;

                            double lenght1 = 0.0;
                            double lenght2 = 0.0;
                            // Lengths are rounded to 4 decimals per curve before summing, so exact
                            // comparison tolerates tiny floating differences. For example, 1.23456
                            // + 2.0 gives 3.2346 for both sides.
                            hostRebarGroups[i1].ForEachExt(x => lenght1 += Math.Round(x.Length, 4));
                            newCurveSet.ForEach(x => lenght2 += Math.Round(x.Length, 4));
                            
                            // All three tests must pass: the existing curve equals the set in
                            // either direction, the bar positions equal counts[i2], and the total
                            // lengths match.
                            if (!hostCurve.IsCurvesEqualAnyDirection(newCurveSet) ||
                                hostNrOfStirrup != counts[i2] ||
                                 lenght1 != lenght2) 
                                continue;
                            hostRebarCurves.Add(hostCurve);
                            hostRebarStrategyKeeper.Add(i2);
                            

                        }
                    }
                }

                if (hostRebarCurves.Count != hostRebarGroups[i1].Count) 
                    continue;

                // The planned group of the first recorded match is removed. counts is trimmed at
                // the same index, and spacings only when non-empty, because callers may pass an
                // empty spacing list.
                newRebarCurves.RemoveAt(hostRebarStrategyKeeper[0]);
                counts.RemoveAt(hostRebarStrategyKeeper[0]);
                if(spacings.Count != 0) spacings.RemoveAt(hostRebarStrategyKeeper[0]);
                hostRebarGroups.RemoveAt(i1);
                RebarsToUpdateInHost.RemoveAt(i1);
            }
        }


        /// <summary>
        /// Clears newRebarCurves list and keeps the existing rebar in Host
        /// if rebar that you want to add in Host is equaly the same with existing one.
        /// </summary>
        /// <param name="newRebarCurves">Set of curves for new rebar group that will be created</param>
        /// <param name="counts">Set of counts of new rebar group that will be created</param>
        public static void CheckForExistingRebarInElement(Element host, List<List<Curve>> newRebarCurves, RebarBarType rebarType,
            List<int> counts, List<double>? spacings = null)
        {
            // Planned group i1 is paired with counts[i1] and, when given, spacings[i1], so the
            // three lists must stay index-aligned. They are trimmed together below.
            if (RebarsToUpdateInHost == null) return;

            for (var i1 = newRebarCurves.Count - 1; i1 >= 0; i1--)
            {
                // Any exception while checking one group, such as an index outside counts or
                // spacings, is swallowed and the loop moves on to the next group.
                try
                {
                    if (newRebarCurves.Count == 0)
                        continue;

                    var hostRebarCurves = new List<Curve>();
                    var hostRebarStrategyKeeper = new List<int>();

                    foreach (var currentRebarCurve in newRebarCurves[i1])
                    {
                        foreach (var rebar in RebarsToUpdateInHost)
                        {
                            // Hooks are always excluded here regardless of the caller, so only the
                            // straight bar geometry is compared.
                            var rebarCurve = rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0).ToList();
                            var hostNrOfStirrup = rebar.NumberOfBarPositions;
                            // Single-layout bars have no meaningful spacing, so 0 stands for them
                            // and sends them to the count-only branch below.
                            var spacing = rebar.LayoutRule != RebarLayoutRule.Single
                                ? rebar.MaxSpacing
                                : 0;
                            // Spacing is compared by exact equality, and only when the existing
                            // bar has a non-zero spacing and the caller supplied spacings.
                            // Otherwise the bar matches on curves and count alone.
                            if (!DoubleUtilities.IsZero(spacing) && spacings != null)
                            {
                                if (currentRebarCurve.IsCurvesEqualAnyDirection(rebarCurve) &&
                                    hostNrOfStirrup == counts[i1] &&
                                    spacing == spacings[i1])
                                {
                                    hostRebarCurves.Add(currentRebarCurve);
                                    // IndexOf records the existing bar's position so it can be
                                    // removed from RebarsToUpdateInHost once the whole planned
                                    // group has matched.
                                    hostRebarStrategyKeeper.Add(RebarsToUpdateInHost.IndexOf(rebar));
                                }
                            }
                            // !!! rebarac bez spacingu
                            else
                            {
                                if (currentRebarCurve.IsCurvesEqualAnyDirection(rebarCurve) &&
                                    hostNrOfStirrup == counts[i1])
                                {
                                    hostRebarCurves.Add(currentRebarCurve);
                                    hostRebarStrategyKeeper.Add(RebarsToUpdateInHost.IndexOf(rebar));
                                }
                            }
                            
                        }
                    }

                    // Every curve of the planned group must have found a match, counting
                    // duplicates, before anything is removed.
                    if (hostRebarCurves.Count != newRebarCurves[i1].Count)
                        continue;

                    newRebarCurves.RemoveAt(i1);
                    // Removing the existing bar here keeps it in the model, because it no longer
                    // appears among the ids GetRebarIdsToDelete returns.
                    RebarsToUpdateInHost.RemoveAt(hostRebarStrategyKeeper[0]);
                    counts.RemoveAt(i1);
                    
                    if (spacings != null)
                        spacings.RemoveAt(i1);
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Clears newRebarCurves list and keeps the existing rebar in Host
        /// if rebar that you want to add in Host is equaly the same with existing one.
        /// </summary>
        /// <param name="newRebarCurves">Set of curves for new rebar group that will be created</param>
        /// <param name="counts">Set of counts of new rebar group that will be created</param>
        public static void CheckForExistingRebarInElement(Element host, List<List<List<Curve>>> newRebarCurves,
            RebarBarType rebarType, List<int> counts, List<double>? spacings = null)
        {
            // Same matching as the two-level overload, but each planned entry is a list of curve
            // sets. Only each set's first curve is compared against the existing bars.
            if (RebarsToUpdateInHost == null) return;
            
            for (var i1 = newRebarCurves.Count - 1; i1 >= 0; i1--)
            {
                try
                {
                    if (newRebarCurves.Count == 0)
                        continue;

                    var hostRebarCurves = new List<Curve>();
                    var hostRebarStrategyKeeper = new List<int>();

                    foreach (var curveSet in newRebarCurves[i1])
                    {
                        foreach (var rebar in RebarsToUpdateInHost)
                        {
                            var rebarCurve = rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0).ToList();
                            var hostNrOfStirrup = rebar.NumberOfBarPositions;
                            var spacing = rebar.LayoutRule != RebarLayoutRule.Single
                                ? rebar.MaxSpacing
                                : 0;

                            if (!DoubleUtilities.IsZero(spacing) && spacings != null)
                            {
                                // Only curveSet[0] is tested, so two sets that share a first curve
                                // but differ elsewhere are treated alike.
                                if (curveSet[0].IsCurvesEqualAnyDirection(rebarCurve) && hostNrOfStirrup == counts[i1] &&
                                    spacing == spacings[i1])
                                {
                                    hostRebarCurves.Add(curveSet[0]);
                                    hostRebarStrategyKeeper.Add(RebarsToUpdateInHost.IndexOf(rebar));
                                }
                            }
                            else
                            {
                                if (curveSet[0].IsCurvesEqualAnyDirection(rebarCurve) && hostNrOfStirrup == counts[i1])
                                {
                                    hostRebarCurves.Add(curveSet[0]);
                                    hostRebarStrategyKeeper.Add(RebarsToUpdateInHost.IndexOf(rebar));
                                }
                            }
                        }
                    }

                    // The match count is compared with the number of curve sets in the group,
                    // since one hit is recorded per matching set and existing bar.
                    if (hostRebarCurves.Count != newRebarCurves[i1].Count)
                        continue;

                    newRebarCurves.RemoveAt(i1);
                    RebarsToUpdateInHost.RemoveAt(hostRebarStrategyKeeper[0]);
                    counts.RemoveAt(i1);
                    if (spacings != null)
                        spacings.RemoveAt(i1);
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Finds overlapping bars and shifts them by the sum of the two bar radii. For example,
        /// diameters 0.04 and 0.03 give an offset of 0.035. Only bars with a segment parallel to
        /// diagonalDirect are moved. Each moved bar is deleted and recreated from offset curves,
        /// and the change is written back into rebars and the cached curves so later checks see the
        /// new position.
        /// </summary>
        public static void MoveDiagonalRebarByDiameterIfIntersects(Document doc, List<List<Rebar>> rebars, 
            XYZ diagonalDirect, XYZ wallNormal, Curve locationCurve, Element host, NumberingSchema rebarNrSchema)
        {
            if (host is Part)
                host = HostObjectUtilities.GetParentHostObject(host);

            // Centerline curves without hooks are cached in the same three-level shape as rebars,
            // group then bar then segment, so indexes line up with rebars.
            var rebarCurves = rebars.Select(x => x.Select(y => y.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0).ToList()).ToList()).ToList();
            for (var i1 = 0; i1 < rebarCurves.Count; i1++)
            {
                for (var i2 = 0; i2 < rebarCurves[i1].Count; i2++)
                {
                    var rebarBarType = doc.GetElement(rebars[i1][i2].GetTypeId()) as RebarBarType;
                    var rebar1Diameter = rebarBarType!.BarModelDiameter;
                    for (var i3 = 0; i3 < rebarCurves[i1][i2].Count; i3++)
                    {
                        var location1 = rebarCurves[i1][i2][i3].GetEndPoint(0);
                        var direction1 = (rebarCurves[i1][i2][i3].GetEndPoint(1) - rebarCurves[i1][i2][i3].GetEndPoint(0)).Normalize();
                        var length1 = rebarCurves[i1][i2][i3].Length;
                        // Each segment is approximated by a cylinder running from its start point
                        // in the start-to-end direction for the curve's length, with the bar
                        // radius. An arc segment is therefore modelled along its chord direction.
                        var solid1 = CurveShapeGenerator.CreateCylinder(location1, direction1, length1, rebar1Diameter / 2);

                        for (var i4 = 0; i4 < rebarCurves.Count; i4++)
                        {
                            for (var i5 = 0; i5 < rebarCurves[i4].Count; i5++)
                            {
                                
                                var rebar2BarType = doc.GetElement(rebars[i4][i5].GetTypeId()) as RebarBarType;
                                var rebar2Diameter = rebar2BarType!.BarModelDiameter;
                                for (var i6 = 0; i6 < rebarCurves[i4][i5].Count; i6++)
                                {
                                    // The effective skip is the same bar against itself (same
                                    // group and same index). Other bars in the same group and bars
                                    // in other groups are all tested.
                                    if (i1 == i4 && i1 != i4 || i1 == i4 && i2 == i5) continue;
                                    var location2 = rebarCurves[i4][i5][i6].GetEndPoint(0);
                                    var direction2 = (rebarCurves[i4][i5][i6].GetEndPoint(1) - rebarCurves[i4][i5][i6].GetEndPoint(0)).Normalize();
                                    var length2 = rebarCurves[i4][i5][i6].Length;
                                    var solid2 = CurveShapeGenerator.CreateCylinder(location2, direction2, length2, rebar2Diameter / 2);
                                    double overlappVolume;
                                    try
                                    {
                                        overlappVolume = Math.Abs(BooleanOperationsUtils
                                            .ExecuteBooleanOperation(solid1, solid2, BooleanOperationsType.Intersect)
                                            .Volume);
                                    }
                                    catch
                                    {
                                        // A failed boolean intersection, which Revit can throw for
                                        // near-touching solids, counts as no overlap.
                                        overlappVolume = 0.0;
                                    }


                                    // Overlap alone is not enough: the bar must also have a
                                    // segment parallel to diagonalDirect in either direction,
                                    // checked just below.
                                    if (overlappVolume == 0.0) continue;
                                    var diagonalDirectionExists = rebarCurves[i1][i2]
                                        .Exists(x => VectorUtils.GetVectorOfCurve(x).IsVectorsEqualAnySide(diagonalDirect));
                                    // Decides the offset direction: the bar moves along wallNormal
                                    // when the vector from its segment start to the middle of the
                                    // location curve points to the wallNormal side, and along the
                                    // opposite direction otherwise.
                                    var isPointingToCore = rebarCurves[i1][i2][i3].GetEndPoint(0).GetVector(locationCurve.GetMiddlePointOfCurve())
                                        .IsVectorPointingToSide(wallNormal);
                                        
                                    
                                    if (!diagonalDirectionExists) continue;
                                    var offset = rebar1Diameter / 2 + rebar2Diameter / 2;
                                    List<Curve> curvesWithOffset;
                                    if (isPointingToCore)
                                        curvesWithOffset = CurveShapeGenerator.GetCurvesOffsetByDirection(rebarCurves[i1][i2], offset, wallNormal);
                                    else
                                        curvesWithOffset = CurveShapeGenerator.GetCurvesOffsetByDirection(rebarCurves[i1][i2], offset, wallNormal.Negate());
                                    

                                    var rebarShape = doc.GetElement(rebars[i1][i2].GetShapeId()) as RebarShape;
                                    var style = rebarShape!.RebarStyle;
                                    var barType = doc.GetElement(((Element)rebars[i1][i2]).GetTypeId()) as RebarBarType;
                                    var startHookType = doc.GetElement(rebars[i1][i2].GetHookTypeId(0)) as RebarHookType;
                                    var endHookType = doc.GetElement(rebars[i1][i2].GetHookTypeId(1)) as RebarHookType;
                                    var startHookOrint = rebars[i1][i2].GetHookOrientation(0);
                                    var endHookOrint = rebars[i1][i2].GetHookOrientation(1); ;

                                    // The replacement copies the old bar's style, bar type, hooks
                                    // and hook orientations, and uses wallNormal as its plane
                                    // normal.
                                    var newRebar = Rebar.CreateFromCurves(doc, style, barType,
                                        startHookType, endHookType, host, wallNormal, curvesWithOffset, 
                                        startHookOrint, endHookOrint, true, true);
                                    // The mark is read before the old bar is deleted, so it can be
                                    // reassigned to the new bar's numbering sequence.
                                    var mark = ((Element)rebars[i1][i2]).get_Parameter(BuiltInParameter.REBAR_ELEM_MARK)
                                        .AsString();

                                    if (rebars[i1][i2].LayoutRule == RebarLayoutRule.MaximumSpacing)
                                    {
                                        var count = rebars[i1][i2].NumberOfBarPositions;
                                        // The array spacing is reduced by twice the offset. For
                                        // example, a maximum spacing of 0.5 with an offset of
                                        // 0.035 becomes 0.43, set as a number-with-spacing layout
                                        // with the old bar count.
                                        var spacing = rebars[i1][i2].MaxSpacing - 2 * offset;
                                        SetLayoutNumberWithSpacing(newRebar, count, spacing, false);
                                    }

                                    // The old bar is deleted and replaced at the same index, so
                                    // callers holding the rebars list end up with the new element.
                                    DocumentUtils.Delete(new List<Rebar?>() { rebars[i1][i2] }, doc);
                                    rebars[i1].RemoveAt(i2);
                                    rebars[i1].Insert(i2, newRebar);
                                    if (!string.IsNullOrWhiteSpace(mark))
                                    {
                                        rebarNrSchema.AssignElementsToSequence(new HashSet<ElementId>() { newRebar.Id }, mark);
                                    }
                                    rebarCurves[i1].RemoveAt(i2);
                                    rebarCurves[i1].Insert(i2, curvesWithOffset);
                                    // Setting i4, i5 and i3 to their last values and breaking ends
                                    // every inner loop. Scanning then continues with the next bar
                                    // i2, so a moved bar is not shifted a second time in the same
                                    // pass.
                                    i4 = rebarCurves.Count - 1;
                                    i5 = rebarCurves[i4].Count - 1;
                                    i3 = rebarCurves[i1][i2].Count - 1;
                                    break;
                                }

                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region LayoutRule

        public static void SetLayoutFixedNumber(Rebar rebar, int count, double arrayLength, bool normalSide)
        {
            try
            {
                var rebarShapeDrivenAccessor = rebar.GetShapeDrivenAccessor();
                // The two trailing true flags include the first and last bars. Exceptions from
                // Revit, such as an invalid count, are swallowed, so the bar keeps its previous
                // layout.
                rebarShapeDrivenAccessor.SetLayoutAsFixedNumber(count, arrayLength, normalSide, true, true);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public static void SetLayoutMaximumSpacing(Rebar rebar, double spacing, double arrayLength, bool normalSide,
            bool first, bool last)
        {
            try
            {
                var rebarShapeDrivenAccessor = rebar.GetShapeDrivenAccessor();
                // A zero spacing or array length skips the call and leaves the current layout.
                if (arrayLength != 0 && spacing != 0)
                {
                    rebarShapeDrivenAccessor.SetLayoutAsMaximumSpacing(spacing, arrayLength, normalSide, first, last);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public static void SetLayoutNumberWithSpacing(Rebar rebar, int count, double spacing, bool normalSide)
        {
            try
            {
                var rebarShapeDrivenAccessor = rebar.GetShapeDrivenAccessor();
                // A zero count or spacing skips the call. MoveDiagonalRebarByDiameterIfIntersects
                // relies on this path to re-lay a recreated bar.
                if (count != 0 && spacing != 0)
                {
                    rebarShapeDrivenAccessor.SetLayoutAsNumberWithSpacing(count, spacing, normalSide, true, true);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public static void ChangeLayoutNrWithSpToFixedNumber(Rebar rebar, bool normalSide)
        {
            try
            {
                if (rebar.LayoutRule == RebarLayoutRule.NumberWithSpacing)
                {
                    var count = rebar.NumberOfBarPositions;
                    // The array length is the spacing times the number of gaps. For example, 5
                    // bars at 0.2 give 0.2 × 4 = 0.8, which keeps the same physical extent under a
                    // fixed-number layout.
                    var spacing = rebar.MaxSpacing * (count - 1);
                    SetLayoutFixedNumber(rebar, count, spacing, normalSide);
                }
            }
            catch
            {
                // ignored
            }
        }

        #endregion

        #region RebarCoupler
        public static void CreateRebarCoupler(Document doc, Rebar rebar, ElementId coupler, int side)
        {
            // side selects which end of the bar receives the coupler. The error reported by
            // RebarCoupler.Create is captured but not acted on, and no coupler is placed when
            // coupler is null.
            var reinforcementData = RebarReinforcementData.Create(rebar.Id, side);
            RebarCouplerError couplerError = RebarCouplerError.ValidationSuccessfuly;
            if(coupler != null)
                RebarCoupler.Create(doc, coupler, reinforcementData, null, out couplerError);
        }
        #endregion

        #region Getters
        public static RebarBarType GetRebarBarType(Document doc, PersistModel? configRebarType)
        {
            // Tries the stored id first. If it does not resolve to a bar type in this document,
            // the fallback matches the stored name among the options from OptionProvider, then
            // takes the first option. The result is null only when both lookups find nothing.
            var rebarType = doc.GetElement(configRebarType?.Id) as RebarBarType;
            if (rebarType == null)
            {
                var optionProvider = new OptionProvider();
                var rebarTypes = optionProvider.RebarBarTypes;
                var currentType = rebarTypes.FirstOrDefault(x => x.Name == configRebarType?.Name) ??
                                             rebarTypes.FirstOrDefault();
                rebarType = doc.GetElement(currentType?.Id) as RebarBarType;
            }
            return rebarType;
        }
        
        public static RebarHookType GetRebarStirrupHookType(Document doc, PersistModel? configHookType)
        {
            // Same id, then name, then first-option fallback as GetRebarBarType, drawn from the
            // stirrup hook options.
            var hookType = doc.GetElement(configHookType?.Id) as RebarHookType;
            if (hookType == null)
            {
                var optionProvider = new OptionProvider();
                var hookTypes = optionProvider.RebarStirrupHookTypes;
                var currentHookType = hookTypes.FirstOrDefault(x => x.Name == configHookType?.Name) ??
                                             hookTypes.FirstOrDefault();
                hookType = doc.GetElement(currentHookType?.Id) as RebarHookType;
            }
            return hookType;
        }
        
        public static RebarHookType GetRebarStandartHookType(Document doc, PersistModel? configHookType)
        {
            // Same fallback chain, but drawn from the standard hook options rather than the
            // stirrup ones.
            var hookType = doc.GetElement(configHookType?.Id) as RebarHookType;
            if (hookType == null)
            {
                var optionProvider = new OptionProvider();
                var hookTypes = optionProvider.RebarStandardHookTypes;
                var currentHookType = hookTypes.FirstOrDefault(x => x.Name == configHookType?.Name) ??
                                      hookTypes.FirstOrDefault();
                hookType = doc.GetElement(currentHookType?.Id) as RebarHookType;
            }
            return hookType;
        }

        public static RebarCoverType GetRebarCoverType(Document doc, PersistModel? configType)
        {
            // Same id, name and first-option fallback, applied to cover types.
            var coverType = doc.GetElement(configType?.Id) as RebarCoverType;
            if (coverType == null)
            {
                var optionProvider = new OptionProvider();
                var coverTypes = optionProvider.RebarCovers;
                var currentRebarCoverType = coverTypes.FirstOrDefault(x=>x.Name == configType?.Name) ??
                                      coverTypes.FirstOrDefault();
                coverType = doc.GetElement(currentRebarCoverType?.Id) as RebarCoverType;
            }
            return coverType;
        }
        
        public static EndTreatmentType GetRebarEndTreatmentType(Document doc, PersistModel? configType)
        {
            // Same fallback chain, applied to end treatment types.
            var endTreatmentType = doc.GetElement(configType?.Id) as EndTreatmentType;
            if (endTreatmentType == null)
            {
                var optionProvider = new OptionProvider();
                var endTreatmentTypes = optionProvider.RebarEndTreatments;
                var currentRebarEndTreatmentType = endTreatmentTypes.FirstOrDefault(x => x.Name == configType?.Name) ??
                                            endTreatmentTypes.FirstOrDefault();
                endTreatmentType = doc.GetElement(currentRebarEndTreatmentType?.Id) as EndTreatmentType;
            }
            return endTreatmentType;
        }

        public static FabricSheetType? GetFabricSheetType(Document doc, PersistModel? configType)
        {
            // Same fallback chain for fabric sheet types; the nullable return marks that nothing
            // may be found.
            var fabricSheetType = doc.GetElement(configType?.Id) as FabricSheetType;
            if (fabricSheetType == null)
            {
                var optionProvider = new OptionProvider();
                var fabricSheetTypes = optionProvider.FabricSheetTypes;
                var currentFabricSheetType = fabricSheetTypes.FirstOrDefault(x => x.Name == configType?.Name) ??
                                             fabricSheetTypes.FirstOrDefault();
                fabricSheetType = doc.GetElement(currentFabricSheetType?.Id) as FabricSheetType;
            }
            return fabricSheetType;
        }

        public static FabricAreaType? GetFabricAreaType(Document doc)
        {
            // No stored choice is consulted: the first fabric area type offered by OptionProvider
            // is always used.
            var optionProvider = new OptionProvider();
            var fabricAreaTypes = optionProvider.FabricAreaTypes;
            var fabricAreaType = doc.GetElement(fabricAreaTypes.FirstOrDefault()?.Id) as FabricAreaType;
            return fabricAreaType;
        }


        #endregion


        #region TagUtilities
        public static List<OwnerProperty> SetRebarOwner(List<Rebar> rebarList, OwnerProperty owner)
        {
            var owners = new List<OwnerProperty>();
            // The rebars themselves are not changed. The result simply repeats the same owner once
            // per bar, so 3 rebars give a list of 3 references to one OwnerProperty, index-aligned
            // with rebarList.
            rebarList.ForEach(x =>
            {
                owners.Add(owner);
            });
            return owners;
        }
        #endregion


        /// <summary>
        /// Pairs exterior perimeter loops with interior ones. A pair needs the same curve count,
        /// the same rounded total length, the same rounded Z at the first start point, and a vector
        /// between those start points parallel to normal. Paired exterior loops and their distances
        /// go to the first list and spacings, unpaired ones to the second, and the interior list
        /// comes back with matched loops removed.
        /// </summary>
        public static (List<List<Curve>> rebarForDeleteCurves, List<List<Curve>> rebarNotForDeleteCurves,
            List<List<Curve>> perimInteEdgeCurves, List<double> spacings) GetCurvesGroupData(
            List<List<Curve>> perimExteEdgeCurves, List<List<Curve>> perimInteEdgeCurves, XYZ normal)
        {
            var rebarForDeleteCurves = new List<List<Curve>>();
            var rebarNotForDeleteCurves = new List<List<Curve>>();
            var spacings = new List<double>();

            for (var i1 = 0; i1 < perimExteEdgeCurves.Count; i1++)
            {
                var contains = false;
                double lenght1 = 0.0;
                perimExteEdgeCurves[i1].ForEach(x => lenght1 += Math.Round(x.Length, 4));
                // FirstOrDefault() is dereferenced directly, so every exterior and interior loop
                // must contain at least one curve.
                double Z1 = Math.Round(perimExteEdgeCurves[i1].FirstOrDefault().GetEndPoint(0).Z, 4);
                for (var i2 = perimInteEdgeCurves.Count - 1; i2 >= 0; i2--)
                {
                    double lenght2 = 0.0;
                    perimInteEdgeCurves[i2].ForEach(x => lenght2 += Math.Round(x.Length, 4));
                    double Z2 = Math.Round(perimInteEdgeCurves[i2].FirstOrDefault().GetEndPoint(0).Z, 4);

                    var vector = perimExteEdgeCurves[i1].FirstOrDefault().GetEndPoint(0)
                        .GetVector(perimInteEdgeCurves[i2].FirstOrDefault().GetEndPoint(0));


                    if (perimExteEdgeCurves[i1].Count == perimInteEdgeCurves[i2].Count && lenght1 == lenght2 &&
                        Z1 == Z2 && vector.IsVectorsEqualAnySide(normal))
                    {
                        // The spacing is the distance between the two loops' first curves. For
                        // example, inner and outer edges of a slab 0.3 apart along normal give
                        // 0.3.
                        var spacing = CurveUtils.GetDistanceBetweenParallelLines(
                            perimExteEdgeCurves[i1].FirstOrDefault(),
                            perimInteEdgeCurves[i2].FirstOrDefault());

                        rebarForDeleteCurves.Add(perimExteEdgeCurves[i1]);
                        spacings.Add(spacing);
                        contains = true;



                        // A matched interior loop is removed so no other exterior loop can pair
                        // with it. The backwards loop over i2 keeps this removal from skipping
                        // entries.
                        perimInteEdgeCurves.RemoveAt(i2);

                    }
                }

                if (!contains) rebarNotForDeleteCurves.Add(perimExteEdgeCurves[i1]);
            }

            return (rebarForDeleteCurves, rebarNotForDeleteCurves, perimInteEdgeCurves, spacings);
        }

        private static bool CheckIfCurvesAndRebarLengthsAreEqual(Rebar rebar, List<Curve> curves)
        {
            var rebar2Curves = rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0).ToList();
            for (var i = 0; i < curves.Count; i++)
            {
                var length1 = Math.Round(curves[i].ApproximateLength, 4);
                var length2 = Math.Round(rebar2Curves[i].ApproximateLength, 4);
                if (length1 != length2) return false;
            }

            return true;
        }

        public static List<long> GetRebarIdsToDelete()
        {
            List<long> rebarIdsToDelete = new List<long>();
            // Lists the ids of every rebar and fabric area still held after matching. These are
            // the elements to delete before new reinforcement is created.
            RebarsToUpdateInHost.ForEach(x => rebarIdsToDelete.Add(x.Id.IntOrLong()));
            FabricAreasToUpdateInHost.ForEach(x => rebarIdsToDelete.Add(x.Id.IntOrLong()));
            return rebarIdsToDelete;
        }

        public static List<long> GetRebarIdsToDeleteByWallLayer(WallReinforcementInfo reinforcementInfo)
        {
            var rebarIdsToDelete = new List<long>();
            foreach (var rebarInfo in reinforcementInfo.RebarTypeAndIds)
            {
                // Keeps only the layer's rebar ids that are still unmatched in
                // RebarsToUpdateInHost. Bars kept by the matching step, and fabric areas, are left
                // out.
                if (RebarsToUpdateInHost.Exists(x => x.Id.IntOrLong() == rebarInfo.Key))
                {
                    rebarIdsToDelete.Add(rebarInfo.Key);
                }
            }
            return rebarIdsToDelete;
        }

        public static void GetRebarDataInHost(Element host)
        {
            var rebarHostData = RebarHostData.GetRebarHostData(host);
            // Resets both shared lists from the host's current reinforcement. Call this before any
            // CheckForExisting method, because they consume these lists.
            RebarsToUpdateInHost = rebarHostData.GetRebarsInHost().ToList();
            FabricAreasToUpdateInHost = rebarHostData.GetFabricAreasInHost().ToList();
        }

        public static List<long> GetRebrIdList(List<List<Rebar>> rebars)
        {
            List<long> rebarsIds = new List<long>();
            foreach(var rebarGroup in rebars)
            {
                foreach(var rebar in rebarGroup)
                {
                    // Null entries from failed creations are skipped, so the id list can be
                    // shorter than the total number of slots.
                    if(rebar != null)
                        rebarsIds.Add(rebar.Id.IntOrLong());
                }
            }
            return rebarsIds;
        }
    }
}
