using System.Collections.Generic;
using SolleRen.GeometryAnalyzer.Models;

namespace SolleRen.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Gathers the cuts that may have been made in a parsed element, from its faces.
    /// </summary>
    public interface ICutsPrecollector
    {
        List<CutInfo> CollectPossibleCuts(IParsedElement parsedElement, List<FaceInfo> allFacesCur);
    }

    /// <summary>
    /// An element whose geometry has been parsed.
    /// </summary>
    public interface IParsedElement
    {
    }
}
