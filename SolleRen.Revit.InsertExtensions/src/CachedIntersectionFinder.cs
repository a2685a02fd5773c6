/*
 * Caches the two surrounding-element searches of the base finder per instance, so the first call
 * to each runs the base search and later calls reuse that stored list.
 */
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using SolleRen.Revit.InsertExtensions.Model.Base;
using SolleRen.Revit.InsertExtensions.Searching.ElementSearchers;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolleRen.Revit.InsertExtensions.Model
{
	/// <summary>
	/// Search surounding elements - intersections.
	/// </summary>
	public class CachedIntersectionFinder : IntersectionsFinder
	{
		/// <summary>
		/// Null until the first call to the matching override, which stays the test for whether the
		/// search has run.
		/// </summary>
		private List<Tuple<Element, Transform, Line, XYZ, Line>> _cachedAroundElements;
		private List<Tuple<Element, Transform>> _cachedAroundElementsLight;

		public CachedIntersectionFinder(ElementHost elementHost, SDRule rule, IElementSearcher elementSearcher)
			: base(elementHost, rule, elementSearcher)
		{
		}

		protected override IEnumerable<Tuple<Element, Transform, Line, XYZ, Line>> GetIntesectingElements(Line intersectionLine, List<Plane> elementPlanes, List<XYZ> intersectionSearchDirections)
		{
			if (_cachedAroundElements == null)
			{
				// Only the first call's line, planes and directions are used; later calls with
				// other arguments still get this list.
				_cachedAroundElements = base.GetIntesectingElements(intersectionLine, elementPlanes, intersectionSearchDirections).ToList();
			}
			return _cachedAroundElements;
		}
		protected override IEnumerable<Tuple<Element, Transform>> GetIntersectingElementsLight()
		{
			if (_cachedAroundElementsLight == null)
			{
				// ToList runs the base sequence once, so a lazy result is not enumerated again on
				// each call.
				_cachedAroundElementsLight = base.GetIntersectingElementsLight().ToList();
			}
			return _cachedAroundElementsLight;
		}
	}
}
