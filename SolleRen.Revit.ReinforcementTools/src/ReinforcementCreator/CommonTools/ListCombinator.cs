/*
 * Regroups parallel lists of Revit curves into per-item groups that keep a fixed side order, and
 * flattens one level of nesting. Each method builds a new outer list and copies curve references
 * into it. The other input lists are indexed by the positions of the first list, so they must be
 * at least as long.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools
{
    public class ListCombinator
    {

        /// <summary>
        /// For each opening i, interleaves its side curves position by position in bottom, left,
        /// top, right order. For example, an opening with two curves per side yields B0, L0, T0,
        /// R0, B1, L1, T1, R1. The inner loop runs over the bottom count, so a shorter left, top or
        /// right list for that opening throws ArgumentOutOfRangeException.
        /// </summary>
        public static List<List<Curve>> GetOpeningsOriginalCurves(
            List<List<Curve>> openingsBottomCurves,
            List<List<Curve>> openingsLeftCurves,
            List<List<Curve>> openingsTopCurves,
            List<List<Curve>> openingsRightCurves)
        {

            List<List<Curve>> originalCurves = new List<List<Curve>>();

            for (int i = 0; i < openingsBottomCurves.Count; i++)
            {
                List<Curve> bottomLeftTopRightCurveList = new List<Curve>();
                for (int o = 0; o < openingsBottomCurves[i].Count; o++)
                {
                    bottomLeftTopRightCurveList.Add(openingsBottomCurves[i][o]);
                    bottomLeftTopRightCurveList.Add(openingsLeftCurves[i][o]);
                    bottomLeftTopRightCurveList.Add(openingsTopCurves[i][o]);
                    bottomLeftTopRightCurveList.Add(openingsRightCurves[i][o]);
                }
                originalCurves.Add(bottomLeftTopRightCurveList);
            }
            return originalCurves;
        }

        /// <summary>
        /// Builds one group per index of firstCurves in first, mid, last order; an empty
        /// firstCurves gives an empty result.
        /// </summary>
        public static List<List<Curve>> GetPerimeterOriginalUCurves(List<Curve> firstCurves, List<Curve> midCurves, List<Curve> lastCurves)
        {
            List<List<Curve>> originalCurves = new List<List<Curve>>();
            for (int i = 0; i < firstCurves.Count; i++)
            {
                List<Curve> firstMidLastCurves = new List<Curve>();
                firstMidLastCurves.Add(firstCurves[i]);
                firstMidLastCurves.Add(midCurves[i]);
                firstMidLastCurves.Add(lastCurves[i]);
                originalCurves.Add(firstMidLastCurves);
            }
            return originalCurves;
        }

        /// <summary>
        /// Same as the three-curve version but with four curves per group; midCurves, thirdCurves
        /// and lastCurves need at least firstCurves.Count items.
        /// </summary>
        public static List<List<Curve>> GetPerimeterOriginalOCurves(List<Curve> firstCurves, List<Curve> midCurves, List<Curve> thirdCurves, List<Curve> lastCurves)
        {
            List<List<Curve>> originalCurves = new List<List<Curve>>();
            for (int i = 0; i < firstCurves.Count; i++)
            {
                List<Curve> firstMidThirdLastCurves = new List<Curve>();
                firstMidThirdLastCurves.Add(firstCurves[i]);
                firstMidThirdLastCurves.Add(midCurves[i]);
                firstMidThirdLastCurves.Add(thirdCurves[i]);
                firstMidThirdLastCurves.Add(lastCurves[i]);
                originalCurves.Add(firstMidThirdLastCurves);
            }
            return originalCurves;
        }

        public static List<List<Curve>> GetOpenCurvesToSingleList(List<List<List<Curve>>> curveList)
        {
            List<List<Curve>> openCurves = new List<List<Curve>>();
            // Removes only the outermost level and adds the inner lists as they are, so
            // [[[a,b]],[[c]]] becomes [[a,b],[c]].
            curveList.ForEach(x => openCurves.AddRange(x));
            return openCurves;
        }
    }
}
