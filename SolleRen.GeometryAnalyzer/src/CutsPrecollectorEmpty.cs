using System.Collections.Generic;
using SolleRen.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using SolleRen.GeometryAnalyzer.Models;

namespace SolleRen.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts;

/// <summary>
/// Placeholder implementation of <see cref="ICutsPrecollector"/> that never collects cuts.
/// </summary>
public class CutsPrecollectorEmpty : ICutsPrecollector
{

    /// <summary>
    /// Empty unless set, so every call returns no cuts by default.
    /// </summary>
    public List<CutInfo> Cuts { get; set; } = [];

    public List<CutInfo> CollectPossibleCuts(IParsedElement parsedElement, List<FaceInfo> allFacesCur)
    {
        // Returns the Cuts list itself, not a copy, so callers that modify the result also change
        // Cuts; parsedElement and allFacesCur are ignored.
        return Cuts;
    }
}
