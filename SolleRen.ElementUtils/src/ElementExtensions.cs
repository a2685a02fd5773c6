using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.ElementUtils
{
    /// <summary>
    /// Element helpers in extension form. Those of CategoryUtils and ElementSelectionManager are
    /// plain static methods there, as callers import those classes with using static.
    /// </summary>
    public static partial class ElementExtensions
    {
        public static bool IsElementOfCategory(this Element element, BuiltInCategory category)
        {
            return CategoryUtils.IsElementOfCategory(element, category);
        }

        public static List<Element> GetHostedElements(this Element host)
        {
            return ElementSelectionManager.GetHostedElements(host);
        }

        public static void DeleteElement(this Element element)
        {
            element.Document.Delete(element.Id);
        }

        /// <summary>
        /// The element's type (for a wall its WallType, for a family instance its FamilySymbol).
        /// </summary>
        public static Element GetObjectType(this Element element)
        {
            return element.Document.GetElement(element.GetTypeId());
        }

        /// <summary>
        /// The level the element is placed on; for a column without one, its base level.
        /// </summary>
        public static Level Level(this Element element)
        {
            var levelId = element.LevelId;
            if (levelId == null || levelId == ElementId.InvalidElementId)
            {
                levelId = element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM)?.AsElementId();
            }
            return levelId == null ? null : element.Document.GetElement(levelId) as Level;
        }

        /// <summary>
        /// The elements that depend on this one (deleted with it), the element itself included.
        /// </summary>
        public static List<Element> GetAllDependantElements(this Element element)
        {
            return element.GetDependentElements(null).Select(x => element.Document.GetElement(x)).Where(x => x != null).ToList();
        }
    }
}
