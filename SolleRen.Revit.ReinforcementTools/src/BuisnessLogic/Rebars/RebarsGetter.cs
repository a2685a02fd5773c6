/*
 * Gathers Revit reinforcement elements from the active view, the current selection, or hosts the
 * user picks. It then narrows them by one chosen criterion and can widen the result with hosts and
 * hosted family instances. GetSelectedRebarsByFilter is the entry point and works in three stages:
 * it builds a starting set for the SelectRebars mode, runs one filter for the RebarSelectBy value,
 * then applies IncludeHost and IncludeHostedElements in that order. Several filters and
 * IncludeHostedElements read the live UI selection rather than their element argument, so the
 * selection set before filtering decides what they compare against.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.ElementUtils;
using SolleRen.ElementUtils.SelectionFilter;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Models;
using System.Collections.Generic;
using System.Linq;

namespace SolleRen.Revit.ReinforcementTools.BuisnessLogic.Rebars
{
    static class RebarsGetter
    {
        /// <summary>
        /// The collector is scoped to the active view's id, so only rebar-category elements owned
        /// by or visible in that view are returned; the document must have an active view.
        /// </summary>
        public static IList<Element> GetAllRebarsInView(Document document)
        {
            Autodesk.Revit.DB.ElementCategoryFilter rebarFilter = new Autodesk.Revit.DB.ElementCategoryFilter(BuiltInCategory.OST_Rebar);
            IList<Element> rebarElements = new FilteredElementCollector(document, document.ActiveView.Id).WherePasses(rebarFilter).ToElements();
            return rebarElements;
        }

        /// <summary>
        /// No type check is made, so any selected element is returned, in selection order; the
        /// RebarSelectBy filters applied afterwards drop what does not match.
        /// </summary>
        public static IList<Element> GetSelectedRebarsInView(UIApplication uiApp)
        {
            UIDocument uidoc = uiApp.ActiveUIDocument;
            IList<Element> elements = new List<Element>();
            // Retrieve the selected elements
            foreach (ElementId id in uidoc.Selection.GetElementIds())
            {
                elements.Add(uiApp.ActiveUIDocument.Document.GetElement(id));
            }
            return elements;
        }

        /// <summary>
        /// No category or class filter is applied, so every element the view collector yields is
        /// returned; the InView mode relies on the later RebarSelectBy filter to narrow this down.
        /// </summary>
        public static IList<Element> GetAllElementsInView(UIApplication uiApp)
        {
            return new FilteredElementCollector(uiApp.ActiveUIDocument.Document, uiApp.ActiveUIDocument.ActiveView.Id).Cast<Element>().ToList();
        }

        /// <summary>
        /// A null selectedIds falls back to the current selection, and a null typesToInclude falls
        /// back to Rebar and RebarInSystem. An empty type list, as passed from
        /// GetSelectedRebarsByFilter, disables type filtering. No de-duplication is done across
        /// hosts, so an element depending on two listed hosts is added twice.
        /// </summary>
        public static IList<Element> GetRebarsInViewByHost(UIApplication uiApp, List<System.Type> typesToInclude = null, List<ElementId> selectedIds = null)
        {
            IList<Element> elements = new List<Element>();
            UIDocument uidoc = uiApp.ActiveUIDocument;
            Document doc = uiApp.ActiveUIDocument.Document;
            if (selectedIds == null)
            {
                selectedIds = uidoc.Selection.GetElementIds().ToList();
            }
            if (typesToInclude == null)
            {
                typesToInclude = new List<System.Type> { typeof(Rebar), typeof(RebarInSystem) };
            }
            foreach (ElementId id in selectedIds)
            {
                CollectElementsInViewByHost(doc, uiApp.ActiveUIDocument.Document.GetElement(id), typesToInclude, ref elements);
            }
            return elements;
        }

        /// <summary>
        /// The dependants of the host are gathered with the host's own id removed, then appended to
        /// the caller's list in place. The ref is not required for that, since the list itself is
        /// mutated.
        /// </summary>
        public static void CollectElementsInViewByHost(Document doc, Element hostElement, List<System.Type> typesToInclude, ref IList<Element> elements)
        {
            var dependantElements = hostElement.GetAllDependantElements().Where(w => w.Id != hostElement.Id).Select(s => s).ToList();
            foreach (Element element in dependantElements)
            {
                // The comparison uses the exact runtime type, so a subclass of a listed type does
                // not match; an empty list accepts every dependant.
                if (typesToInclude.Count == 0 || typesToInclude.Contains(element.GetType()))
                {
                    elements.Add(element);
                }
            }
        }

        /// <summary>
        /// Builds the starting set for the mode, replaces it with the subset chosen by
        /// rebarSelectBy, then optionally adds hosts and hosted instances. A SelectRebars value
        /// with no branch here starts from an empty list. The result is null when ByHost meets an
        /// empty selection and neither include flag is set.
        /// </summary>
        public static IList<Element> GetSelectedRebarsByFilter(UIApplication uiApp, Document doc, SelectHideIsolateModel selectHideIsolateModel, RebarSelectBy rebarSelectBy)
        {
            IList<Element> rebarElements = new List<Element>();
            if (selectHideIsolateModel.SelectRebars == SelectRebars.InView)
            {
                rebarElements = GetAllElementsInView(uiApp);
            }
            else if (selectHideIsolateModel.SelectRebars == SelectRebars.BySelectedHosts)
            {
                // For type, shape and number criteria the user picks rebar-category elements
                // themselves, because the later filters use those picked bars as the reference
                // set.
                if (rebarSelectBy == RebarSelectBy.ByType || rebarSelectBy == RebarSelectBy.ByShape || rebarSelectBy == RebarSelectBy.ByRebarNumber)
                {
                    SolleRen.ElementUtils.SelectionFilter.ElementCategoryFilter filter = new SolleRen.ElementUtils.SelectionFilter.ElementCategoryFilter(new BuiltInCategory[] 
                    {
                        BuiltInCategory.OST_Rebar,
                    });
                    List<Element> rebarHosts = SelectionUtils.GetElementsFromSelectionOrPrompt(doc, filter);
                    // A null result from the pick leaves the starting set empty, and the filters
                    // below then return empty results.
                    if (rebarHosts != null)
                    {
                        // Replacing the UI selection with the picked elements matters.
                        // GetRebarsBySelectedType, GetRebarsByShape and GetRebarsByRebarNumber
                        // read that selection, not this list, as their reference.
                        uiApp.ActiveUIDocument.Selection.SetElementIds(rebarHosts.Select(s => s.Id).ToList());
                        rebarElements = RebarUtils.GetRebarsInElementHost(doc, rebarHosts).Select(s => s as Element).ToList();
                    }
                }
                else
                {
                    // For every other criterion the user picks hosts. An empty type list is passed
                    // so the hosts' dependants of any class are kept; this lets the area, path and
                    // fabric filters still find their system elements.
                    RebarHostSelectionFilter filter = new RebarHostSelectionFilter();
                    List<ElementId> rebarHosts = SelectionUtils.GetElementsFromSelectionOrPrompt(doc, filter)?.Select(s => s.Id).ToList();
                    if (rebarHosts != null)
                    {
                        // The picked hosts become the selection, which IncludeHostedElements and
                        // GetRebarsByHost later read.
                        uiApp.ActiveUIDocument.Selection.SetElementIds(rebarHosts);
                        rebarElements = GetRebarsInViewByHost(uiApp, new List<System.Type>(), rebarHosts);
                    }
                }
            }
            else if (selectHideIsolateModel.SelectRebars == SelectRebars.SelectedRebars)
            {
                rebarElements = GetSelectedRebarsInView(uiApp);
            }

            // Each case replaces the set with a filtered subset of it, except ByRebarNumber, which
            // builds a new list from related bars. A value with no case leaves the set unchanged.
            switch (rebarSelectBy)
            {
                case RebarSelectBy.Stirrups:
                    rebarElements = GetRebarsByStyle(uiApp, rebarElements, RebarStyle.StirrupTie);
                    break;

                case RebarSelectBy.Standard:
                    rebarElements = GetRebarsByStyle(uiApp, rebarElements, RebarStyle.Standard);
                    break;

                case RebarSelectBy.VerticalBars:
                    rebarElements = GetRebarsByOrientation(uiApp, rebarElements, RebarOrientation.Vertical);
                    break;

                case RebarSelectBy.HorizontalBars:
                    rebarElements = GetRebarsByOrientation(uiApp, rebarElements, RebarOrientation.Horizontal);
                    break;

                case RebarSelectBy.SingleRebar:
                    rebarElements = GetRebarsByLayout(uiApp, rebarElements, SelectRebarsByLayout.Single);
                    break;

                case RebarSelectBy.RebarSets:
                    rebarElements = GetRebarsByLayout(uiApp, rebarElements, SelectRebarsByLayout.Other);
                    break;

                case RebarSelectBy.ByType:
                    rebarElements = GetRebarsBySelectedType(uiApp, rebarElements);
                    break;

                case RebarSelectBy.ByShape:
                    rebarElements = GetRebarsByShape(uiApp, rebarElements);
                    break;

                case RebarSelectBy.ByRebarNumber:
                    rebarElements = GetRebarsByRebarNumber(uiApp, rebarElements);
                    break;

                case RebarSelectBy.ByHost:
                    // The mode is passed so that, for InView, the view-wide set can be replaced by
                    // the dependants of the selected hosts.
                    rebarElements = GetRebarsByHost(uiApp, rebarElements, selectHideIsolateModel.SelectRebars);
                    break;

                case RebarSelectBy.AreaReinforcement:
                    rebarElements = GetAreaReinforcementRebars(uiApp, rebarElements);
                    break;

                case RebarSelectBy.PathReinforcement:
                    rebarElements = GetPathReinforcementRebars(uiApp, rebarElements);
                    break;

                case RebarSelectBy.FabricAreaSheets:
                    rebarElements = GetFabricRebars(uiApp, rebarElements);
                    break;

                default:
                    break;
            }
            // Hosts are added before hosted instances. IncludeHostedElements does not look at the
            // hosts added here, only at the UI selection.
            if (selectHideIsolateModel.IncludeHost)
            {
                rebarElements = IncludeHost(uiApp, rebarElements);
            }
            if (selectHideIsolateModel.IncludeHostedElements)
            {
                rebarElements = IncludeHostedElements(uiApp, rebarElements);
            }
            return rebarElements;
        }

        /// <summary>
        /// Only Rebar elements pass; RebarInSystem and any other class are dropped. The style is
        /// read from the RebarShape element that GetShapeId points to.
        /// </summary>
        public static IList<Element> GetRebarsByStyle(UIApplication uiApp, IList<Element> elements, RebarStyle rebarStyle)
        {
            UIDocument uidoc = uiApp.ActiveUIDocument;
            Document doc = uidoc.Document;
            return elements.Where(w => 
                {
                    Rebar rebar = w as Rebar;
                    if (rebar == null)
                    {
                        return false;
                    }
                    ElementId shapeId = rebar.GetShapeId();
                    return ((doc.GetElement(shapeId) as RebarShape)).RebarStyle == rebarStyle;
                }
            ).Select(s => s).ToList();
        }

        /// <summary>
        /// Single keeps bars whose layout rule is Single. Any other SelectRebarsByLayout value
        /// keeps every bar with a non-Single rule, that is, rebar sets. Elements that are not Rebar
        /// are always dropped.
        /// </summary>
        public static IList<Element> GetRebarsByLayout(UIApplication uiApp, IList<Element> elements, SelectRebarsByLayout selectRebarsByLayout)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            return elements.Where(
                            w =>
                            {
                                Rebar rebar = w as Rebar;
                                if (rebar == null)
                                {
                                    return false;
                                }
                                if (selectRebarsByLayout == SelectRebarsByLayout.Single)
                                {
                                    return rebar.LayoutRule == RebarLayoutRule.Single;
                                }
                                else
                                {
                                    return rebar.LayoutRule != RebarLayoutRule.Single;
                                }
                            }).Select(s => s).ToList();
        }

        /// <summary>
        /// Keeps Rebar elements whose GetRebarOrientation result equals the requested value;
        /// elements of any other class are dropped.
        /// </summary>
        public static IList<Element> GetRebarsByOrientation(UIApplication uiApp, IList<Element> elements, RebarOrientation rebarOrientation)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            return elements.Where(
                w =>
                {
                    Rebar rebar = w as Rebar;
                    if (rebar == null)
                    {
                        return false;
                    }

                    return rebar.GetRebarOrientation() == rebarOrientation;
                }
            ).Select(s => s).ToList();
        }

        /// <summary>
        /// The reference types are the distinct type ids of the currently selected Rebar and
        /// RebarInSystem elements. For example, selecting two bars of type A and one of type B
        /// gives [A, B], and any candidate whose type id is A or B stays, whatever its class. With
        /// no rebar selected, the list is empty and nothing passes.
        /// </summary>
        public static IList<Element> GetRebarsBySelectedType(UIApplication uiApp, IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            var types = uiApp.ActiveUIDocument.Selection.GetElementIds().Where(
                        w =>
                        {
                            Element elem = uiApp.ActiveUIDocument.Document.GetElement(w);
                            return elem is Rebar || elem is RebarInSystem;
                        }).Select(
                            s => uiApp.ActiveUIDocument.Document.GetElement(s).GetTypeId()
                        ).Distinct().ToList();

            return elements.Where(
                w =>
                {
                    return types.Contains(w.GetTypeId());
                }
            ).Select(s => s).ToList();
        }

        /// <summary>
        /// The reference shapes are all shape ids of the currently selected Rebar elements,
        /// flattened and made distinct. RebarInSystem is ignored on both sides.
        /// </summary>
        public static IList<Element> GetRebarsByShape(UIApplication uiApp, IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            var shapes = uiApp.ActiveUIDocument.Selection.GetElementIds().Where(
                        w => uiApp.ActiveUIDocument.Document.GetElement(w) is Rebar).Select(
                            s => (uiApp.ActiveUIDocument.Document.GetElement(s) as Rebar).GetAllRebarShapeIds()
                        ).SelectMany(se => se).Distinct().ToList();

            return elements.Where(
                w =>
                {
                    if (w is Rebar)
                    {
                        IList<ElementId> rebarShapes = (w as Rebar).GetAllRebarShapeIds();
                        // A candidate matches as soon as any one of its shape ids is in the
                        // reference set. For example, a bar with shapes {S1, S2} matches a
                        // selection that uses only S2.
                        foreach (ElementId shapeId in shapes)
                        {
                            if (rebarShapes.Contains(shapeId))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            ).Select(s => s).ToList();
        }

        /// <summary>
        /// Builds a new list rather than filtering. For each selected Rebar, the bars returned by
        /// RebarUtils.GetRebarNumber are kept only if they are Rebar and their id is among the
        /// candidates. Order follows the selection and then that method's order, not the candidate
        /// order.
        /// </summary>
        public static IList<Element> GetRebarsByRebarNumber(UIApplication uiApp, IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            IList<Element> elementsByRebarNumber = new List<Element>();

            foreach (ElementId id in uiApp.ActiveUIDocument.Selection.GetElementIds())
            {
                Element elem = uiApp.ActiveUIDocument.Document.GetElement(id);
                if (elem is Rebar)
                {
                    foreach (Element rebarByNumber in RebarUtils.GetRebarNumber(doc, elem as Rebar))
                    {
                        // Membership in the candidate set is tested by id, so a candidate list
                        // holding a different Element instance for the same bar still matches.
                        if (rebarByNumber is Rebar && elements.Any(a => a.Id == rebarByNumber.Id))
                        {
                            // This guards against adding the same bar twice when two selected bars
                            // lead to it.
                            if (!elementsByRebarNumber.Contains(rebarByNumber))
                            {
                                elementsByRebarNumber.Add(rebarByNumber);
                            }
                        }
                    }
                }
            }
            return elementsByRebarNumber;
        }

        /// <summary>
        /// An empty UI selection yields null rather than an empty list, and callers must allow for
        /// that. For InView the incoming view-wide set is discarded in favour of the selected
        /// hosts' Rebar and RebarInSystem dependants.
        /// </summary>
        public static IList<Element> GetRebarsByHost(UIApplication uiApp, IList<Element> elements, SelectRebars selectRebars)
        {
            if (uiApp.ActiveUIDocument.Selection.GetElementIds().Count() == 0)
            {
                return null;
            }
            if (selectRebars == SelectRebars.InView)
            {
                elements = GetRebarsInViewByHost(uiApp);
            }
            return elements.Where(
                w =>
                {
                    return w is Rebar || w is RebarInSystem;
                }
            ).Select(s => s).ToList();
        }

        /// <summary>
        /// Area reinforcement systems in the active view that also appear among the candidates are
        /// kept, and candidate Rebar or RebarInSystem whose ids belong to those systems are
        /// appended. For example, candidates {AR1, a, b, c} with AR1 owning a and b give {AR1, a,
        /// b}. A system outside the active view is not found even if it is a candidate.
        /// </summary>
        public static IList<Element> GetAreaReinforcementRebars(UIApplication uiApp, IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            IList<Element> elementsByHost = new List<Element>();
            ElementClassFilter filter = new ElementClassFilter(typeof(AreaReinforcement));
            IList<Element> areaReinforcements = new FilteredElementCollector(doc, doc.ActiveView.Id).WherePasses(filter).ToElements();
            // This collects the ids of the bars owned by every qualifying system; the same
            // predicate is evaluated again below to keep the systems themselves.
            IList<ElementId> rebarsInSystemIds = areaReinforcements.Where(
                w =>
                {
                    return w is AreaReinforcement && elements.Any(a => a.Id == w.Id);
                }
            ).Select(s => (s as AreaReinforcement).GetRebarInSystemIds()).SelectMany(se => se).ToList();

            // This replaces the empty list created above, so the systems come first in the result
            // and the bars follow in candidate order.
            elementsByHost = areaReinforcements.Where(
                w =>
                {
                    return w is AreaReinforcement && elements.Any(a => a.Id == w.Id);
                }
            ).Select(s => s).ToList();

            foreach (Element element in elements)
            {
                if (element is Rebar || element is RebarInSystem)
                {
                    if (rebarsInSystemIds.Contains(element.Id))
                    {
                        if (!elementsByHost.Contains(element))
                        {
                            elementsByHost.Add(element);
                        }
                    }
                }
            }
            return elementsByHost;
        }

        /// <summary>
        /// Mirrors GetAreaReinforcementRebars for PathReinforcement. The list named
        /// areaReinforcements holds the path reinforcement elements found in the active view, and
        /// both the qualifying systems and their candidate bars are returned.
        /// </summary>
        public static IList<Element> GetPathReinforcementRebars(UIApplication uiApp, IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            IList<Element> elementsByHost = new List<Element>();
            ElementClassFilter filter = new ElementClassFilter(typeof(PathReinforcement));
            IList<Element> areaReinforcements = new FilteredElementCollector(doc, doc.ActiveView.Id).WherePasses(filter).ToElements();
            IList<ElementId> rebarsInSystemIds = areaReinforcements.Where(
                w =>
                {
                    return w is PathReinforcement && elements.Any(a => a.Id == w.Id);
                }
            ).Select(s => (s as PathReinforcement).GetRebarInSystemIds()).SelectMany(se => se).ToList();

            elementsByHost = areaReinforcements.Where(
                w =>
                {
                    return w is PathReinforcement && elements.Any(a => a.Id == w.Id);
                }
            ).Select(s => s).ToList();

            foreach (Element element in elements)
            {
                if (element is Rebar || element is RebarInSystem)
                {
                    if (rebarsInSystemIds.Contains(element.Id))
                    {
                        if (!elementsByHost.Contains(element))
                        {
                            elementsByHost.Add(element);
                        }
                    }
                }
            }

            return elementsByHost;
        }

        /// <summary>
        /// Keeps FabricArea and FabricSheet candidates. For each FabricArea it also adds all of its
        /// sheets, looked up in the document even when they were not candidates or are outside the
        /// view. For example, candidates {FA1 with sheets s1 and s2, wall} give {FA1, s1, s2}.
        /// </summary>
        public static IList<Element> GetFabricRebars(UIApplication uiApp, IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            List<Element> elementsByHost = new List<Element>();
            List<Element> fabricRebars = new List<Element>();
            foreach (Element element in elements)
            {
                if (element is FabricArea || element is FabricSheet)
                {
                    if (!fabricRebars.Contains(element))
                    {
                        fabricRebars.Add(element);
                    }
                    if (element is FabricArea)
                    {
                        foreach(ElementId id in (element as FabricArea).GetFabricSheetElementIds())
                        {
                            Element sheet = doc.GetElement(id);
                            if (!fabricRebars.Contains(sheet))
                            {
                                fabricRebars.Add(sheet);
                            }
                        }
                    }
                }
            }
            // The union with the still-empty elementsByHost only copies fabricRebars into the
            // returned list.
            elementsByHost = elementsByHost.Union(fabricRebars).ToList();
            return elementsByHost;
        }

        /// <summary>
        /// A null input is treated as empty. Hosts are read from Rebar, RebarInSystem, FabricArea
        /// and FabricSheet elements only; other classes contribute nothing. Distinct ids make a
        /// host appear once; for example, three bars in wall W add W a single time.
        /// </summary>
        public static IList<Element> IncludeHost(UIApplication uiApp, IList<Element> elements)
        {
            if (elements == null)
            {
                elements = new List<Element>();
            }
            IList<Element> hostElements = elements.Where(
                        w =>
                        {
                            ElementId hostId = null;
                            if (w is Rebar)
                            {
                                hostId = (w as Rebar).GetHostId();
                            }
                            else if (w is RebarInSystem)
                            {
                                hostId = (w as RebarInSystem).GetHostId();
                            }
                            else if (w is FabricArea)
                            {
                                hostId = (w as FabricArea).HostId;
                            }
                            else if (w is FabricSheet)
                            {
                                hostId = (w as FabricSheet).HostId;
                            }
                            // A host already in the list is skipped here, and the final Union also
                            // removes repeats.
                            if (hostId != null && !elements.Contains(uiApp.ActiveUIDocument.Document.GetElement(hostId)))
                            {
                                return true;
                            }
                            
                            return false;
                        }).Select(
                        s =>
                        {
                            ElementId hostId = null;
                            if (s is Rebar)
                            {
                                hostId = (s as Rebar).GetHostId();
                            }
                            if (s is RebarInSystem)
                            {
                                hostId = (s as RebarInSystem).GetHostId();
                            }
                            if (s is FabricArea)
                            {
                                hostId = (s as FabricArea).HostId;
                            }
                            if (s is FabricSheet)
                            {
                                hostId = (s as FabricSheet).HostId;
                            }
                            return hostId;
                        }).Distinct().ToList().Select(s => uiApp.ActiveUIDocument.Document.GetElement(s)).ToList();

            return elements.Union(hostElements).ToList();
        }

        /// <summary>
        /// Hosts are taken from the current UI selection, not from elements. Every FamilyInstance
        /// in the whole document, not just the view, whose Host id matches a selected element is
        /// added. Instances whose exact runtime type is one of the reinforcement classes below are
        /// excluded before the union.
        /// </summary>
        public static IList<Element> IncludeHostedElements(UIApplication uiApp, IList<Element> elements)
        {
            List<Element> hostElements = uiApp.ActiveUIDocument.Selection.GetElementIds().Select(s => uiApp.ActiveUIDocument.Document.GetElement(s)).ToList();
            IList<Element> includedElements = new List<Element>();
            includedElements = new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfClass(typeof(FamilyInstance)).Where(
                w =>
                {
                    // Instances without a host are skipped before their Host id is read.
                    return (w as FamilyInstance).Host != null && hostElements.Any(a => a.Id == (w as FamilyInstance).Host.Id);
                }
                ).Select( s => s).ToList();
            if (elements == null)
            {
                elements = new List<Element>();
            }
            List<System.Type> typesToExclude = new List<System.Type>()
            { 
                typeof(Rebar), 
                typeof(RebarInSystem),
                typeof(AreaReinforcement),
                typeof(PathReinforcement),
                typeof(FabricArea),
                typeof(FabricSheet)
            };
            return elements.Union(includedElements.Where(w => !typesToExclude.Contains(w.GetType())).Select(s => s)).ToList();
        }
    }
}
