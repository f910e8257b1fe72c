/*
 * Prompts the user to pick elements in the Revit UI. PickElementByClick temporarily highlights
 * preselected elements with blue solid-fill graphic overrides, asks for one element, and reapplies
 * the saved overrides in a finally block; each change runs in its own transaction through the
 * document's Transaction extension. PickElementsByRectangle forwards to whichever selection
 * overload matches the filter and prompt given. PickElementsWithinLinkInstance takes an enclosing
 * box pick and turns it into a deep 3D Outline through GetBoundingBoxFromPickedBox. It then maps
 * the outline's corners into the link instance's coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Revit.Options;
using Braletor.RalreNix.Commands.Extensions;
using Color = Autodesk.Revit.DB.Color;

namespace Braletor.RalreNix.Commands.Utils
{
    /// <summary>
    /// Revit 图元相关例程。
    /// </summary>
    public static class RevitSelectionUtils
    {
        /// <summary>
        /// 提示用户在 Revit 界面中选择图元。
        /// </summary>
        /// <param name="uiDocument">用户界面中打开的文档对象。</param>
        /// <param name="selectionFilter">图元选取过滤器。</param>
        /// <param name="statusPrompt">拾取图元操作的提示信息。</param>
        /// <param name="preSelectedElements">预选的图元实例集合。</param>
        /// <returns>
        /// <para>选择的图元实例。</para>
        /// </returns>
        public static Element PickElementByClick(UIDocument uiDocument, ISelectionFilter selectionFilter,
            string statusPrompt, IList<Element> preSelectedElements)
        {
            if (uiDocument == null)
            {
                return null;
            }

            var document = uiDocument.Document;

            // 将预选的图元实例设置为高亮显示。
            var preSelectedElementsInfos =
                preSelectedElements
                    ?.Select(e => new Tuple<Element, OverrideGraphicSettings>(e, e.GetOverrides())).ToList();
            // The overrides captured just above, before anything changes, are what the finally
            // block reapplies, so each element returns to its look from before the pick.
            // Highlighting is skipped for a null or empty list.
            if (preSelectedElements?.Any() == true)
            {
                document.Transaction(() =>
                {
                    try
                    {
                        // 定义视图高亮颜色。
                        var highlightColor = new Color(0, 0, 255);
                        // First throws if the document has no solid fill pattern. The catch then
                        // ends highlighting silently, and the pick still goes ahead.
                        var highlightFillPatternId =
                            new FilteredElementCollector(document)
                                .OfClass(typeof(FillPatternElement))
                                .First(e =>
                                {
                                    var fillPatternElement = e as FillPatternElement;
                                    return (fillPatternElement != null && fillPatternElement.GetFillPattern().IsSolidFill);
                                }).Id;

                        // 为图元实例定义视图高亮效果。
                        preSelectedElements.ToList().ForEach(element =>
                        {
                            // Each override starts from the active view's current settings for the
                            // element, so existing overrides are kept and only 50 transparency,
                            // blue fill, the solid pattern and blue projection lines are layered
                            // on.
                            element.SetOverrides(
                                document.ActiveView?.GetElementOverrides(element.Id)
                                    .SetSurfaceTransparency(50)
                                    .SetFillColor(highlightColor)
                                    .SetFillPatternId(highlightFillPatternId)
                                    .SetProjectionLineColor(highlightColor));
                        });
                        uiDocument.RefreshActiveView();
                    }
                    catch (Exception)
                    {
                    }
                }, new TransactionOptions("highlight preSelectedElements"));
            }

            // 拾取图元实例
            var selection = uiDocument.Selection;
            var isSelectionFilterNotNull = selectionFilter != null;
            var isStatusPromptNotNullOrWhiteSpace = !string.IsNullOrWhiteSpace(statusPrompt);
            Element selectedElement;
            try
            {
                // The branches choose the PickObject overload matching what was supplied: filter
                // and prompt, filter only, prompt only, or neither. A whitespace-only prompt
                // counts as absent, and the returned Reference is resolved to an Element through
                // the document.
                selectedElement = (isSelectionFilterNotNull & isStatusPromptNotNullOrWhiteSpace)
                    ? document.GetElement(selection.PickObject(ObjectType.Element, selectionFilter, statusPrompt))
                    : isSelectionFilterNotNull
                        ? document.GetElement(selection.PickObject(ObjectType.Element, selectionFilter))
                        : isStatusPromptNotNullOrWhiteSpace
                            ? document.GetElement(selection.PickObject(ObjectType.Element, statusPrompt))
                            : document.GetElement(selection.PickObject(ObjectType.Element));
            }
            finally
            {
                // Restore runs whether PickObject returns or throws because the user cancels.
                if (preSelectedElementsInfos?.Any() == true)
                {
                    // Restoring uses the list captured before highlighting, so it still runs if
                    // the highlight step failed part way; elements that were never highlighted get
                    // their unchanged overrides back.
                    document.Transaction(() =>
                    {
                        try
                        {
                            preSelectedElementsInfos.ForEach(info => info.Item1.SetOverrides(info.Item2));
                            uiDocument.RefreshActiveView();
                        }
                        catch (Exception)
                        {
                        }
                    }, new TransactionOptions("restore appearance of preSelectedElements"));
                }
            }

            return selectedElement;
        }

        /// <summary>
        /// 提示用户选择图元。
        /// </summary>
        /// <param name="uiDocument">用户界面中打开的文档对象。</param>
        /// <param name="selectionFilter">图元选择过滤器。</param>
        /// <param name="statusPrompt">拾取图元操作的提示信息。</param>
        /// <returns>
        /// <para>选择的图元集合。</para>
        /// </returns>
        public static IList<Element> PickElementsByRectangle(UIDocument uiDocument,
            ISelectionFilter selectionFilter = null, string statusPrompt = null)
        {
            // 参数检查：用户界面中打开的文档对象是否为空。
            if (uiDocument == null)
            {
                return null;
            }

            var selection = uiDocument.Selection;
            var isSelectionFilterNotNull = selectionFilter != null;
            var isStatusPromptNotNullOrWhiteSpace = !string.IsNullOrWhiteSpace(statusPrompt);

            // Uses the same four-way overload choice as PickElementByClick. With no try block
            // here, a cancelled pick's exception reaches the caller, and null is returned only for
            // a missing uiDocument.
            return (isSelectionFilterNotNull & isStatusPromptNotNullOrWhiteSpace)
                ? selection.PickElementsByRectangle(selectionFilter, statusPrompt)
                : isSelectionFilterNotNull
                    ? selection.PickElementsByRectangle(selectionFilter)
                    : isStatusPromptNotNullOrWhiteSpace
                        ? selection.PickElementsByRectangle(statusPrompt)
                        : selection.PickElementsByRectangle();
        }

        /// <summary>
        /// 选择链接模型中的图元。
        /// </summary>
        /// <param name="uiDocument">用户界面中打开的文档对象。</param>
        /// <param name="revitLinkInstance">Revit 链接实例。</param>
        /// <param name="selectionFilter">图元选择过滤器。</param>
        /// <param name="statusPrompt">拾取图元操作的提示信息。</param>
        /// <returns></returns>
        public static IList<Element> PickElementsWithinLinkInstance(UIDocument uiDocument,
            RevitLinkInstance revitLinkInstance, ISelectionFilter selectionFilter = null, string statusPrompt = null)
        {
            // The list is created first so that every exit, including the caught exception,
            // returns a non-null list.
            var elements = new List<Element>();

            if (uiDocument == null || revitLinkInstance == null)
            {
                return elements;
            }

            try
            {
                // 获取选择的区域。
                var pickedBox = string.IsNullOrWhiteSpace(statusPrompt)
                    ? uiDocument.Selection.PickBox(PickBoxStyle.Enclosing)
                    : uiDocument.Selection.PickBox(PickBoxStyle.Enclosing, statusPrompt);
                // Min almost equal to Max means a click without a drag, so there is no area to
                // use.
                if (pickedBox == null || pickedBox.Min.IsAlmostEqualTo(pickedBox.Max))
                {
                    return elements;
                }

                // 依据得到的拾取区域构建包围盒，然后提取与包围盒相交的图元。
                var boundingBox2D = GetBoundingBoxFromPickedBox(pickedBox, uiDocument.ActiveView, 2000D);
                // The outline is built with depth 2000 along the view direction; an empty outline
                // ends the method.
                if (boundingBox2D.IsEmpty)
                {
                    return elements;
                }

                // The inverse of the link's total transform maps host-model points into the linked
                // document's own coordinate system.
                var transform = revitLinkInstance.GetTotalTransform().Inverse;
                var linkBoundingBox3D =
                    new Outline(transform.OfPoint(boundingBox2D.MinimumPoint),
                        transform.OfPoint(boundingBox2D.MaximumPoint));
            }
            catch (Exception)
            {
            }

            return elements;
        }

        /// <summary>
        /// 基于拾取的矩形框构建 3D 包围盒。
        /// </summary>
        /// <param name="pickedBox">拾取的矩形框。</param>
        /// <param name="view">视图。</param>
        /// <param name="depth">包围盒的长度。</param>
        /// <returns>
        /// <para>所构建的 3D 包围盒。</para>
        /// </returns>
        private static Outline GetBoundingBoxFromPickedBox(PickedBox pickedBox, View view, double depth = 2000D)
        {
            // 参数检查：拾取的矩形框 和／或 视图是否为 null。
            if (pickedBox == null || view == null)
            {
                return null;
            }

            try
            {
                // 依据往深处拾取的方向推算包围盒。
                var viewDirection = view.ViewDirection;
                var pickedBoxMin = pickedBox.Min;
                var pickedBoxMax = pickedBox.Max;
                // If the Min-to-Max diagonal points more than 90 degrees away from the view
                // direction, the corners are swapped so that the max corner lies further along the
                // view direction before the stretch.
                if ((pickedBox.Max - pickedBox.Min).AngleTo(viewDirection) > Math.PI / 2)
                {
                    var temp = pickedBoxMin;
                    pickedBoxMin = pickedBoxMax;
                    pickedBoxMax = temp;
                }

                // The stretch is asymmetric: min moves back by depth/2 and max forward by depth*2.
                // For example, in a plan with view direction (0,0,1), depth 2000 and corners
                // (0,0,0) and (10,5,0), the diagonal is at exactly 90 degrees, so there is no
                // swap; min becomes (0,0,-1000) and max becomes (10,5,4000).
                pickedBoxMin = pickedBoxMin.Subtract(viewDirection * depth / 2);
                pickedBoxMax = pickedBoxMax.Add(viewDirection * depth * 2);

                // 推算矩形三维包围盒的最小点和最大点。
                var min = new XYZ(Math.Min(pickedBoxMin.X, pickedBoxMax.X), Math.Min(pickedBoxMin.Y, pickedBoxMax.Y),
                    Math.Min(pickedBoxMin.Z, pickedBoxMax.Z));
                // Taking the per-axis min and max after the shift turns the two corners into a
                // valid axis-aligned Outline, even when the view direction has negative
                // components.
                var max = new XYZ(Math.Max(pickedBoxMin.X, pickedBoxMax.X), Math.Max(pickedBoxMin.Y, pickedBoxMax.Y),
                    Math.Max(pickedBoxMin.Z, pickedBoxMax.Z));

                // 处理面三个包围盒坐方向的长度均为 0 的情况，此时的包围盒深度简化为 2mm。
                var delta = max - min;
                // A zero delta, or one lying along a single axis as IsParalleledWith tests it,
                // leaves the outline flat in at least two directions. Only min is moved, so each
                // axis grows one-sidedly rather than around the pick.
                if (delta.IsZeroLength() || delta.IsParalleledWith(XYZ.BasisX) ||
                    delta.IsParalleledWith(XYZ.BasisY) || delta.IsParalleledWith(XYZ.BasisZ))
                {
                    var d = 2D.MillimeterToInternal();
                    min = min.Subtract(new XYZ(1D, 1D, 1D)*d);
                }

                // 返回拾取的包围盒对象。
                return new Outline(min, max);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
