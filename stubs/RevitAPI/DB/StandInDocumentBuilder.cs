// Not Revit's API: the stand-in's own API for the host example and the tests to open a stand-in document and put
// elements in it (levels, families and types with their sections, columns, rebar types, ...), without a
// transaction. Lengths are in feet and angles in radians unless a name says otherwise (Revit's internal units).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.DB
{
    public static class StandIn
    {
        /// <summary>The session's application (the stand-in runs one).</summary>
        public static Application Application => Application.Session;

        /// <summary>A user interface application over the session (its active document is the one opened last).</summary>
        public static UIApplication NewUIApplication() => new UIApplication(Application.Session);

        /// <summary>
        /// Opens a new empty project document and makes it the active one. It holds a 3D view "{3D}" (the active view)
        /// and the rebar numbering schema.
        /// </summary>
        public static Document NewDocument(string title = "Project1", DisplayUnit displayUnits = DisplayUnit.METRIC)
        {
            var document = new Document(Application.Session, title) { DisplayUnitSystem = displayUnits };
            document.Setup(() =>
            {
                var view = document.AddElement(new View3D("{3D}"));
                document.ActiveViewId = view.Id;
                document.AddElement(new NumberingSchema(NumberingSchemaTypes.StructuralNumberingSchemas.Rebar));
                return view;
            });
            document.IsModified = false;
            Application.Session.OpenDocuments.Add(document);
            return document;
        }

        /// <summary>Makes an open document the active one again.</summary>
        public static void Activate(Document document)
        {
            var documents = Application.Session.OpenDocuments;
            documents.Remove(document);
            documents.Add(document);
        }

        /// <summary>Closes the document: it is no longer the active one nor open.</summary>
        public static void Close(Document document) => Application.Session.OpenDocuments.Remove(document);

        public static Level AddLevel(Document document, string name, double elevation) =>
            document.Setup(() => document.AddElement(new Level(name, elevation)));

        /// <summary>
        /// A loaded family of the category (e.g. OST_StructuralColumns, OST_StructuralFraming) and structural material.
        /// Concrete and precast concrete families can host rebar.
        /// </summary>
        public static Family AddFamily(Document document, string name, BuiltInCategory category, StructuralMaterialType material) =>
            document.Setup(() => document.AddElement(new Family(name, category, material)));

        /// <summary>
        /// A type of the family with its section: a closed loop in the type's XY plane (see RectangleProfile and
        /// PolygonProfile), and named parameters of the type (e.g. "b" and "h"), if any.
        /// </summary>
        public static FamilySymbol AddFamilySymbol(Family family, string name, CurveLoop profile, IDictionary<string, double> parameters = null)
        {
            var document = family.Document;
            return document.Setup(() =>
            {
                var symbol = document.AddElement(new FamilySymbol(family, name, profile == null ? null : CurveLoop.CreateViaCopy(profile)));
                if (parameters != null)
                {
                    foreach (var parameter in parameters) symbol.DefineParameter(parameter.Key, StorageType.Double, parameter.Value);
                }
                return symbol;
            });
        }

        /// <summary>Gives the type a new section (every instance of the type changes with it).</summary>
        public static void SetProfile(FamilySymbol symbol, CurveLoop profile) =>
            symbol.Document.Setup(() => symbol.Profile = CurveLoop.CreateViaCopy(profile));

        /// <summary>
        /// A structural column of the type standing on the base point (its base offset is the point's height above the
        /// level) and rising by height; its hand orientation is the X axis turned by rotation about Z.
        /// </summary>
        public static FamilyInstance AddColumn(FamilySymbol symbol, XYZ basePoint, double height, Level level, double rotation = 0.0)
        {
            var document = symbol.Document;
            return document.Setup(() =>
            {
                var hand = new XYZ(Math.Cos(rotation), Math.Sin(rotation), 0.0);
                var column = new FamilyInstance(symbol, basePoint, hand, StructuralType.Column) { LevelId = level.Id };
                var baseOffset = basePoint.Z - level.Elevation;
                column.DefineParameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, StorageType.ElementId, level.Id);
                column.DefineParameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, StorageType.Double, baseOffset);
                column.DefineParameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, StorageType.ElementId, level.Id);
                column.DefineParameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, StorageType.Double, baseOffset + height);
                column.DefineParameter(BuiltInParameter.INSTANCE_LENGTH_PARAM, StorageType.Double, height, true);
                column.DefineParameter(BuiltInParameter.STRUCTURAL_LEVER_ARM_RULE, StorageType.Integer, 0);
                AddCommonInstanceParameters(document, column);
                document.AddElement(column);
                column.OnParameterChanged(null);
                return column;
            });
        }

        /// <summary>
        /// Any other instance of the type (e.g. a corbel of category OST_StructConnections hosted by a column): its
        /// section extruded upward from the origin by height, hosted by host if given.
        /// </summary>
        public static FamilyInstance AddFamilyInstance(FamilySymbol symbol, XYZ origin, XYZ handOrientation, double height,
            Element host = null, Level level = null, StructuralType structuralType = StructuralType.NonStructural)
        {
            var document = symbol.Document;
            return document.Setup(() =>
            {
                var instance = new FamilyInstance(symbol, origin, handOrientation, structuralType)
                {
                    LevelId = level?.Id ?? ElementId.InvalidElementId,
                    HostId = host?.Id ?? ElementId.InvalidElementId,
                };
                instance.DefineParameter(BuiltInParameter.INSTANCE_LENGTH_PARAM, StorageType.Double, height, true);
                AddCommonInstanceParameters(document, instance);
                return document.AddElement(instance);
            });
        }

        /// <summary>A bar type: its diameter and bend diameters.</summary>
        public static RebarBarType AddRebarBarType(Document document, string name, double diameter, double standardBendDiameter,
            double stirrupTieBendDiameter) =>
            document.Setup(() => document.AddElement(new RebarBarType(name, diameter, standardBendDiameter, stirrupTieBendDiameter)));

        /// <summary>A hook type for the bars of the style.</summary>
        public static RebarHookType AddRebarHookType(Document document, string name, RebarStyle style) =>
            document.Setup(() => document.AddElement(new RebarHookType(name, style)));

        /// <summary>A loaded rebar shape (its form unknown to the stand-in: bars made from curves get shapes of their own form).</summary>
        public static RebarShape AddRebarShape(Document document, string name, RebarStyle style) =>
            document.Setup(() => document.AddElement(new RebarShape(name, style, null)));

        public static RebarCoverType AddRebarCoverType(Document document, string name, double coverDistance) =>
            document.Setup(() => document.AddElement(new RebarCoverType(name, coverDistance)));

        /// <summary>Adds an element made elsewhere (e.g. by another part of the stand-in) to the document.</summary>
        public static T AddElement<T>(Document document, T element) where T : Element =>
            document.Setup(() => document.AddElement(element));

        /// <summary>Sets a built-in parameter of the element, adding it when the element does not have it (the value's type gives its storage).</summary>
        public static void SetParameter(Element element, BuiltInParameter parameter, object value) =>
            element.Document.Setup(() =>
            {
                if (element.get_Parameter(parameter) == null) element.DefineParameter(parameter, Element.StorageTypeOf(value), value);
                else element.SetParameterValueInternal(parameter, value);
                element.OnParameterChanged(Element.ParameterKey(parameter));
                return element;
            });

        /// <summary>Sets a named parameter of the element, adding it when the element does not have it.</summary>
        public static void SetParameter(Element element, string name, object value) =>
            element.Document.Setup(() =>
            {
                var slot = element.GetSlot(Element.ParameterKey(name));
                element.DefineParameter(name, slot?.StorageType ?? Element.StorageTypeOf(value), value, slot?.IsReadOnly ?? false);
                element.OnParameterChanged(Element.ParameterKey(name));
                return element;
            });

        /// <summary>A b × h rectangle centred on the origin (b along X, h along Y), counterclockwise.</summary>
        public static CurveLoop RectangleProfile(double b, double h) =>
            PolygonProfile(new XYZ(-b / 2, -h / 2, 0), new XYZ(b / 2, -h / 2, 0), new XYZ(b / 2, h / 2, 0), new XYZ(-b / 2, h / 2, 0));

        /// <summary>The closed polygon through the points (taken in the XY plane), e.g. an L or T section.</summary>
        public static CurveLoop PolygonProfile(params XYZ[] points)
        {
            if (points == null || points.Length < 3) throw new ArgumentException("A polygon needs three points or more.", nameof(points));
            var flat = points.Select(p => new XYZ(p.X, p.Y, 0.0)).ToList();
            var loop = new CurveLoop();
            for (var i = 0; i < flat.Count; i++) loop.Append(Line.CreateBound(flat[i], flat[(i + 1) % flat.Count]));
            return loop;
        }

        private static void AddCommonInstanceParameters(Document document, FamilyInstance instance)
        {
            var cover = document.Elements.OfType<RebarCoverType>().FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
            instance.DefineParameter(BuiltInParameter.ALL_MODEL_MARK, StorageType.String, string.Empty);
            instance.DefineParameter(BuiltInParameter.CLEAR_COVER_TOP, StorageType.ElementId, cover);
            instance.DefineParameter(BuiltInParameter.CLEAR_COVER_BOTTOM, StorageType.ElementId, cover);
            instance.DefineParameter(BuiltInParameter.CLEAR_COVER_OTHER, StorageType.ElementId, cover);
        }
    }
}
