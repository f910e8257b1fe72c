/*
 * Wraps Revit's JoinGeometryUtils to read, create, reorder and remove geometry joins around one
 * element while tracking which side cuts. GetJoinedElements splits an element's joined neighbours
 * into those that cut it and those it cuts. The out overload of UnJoinGeometry makes the same
 * split while removing the joins. JoinGeometry(element, cutting, cut) takes such lists and rejoins
 * each pair through the two-element overload, which also enforces the cutting order. Join and
 * unjoin calls modify the document, so they need an open transaction, and most methods swallow
 * exceptions, leaving outputs null or changes partly applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Extensions;

namespace Braletor.RalreNix.Commands.Utils
{
    /// <summary>
    /// 链接端线例程扩展类。
    /// </summary>
    public static class JoinGeometryUtilsExtension
    {
        /// <summary>
        /// 取得图元实例所连接的图元实例集合。
        /// </summary>
        /// <param name="element">图元实例。</param>
        /// <param name="cuttingElementsInJoin">图元实例的截割图元实现集合。</param>
        /// <param name="cutElementsInJoin">被图元实例截割的图元实现集合。</param>
        public static void GetJoinedElements(Element element, out IEnumerable<Element> cuttingElementsInJoin,
            out IEnumerable<Element> cutElementsInJoin)
        {
            // C# requires out parameters to be set on every path, including the early return and
            // the swallowed exception; callers therefore see null for both outputs in those cases.
            cuttingElementsInJoin = null;
            cutElementsInJoin = null;

            try
            {
                // 参数检查：元素是否有效。
                if (element == null)
                {
                    return;
                }

                // 取得所有被还管线连接到的图元实例的标识集合，将所链接的图元实例的图元实例集合按照是否截割当前图元实例分组。
                // 若存在已连接的图元实例，则找出截割当前图元实例的图元实例集合及被截割的图元实例集合。
                var document = element.Document;
                // Grouping by IsCuttingElementInJoin(joined, element) gives at most two groups:
                // key true holds neighbours that cut this element, and key false holds those it
                // cuts. For example, a wall cut by a floor and cutting a column yields {true:
                // floor} and {false: column}.
                var groups =
                    JoinGeometryUtils.GetJoinedElements(document, element)
                        ?.Select(id => document.GetElement(id))
                        .GroupBy(joinedElement =>
                            JoinGeometryUtils.IsCuttingElementInJoin(document, joinedElement, element))
                        .ToList();
                // FirstOrDefault gives null for a missing group, so an element that only cuts
                // others gets null, not an empty sequence, for cuttingElementsInJoin. Callers must
                // null-check both outputs.
                cuttingElementsInJoin = groups?.FirstOrDefault(group => group.Key);
                cutElementsInJoin = groups?.FirstOrDefault(group => !group.Key);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 链接端线。
        /// </summary>
        /// <param name="element">图元实例。</param>
        /// <param name="cuttingElementsInJoin">截割图元实例的图元实例集合。</param>
        /// <param name="cutElementsInJoin">被图元实例截割的图元实例集合。</param>
        /// <param name="checkIntersectionBefore">是否在端线相通之前首先检测图元是否相交。</param>
        public static void JoinGeometry(Element element, IEnumerable<Element> cuttingElementsInJoin,
            IEnumerable<Element> cutElementsInJoin, bool checkIntersectionBefore)
        {
            try
            {
                // 参数检查：元素是否有效。
                if (element == null)
                {
                    return;
                }

                // 分析图元之间的相交性并链接端线。
                if (cuttingElementsInJoin != null)
                {
                    // Null and deleted entries are skipped, and each remaining neighbour goes to
                    // the pair overload as the cutter with element as the cut one. This restores
                    // the direction recorded by GetJoinedElements or UnJoinGeometry.
                    cuttingElementsInJoin
                        .Where(e => e != null && e.IsValidObject)
                        .ToList().ForEach(cuttingElement => JoinGeometry(cuttingElement, element, checkIntersectionBefore));
                }

                if (cutElementsInJoin != null)
                {
                    // Here the roles flip: element cuts each listed neighbour.
                    cutElementsInJoin
                        .Where(e => e != null && e.IsValidObject)
                        .ToList().ForEach(cutElement => JoinGeometry(element, cutElement, checkIntersectionBefore));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 链接图元实例的端线。
        /// </summary>
        /// <param name="cuttingElement">截割图元的图元实例。</param>
        /// <param name="cutElement">被图元截割的图元实例。</param>
        /// <param name="checkIntersectionBefore">是否在端线相通之前首先检测图元是否相交。</param>
        public static void JoinGeometry(Element cuttingElement, Element cutElement, bool checkIntersectionBefore)
        {
            try
            {
                // 参数检查：图元实例是否有效；图元实例是否已经连接。
                if (cuttingElement == null || cutElement == null)
                {
                    return;
                }

                if (!cuttingElement.IsValidObject || !cutElement.IsValidObject)
                {
                    return;
                }

                // 检查图元实例间的关系，若图元实例还未连接，则连接之。
                var document = cuttingElement.Document;
                // An existing join is left as it is, and only unjoined pairs are joined. With
                // checkIntersectionBefore set, a pair is joined only when the IsIntersectedWith
                // extension reports contact, so a non-touching pair stays unjoined.
                if (!JoinGeometryUtils.AreElementsJoined(document, cuttingElement, cutElement))
                {
                    if (checkIntersectionBefore)
                    {
                        if (cuttingElement.IsIntersectedWith(cutElement))
                        {
                            JoinGeometryUtils.JoinGeometry(document, cuttingElement, cutElement);
                        }
                    }
                    else
                    {
                        JoinGeometryUtils.JoinGeometry(document, cuttingElement, cutElement);
                    }

                    // Regenerate runs after any join attempt, even when the intersection check
                    // skipped the join, so that the join-state queries below read an updated
                    // model.
                    document.Regenerate();
                }

                // 检查图元实例的截割关系。
                if (JoinGeometryUtils.AreElementsJoined(document, cuttingElement, cutElement) &&
                    JoinGeometryUtils.IsCuttingElementInJoin(document, cutElement, cuttingElement))
                {
                    // This is reached when the pair is joined but cutElement is currently the
                    // cutter, whether from the join just made or from an older one. Switching
                    // makes cuttingElement cut cutElement, as the parameter names require. An
                    // unjoined pair fails the first test and is left alone.
                    JoinGeometryUtils.SwitchJoinOrder(document, cutElement, cuttingElement);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 断开图元之间连接的端线。
        /// </summary>
        /// <param name="element">图元实例。</param>
        public static void UnJoinGeometry(Element element)
        {
            try
            {
                // 参数检查：元素是否有效。
                if (element == null)
                {
                    return;
                }

                // 取得所有被还管线连接到的图元实例的标识集合。
                // 若存在已连接的图元实例，则分别与当前图元实例分别解连截割关系和连接关系。
                var document = element.Document;
                // GetJoinedElements yields ids; a null result ends the method with nothing
                // changed.
                var idList = JoinGeometryUtils.GetJoinedElements(document, element);
                if (idList == null)
                {
                    return;
                }

                // The two branches pass the pair in opposite orders depending on which side cuts.
                // ToList resolves every id to an element before any unjoin runs. If one unjoin
                // throws, the catch ends the loop, leaving earlier pairs unjoined and later ones
                // still joined.
                idList.Select(id => document.GetElement(id)).ToList().ForEach(joinedElement =>
                {
                    if (JoinGeometryUtils.IsCuttingElementInJoin(document, joinedElement, element))
                    {
                        JoinGeometryUtils.UnjoinGeometry(document, element, joinedElement);
                    }
                    else
                    {
                        JoinGeometryUtils.UnjoinGeometry(document, joinedElement, element);
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 断开图元之间连接的端线。
        /// </summary>
        /// <param name="element">图元实例。</param>
        /// <param name="cuttingElementsInJoin">已经连接的截割图元实例的集合。</param>
        /// <param name="cutElementsInJoin">已经連接的被截割图元实例的集合。</param>
        public static void UnJoinGeometry(Element element, out IEnumerable<Element> cuttingElementsInJoin,
            out IEnumerable<Element> cutElementsInJoin)
        {
            cuttingElementsInJoin = null;
            cutElementsInJoin = null;

            try
            {
                // 参数检查：元素是否有效。
                if (element == null)
                {
                    return;
                }

                // 取得所有被还管线连接到的图元实例的标识集合。
                // 若存在已连接的图元实例，则分别与当前图元实例分别解连截割关系和连接关系。
                var document = element.Document;
                // The lists collect neighbours by cutting direction as they are unjoined, so the
                // outputs describe the joins that existed before this call. Passed to
                // JoinGeometry(element, cutting, cut), they rebuild those joins with the same cut
                // order.
                var cuttingElementsInJoinList = new List<Element>();
                var cutElementsInJoinList = new List<Element>();
                // An exception midway lands in the catch and leaves both outputs null, even though
                // pairs handled before it are already unjoined.
                JoinGeometryUtils
                    .GetJoinedElements(document, element)
                    .Select(id => document.GetElement(id))
                    .ToList()
                    .ForEach(joinedElement =>
                    {
                        if (JoinGeometryUtils.IsCuttingElementInJoin(document, joinedElement, element))
                        {
                            cuttingElementsInJoinList.Add(joinedElement);
                            JoinGeometryUtils.UnjoinGeometry(document, element, joinedElement);
                        }
                        else
                        {
                            cutElementsInJoinList.Add(joinedElement);
                            JoinGeometryUtils.UnjoinGeometry(document, joinedElement, element);
                        }
                    });

                // The outputs are set only after every neighbour is processed. With no joined
                // neighbours they are empty lists, not the nulls GetJoinedElements gives in that
                // case.
                cuttingElementsInJoin = cuttingElementsInJoinList;
                cutElementsInJoin = cutElementsInJoinList;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 断开图元之间连接的端线。
        /// </summary>
        /// <param name="element">图元实例。</param>
        /// <param name="cuttingElementsInJoin">已经连接的截割图元实例的集合。</param>
        /// <param name="cutElementsInJoin">已经連接的被截割图元实例的集合。</param>
        public static void UnJoinGeometry(Element element, IEnumerable<Element> cuttingElementsInJoin,
            IEnumerable<Element> cutElementsInJoin)
        {
            try
            {
                // 参数检查：元素是否有效。
                if (element == null)
                {
                    return;
                }

                // 已连接的截割图元实例的集合。
                var document = element.Document;
                // Each pair is unjoined only if AreElementsJoined still reports it, so lists
                // captured earlier may safely hold pairs already unjoined. A null list is skipped
                // by the null-conditional operator.
                cuttingElementsInJoin
                    ?.ToList()
                    .ForEach(cuttingElement =>
                    {
                        if (JoinGeometryUtils.AreElementsJoined(document, element, cuttingElement))
                        {
                            JoinGeometryUtils.UnjoinGeometry(document, element, cuttingElement);
                        }
                    });

                // 已連接的被截割图元实例的集合。
                cutElementsInJoin
                    ?.ToList()
                    .ForEach(cutElement =>
                    {
                        // This is the same check for the elements that element cuts, with
                        // arguments in cut-then-cutter order.
                        if (JoinGeometryUtils.AreElementsJoined(document, cutElement, element))
                        {
                            JoinGeometryUtils.UnjoinGeometry(document, cutElement, element);
                        }
                    });
            }
            catch (Exception)
            {
            }
        }
    }
}
