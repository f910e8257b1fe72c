/*
 * Extension methods that give Revit API objects shorter helpers: element deletion, category tests,
 * parameter lookup, bounding-box intersection checks, per-view graphic overrides, and reading or
 * writing values in Extensible Storage. The storage helpers share a private schema builder that
 * reads attributes on a caller-supplied type and reuses any schema already registered under the
 * same GUID. Family, symbol and instance helpers collect family symbols, pick physical MEP
 * connectors by distance, and walk connected curves. During that walk, a shared route stack is
 * pushed before each step and popped after it. Writes can run inside the document's Transaction
 * helper or, when the flag is off, in a transaction the caller already holds.
 */
using static Autodesk.Revit.DB.BuiltInCategory;

namespace Braletor.Goujianwu.Revit.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.ExtensibleStorage;
    using Internal;
    using Options;

    public static class ElementExtensions
    {

        #region Common

        /// <summary>
        /// 删除一个Element
        /// </summary>
        public static void Delete(this Element element)
        {
            // Deletes by id through the owning document, so the element must belong to an open,
            // modifiable document.
            element.Document.Delete(element.Id);
        }

        public static BuiltInCategory GetBuiltInCategory(this Element element)
        {
            // Casts the category's integer id directly to the enum, so the value matches the OST_*
            // constants the Is* checks below compare against.
            return (BuiltInCategory)element.Category.Id.IntegerValue;
        }

        /// <summary>
        /// 根据本身的族型找到他的族类型
        /// </summary>
        public static ElementType GetElementType(this Element element)
        {
            // Looks up the type id in the same document; the "as" cast returns null rather than
            // throwing when the result is not an ElementType.
            return element.Document.GetElement(element.GetTypeId()) as ElementType;
        }

        /// <summary>
        /// 获取元素参数
        /// </summary>
        public static Parameter GetParameter(this Element element, string paraName)
        {
            return element.get_Parameter(paraName);
        }

        public static Parameter GetParameter(this Element element, int builtInParameterIdValue)
        {
            // Lets callers pass a raw integer id; any value is accepted by the cast, and only the
            // INVALID value is filtered out before the lookup.
            var builtInParameter = (BuiltInParameter)builtInParameterIdValue;
            if (builtInParameter == BuiltInParameter.INVALID)
            {
                return null;
            }

            return element.get_Parameter(builtInParameter);
        }

        #endregion

        /// <summary>
        /// 查找两个 Element 是否有相交的部分。
        /// </summary>
        public static bool IsIntersectedWith(this Element element, Element another)
        {
            // A missing element on either side counts as not intersecting instead of raising an
            // error.
            if (element == null || another == null) return false;
            var document = element.Document;
            // Uses the box as seen in the active view, so the result depends on which view is
            // active.
            var boundingBox = element.get_BoundingBox(document.ActiveView);
            // The box gives a cheap first filter; the element-intersects filter then checks real
            // solid geometry only on the remaining candidates.
            var outline = new Outline(boundingBox.Min, boundingBox.Max);
            return new FilteredElementCollector(document)
                .WherePasses(new BoundingBoxIntersectsFilter(outline))
                .WherePasses(new ElementIntersectsElementFilter(element))
                .ToElements().Any(e => e.Id.Equals(another.Id));
        }

        public static bool IsBeam(this Element element)
        {
            return element.GetBuiltInCategory() == OST_StructuralFraming;
        }

        public static bool IsCeiling(this Element element)
        {
            return element.GetBuiltInCategory() == OST_Ceilings;
        }

        public static bool IsFloor(this Element element)
        {
            return element.GetBuiltInCategory() == OST_Floors;
        }

        public static bool IsRoof(this Element element)
        {
            return element.GetBuiltInCategory() == OST_Roofs;
        }

        public static bool IsRoofSoffit(this Element element)
        {
            return element.GetBuiltInCategory() == OST_RoofSoffit;
        }

        public static bool IsWall(this Element element)
        {
            return element.GetBuiltInCategory() == OST_Walls;
        }

        /// <summary>
        /// 从Element的 ExtensibleStorage 数据域中读取用户定义的数据。
        /// </summary>
        /// <typeparam name="TSchema">包含对schema字段特性描述的类型。</typeparam>
        /// <typeparam name="TField">期望返回的数据类型。它必须和schema中该字段的数据类型一致。</typeparam>
        /// <param name="element">数据存储的目标元素。</param>
        /// <param name="fieldName">用于存储数据字段的名称。</param>
        /// <returns>返回一个用户定义的数据。如果目标域不在该元素上或未曾写入数据，则返回<c>NULL</c>。</returns>
        public static TField ReadData<TSchema, TField>(this Element element, string fieldName) where TField : class
        {
            try
            {
                // If TSchema has no usable schema attribute, GetSchema returns null, the next call
                // throws, and the catch below turns that into null.
                var schema = GetSchema(typeof(TSchema));
                var field = schema.GetField(fieldName);
                var entity = element.GetEntity(schema);
                // An invalid entity means nothing has been written to this schema on the element,
                // so null is returned instead of reading a field.
                return entity.IsValid() ? entity.Get<TField>(field) : null;
            }
            catch (Exception exception)
            {
                // Any failure, such as an unknown field name or a TField that differs from the
                // field type, is written to the console and shown to the caller only as null.
                Console.WriteLine(exception);
                return null;
            }
        }

        /// <summary>
        /// 把用户定义的数据写入到Element的 ExtensibleStorage 数据域中。
        /// </summary>
        /// <typeparam name="TSchema">用于表述Element 数据域的schema类型。</typeparam>
        /// <typeparam name="TField">要写入数据字段的数据类型。</typeparam>
        /// <param name="element">数据存储的目标元素。</param>
        /// <param name="fieldName">存储数据字段的名称。</param>
        /// <param name="data">要向该元素写入的数据。</param>
        /// <param name="withTransaction">一个指定是否应为此操作启用Transaction的标志。</param>
        /// <returns>如果成功写入数据，则为 true，否则为 false。</returns>
        public static bool WriteData<TSchema, TField>(this Element element, string fieldName, TField data, bool withTransaction = true)
            where TField : class
        {
            try
            {
                // The whole read-modify-write runs through the document's Transaction helper;
                // options are passed only when withTransaction is true, otherwise null.
                return element.Document.Transaction(() =>
                    {
                        var schema = GetSchema(typeof(TSchema));
                        var entity = element.GetEntity(schema);
                        var valid = entity.IsValid();
                        // The first write to an element has no valid entity yet, so a fresh one is
                        // created for the schema.
                        if (!valid)
                        {
                            entity = new Entity(schema);
                        }
                        var field = schema.GetField(fieldName);
                        // Setting the field only changes the in-memory entity; SetEntity below is
                        // what stores it on the element.
                        entity.Set(field, data);
                        element.SetEntity(entity);
                        return true;
                    },
                    withTransaction ? new TransactionOptions("Write entity") : null);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                // Failures are logged and reported as false, so callers must check the return
                // value.
                return false;
            }
        }

        #region Extensible Storage

        private static IDictionary<string, Type> Fields(Type type)
        {
            // Each public property contributes at most its first GoujianwuEntityAttribute
            // (inherited ones included); properties without it are dropped. Two attributes with
            // the same FieldName make ToDictionary throw ArgumentException.
            return
                type.GetProperties()
                    .Select(property =>
                        property.GetCustomAttributes(typeof(GoujianwuEntityAttribute), true)
                            .Cast<GoujianwuEntityAttribute>().FirstOrDefault())
                    .Where(attr => attr != null)
                    .ToDictionary(attr => attr.FieldName, attr => attr.DataType);
        }

        private static Schema GetSchema(Type type)
        {
            try
            {
                var schemaAttr =
                    type.GetCustomAttributes(typeof(GoujianwuSchemaAttribute), false)
                        .Cast<GoujianwuSchemaAttribute>()
                        .FirstOrDefault();
                // A type without the attribute, or with an empty SchemaId, yields null rather than
                // an exception.
                if (string.IsNullOrEmpty(schemaAttr?.SchemaId))
                {
                    return null;
                }

                var guid = new Guid(schemaAttr.SchemaId);
                // A schema can be built only once per GUID in a session, so an already registered
                // schema is reused and its field set is not rebuilt from the type.
                var schema = Schema.Lookup(guid);
                if (schema != null)
                    return schema;

                var builder = new SchemaBuilder(guid);
                builder.SetReadAccessLevel(AccessLevel.Public);
                // Anyone can read the data, but writing is limited to the vendor id set on the
                // next line.
                builder.SetWriteAccessLevel(AccessLevel.Vendor);
                builder.SetVendorId("SOLBEVIO");
                // The schema name comes from the CLR type name, so renaming the type only affects
                // schemas built after the rename.
                builder.SetSchemaName(type.Name);

                // One simple field is added per attribute, using the attribute's FieldName and
                // DataType; e.g. a property marked with field "Tag" of type string becomes a
                // string field "Tag".
                Fields(type).ToList().ForEach(f => builder.AddSimpleField(f.Key, f.Value));
                schema = builder.Finish();
                return schema;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                // Unlike the public read and write helpers, this method rethrows after logging, so
                // the error reaches their own catch blocks.
                throw;
            }
        }

        #endregion

        #region Element Override Extensions

        /// <summary>
        /// 根据传入的 OverrideGraphicSettings 设置element元素在当前视图下的显示细节。
        /// </summary>
        public static void SetOverrides(this Element element, OverrideGraphicSettings settings)
        {
            if (settings == null)
            {
                // A null settings object is ignored rather than clearing existing overrides.
                return;
            }
            // The override is applied only in the active view; if there is none, the call does
            // nothing.
            element.Document.ActiveView?.SetElementOverrides(element.Id, settings);
        }

        public static OverrideGraphicSettings GetOverrides(this Element element)
        {
            // Returns null when the document has no active view.
            return element.Document.ActiveView?.GetElementOverrides(element.Id);
        }

        #endregion
    }

    public static class ElementIdExtensions
    {

        /// <summary>
        /// 用ElementId去Revit的Document获取Element
        /// </summary>
        public static Element ToElement(this ElementId id, Document document)
        {
            return document.GetElement(id);
        }

        /// <summary>
        /// 用ElementId去Revit的Document获取Element
        /// </summary>
        public static T ToElement<T>(this ElementId id, Document document) where T : Element
        {
            // Returns null both when the id is not found and when the element is not a T.
            return document.GetElement(id) as T;
        }
    }

    public static class FamilyExtensions
    {
        public static ElementId GetCategoryId(this Family family)
        {
            // The category is taken from the first symbol found; a family with no symbols gives
            // null.
            return family.GetFamilySymbols().FirstOrDefault()?.Category?.Id;
        }

        /// <summary>
        /// 根据Family获得全部fs
        /// </summary>
        public static IEnumerable<FamilySymbol> GetFamilySymbols(this Family family)
        {
            // Scans every FamilySymbol in the document and keeps those whose family id matches;
            // the query runs lazily each time the result is enumerated.
            return
                new FilteredElementCollector(family.Document)
                    .OfClass(typeof(FamilySymbol))
                    .Cast<FamilySymbol>()
                    .Where(symbol => symbol.Family.Id.Equals(family.Id));
        }

        public static Category GetFamilyCategory(this Family family)
        {
            // Null-safe variant: a null family yields null, while GetCategory below dereferences
            // directly.
            return family?.FamilyCategory;
        }

        /// <summary>
        /// 获取一个族所属的类别。
        /// </summary>
        public static Category GetCategory(this Family family)
        {
            return family.FamilyCategory;
        }
    }

    public static class FamilyInstanceExtensions
    {
        public static Connector GetConnectorClosestToPoint(this FamilyInstance instance, XYZ point)
        {
            // Maps each physical connector to its distance from the point and keeps the smaller
            // pair. On a tie the earlier connector stays, e.g. distances 3, 1, 1 return the second
            // connector. With no physical connectors Aggregate throws InvalidOperationException.
            return instance.GetPhysicalConnectors()
                .ToDictionary(connector => connector, connector => point.DistanceTo(connector.Origin))
                .Aggregate((selected, next) => selected.Value > next.Value ? next : selected)
                .Key;
        }

        public static Connector GetConnectorFarthestToPoint(this FamilyInstance instance, XYZ point)
        {
            // Same scan as the closest search with the comparison reversed; ties also keep the
            // earlier connector, and an empty set throws.
            return instance.GetPhysicalConnectors()
                .ToDictionary(connector => connector, connector => point.DistanceTo(connector.Origin))
                .Aggregate((selected, next) => selected.Value < next.Value ? next : selected)
                .Key;
        }

        /// <summary>
        /// 获取这个MEP族的所有各向的连接件
        /// </summary>
        public static IEnumerable<Connector> GetConnectors(this FamilyInstance instance)
        {
            // Goes through MEPModel, so it applies to MEP family instances that have a connector
            // manager.
            return instance.MEPModel.ConnectorManager.Connectors.OfType<Connector>();
        }

        /// <summary>
        /// 获取这个MEP族的所有物理连接件
        /// </summary>
        public static IEnumerable<Connector> GetPhysicalConnectors(this FamilyInstance instance)
        {
            return instance.GetConnectors().Where(c => c.IsPhysical());
        }

        /// <summary>
        /// 获取这个MEP族的所有满足条件的物理连接件
        /// </summary>
        public static IEnumerable<Connector> GetPhysicalConnectors(this FamilyInstance instance, Func<Connector, bool> selector)
        {
            // A null selector keeps every physical connector.
            return instance.GetPhysicalConnectors().Where(connector => selector?.Invoke(connector) ?? true);
        }

        /// <summary>
        /// 获取与此实例相连接的所有指定类型的MEPCurve。
        /// </summary>
        /// <typeparam name="T">指定的类型。</typeparam>
        /// <param name="instance">拥有连接管线的元素。</param>
        /// <param name="options">可选配置项。</param>
        /// <param name="context">用于保存搜索结果的容器。</param>
        internal static void GetConnectedCurves<T>(this FamilyInstance instance,
            SearchConnectedMEPCurveOptions<T> options, SearchConnectedMEPCurveContext<T> context) where T : MEPCurve
        {
            // Missing options fall back to defaults so the recursive search always has settings.
            options = options ?? new SearchConnectedMEPCurveOptions<T>();
            instance.GetConnectors()
                .Where(connector => connector.IsPhysical())
                .Select(connector => connector.GetCoupledConnector())
                .Where(connector => connector != null)
                .ToList()
                .ForEach(connector =>
                {
                    // The top of the route is the element the walk just came from; skipping a
                    // connector owned by it stops the search from bouncing straight back along the
                    // same link.
                    if (context.Route.Count > 0 && context.Route.Peek().Id == connector.Owner.Id)
                    {
                        return;
                    }
                    // The push and the pop around the recursive call keep the route equal to the
                    // current path; if they became unbalanced, the back-link check above would
                    // compare against the wrong element.
                    context.Route.Push(instance);
                    connector.GetConnectedCurves(options, context);
                    context.Route.Pop();
                });
        }

        /// <summary>
        /// 获取装配的基线。
        /// </summary>
        /// <typeparam name="TCurve">想要返回的元素的实质类型。</typeparam>
        /// <param name="familyInstance">需要查询的装配实例。</param>
        /// <returns>返回目标类型的基线。如果类型不匹配则返回 <c>NULL</c>。</returns>
        public static TCurve GetBaseCurve<TCurve>(this FamilyInstance familyInstance) where TCurve : Curve
        {
            return familyInstance.GetBaseCurve() as TCurve;
        }

        /// <summary>
        /// 获取装配的基线。
        /// </summary>
        /// <param name="familyInstance">需要查询的装配实例。</param>
        /// <returns>返回基线。</returns>
        public static Curve GetBaseCurve(this FamilyInstance familyInstance)
        {
            // Point-based instances have no LocationCurve, so they give null.
            return (familyInstance.Location as LocationCurve)?.Curve;
        }

        /// <summary>
        /// 重设装配的基线，使之与指定的线性衔接。
        /// </summary>
        /// <param name="familyInstance">需要修改的目标。</param>
        /// <param name="baseLine">想要衔接至的目标线性。</param>
        /// <returns>返回修改后的装配。</returns>
        public static FamilyInstance SetBaseCurve(this FamilyInstance familyInstance, Line baseLine)
        {
            // Instances without a curve location, or a null instance, are returned unchanged.
            if (familyInstance?.Location is LocationCurve curve)
            {
                curve.Curve = baseLine;
            }
            return familyInstance;
        }
    }

    public static class FamilySymbolExtensions
    {
        /// <summary>
        /// 确保族类型存在，如果不存在则对其进行激活。
        /// </summary>
        public static FamilySymbol EnsureAvailability(this FamilySymbol familySymbol, bool transaction = true)
        {
            // Already active symbols return at once, so no transaction is opened for them.
            if (familySymbol.IsActive)
            {
                return familySymbol;
            }
            if (transaction)
            {
                // Activation changes the model, so by default it is wrapped in the document's
                // Transaction helper.
                return familySymbol.Document.Transaction(() =>
                {
                    familySymbol.Activate();
                    return familySymbol;
                }, new TransactionOptions("Activate Family Symbol"));
            }
            // With transaction set to false, activation runs directly and relies on a transaction
            // the caller has already opened.
            familySymbol.Activate();
            return familySymbol;
        }
    }
}
