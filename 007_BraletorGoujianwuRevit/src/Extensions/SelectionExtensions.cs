/*
 * Wraps Revit's interactive Selection with helpers to pick one element or a run of elements
 * through filters, to read or replace the current selection, and to pick an MEP curve that can
 * connect to a given one. Single picks go through SelectElement, which uses an allow-all filter in
 * place of null. Repeated picks go through SelectElements, which keeps prompting until the user
 * cancels. The category methods only pass a predefined filter on to these two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Braletor.Goujianwu.Revit.Options;
using Braletor.Goujianwu.Revit.SelectionFilters;
using DelegateElementSelectionFilter =
    Braletor.Goujianwu.Revit.SelectionFilters.DelegateElementSelectionFilter;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class SelectionExtensions
    {
        public static void ClearSelection(this Selection selection)
        {
            // Relies on SetSelectedElements treating null as an empty list.
            selection.SetSelectedElements(null);
        }

        public static IEnumerable<Element> GetSelectedElements(this Selection selection, Document document)
        {
            // Lazy: each id is resolved in the given document only when the result is enumerated.
            return selection.GetElementIds().Select(document.GetElement);
        }

        public static bool IsAnythingSelected(this Selection selection)
        {
            return selection.GetElementIds().Any();
        }

        public static ElementId SelectCableTray(this Selection selection, string promptText)
        {
            return selection.SelectElement(PredefinedSelectionFilters.CableTraySelectionFilter, promptText);
        }

        public static IEnumerable<ElementId> SelectCableTrays(this Selection selection, Func<int, string> textGenerator)
        {
            return selection.SelectElements(PredefinedSelectionFilters.CableTraySelectionFilter, textGenerator);
        }

        public static T SelectConnectableMEPCurve<T>(this Selection selection,
            T curve,
            MEPCurveConnectOptions options = null,
            string promptText = null)
            where T : MEPCurve
        {
            options = options ?? new MEPCurveConnectOptions();
            promptText = promptText ?? $"请选择一个{curve.GetTypeName()}";

            var document = curve.Document;

            // The filter admits any MEPCurve except the curve itself, so the cast to T gives null
            // when the picked curve is of a different type; what happens next then depends on
            // CanConnect.
            var id = selection.SelectElement(new DelegateElementSelectionFilter(e => e.Id != curve.Id && e is MEPCurve), promptText);
            var neighbour = document.GetElement(id) as T;

            if (curve.CanConnect(neighbour, options))
            {
                return neighbour;
            }

            // A pick that fails CanConnect ends in InvalidOperationException, not in a null
            // result.
            throw new InvalidOperationException("Connection between the two curves is not supported");
        }

        public static ElementId SelectDuct(this Selection selection, string promptText)
        {
            return selection.SelectElement(PredefinedSelectionFilters.DuctSelectionFilter, promptText);
        }

        public static IEnumerable<ElementId> SelectDucts(this Selection selection, Func<int, string> textGenerator)
        {
            return selection.SelectElements(PredefinedSelectionFilters.DuctSelectionFilter, textGenerator);
        }

        public static ElementId SelectElement(this Selection selection, ISelectionFilter filter,
            string promptText)
        {
            // PickObject throws OperationCanceledException when the user cancels; only
            // SelectElements catches it, and other callers receive it directly.
            return selection.PickObject(ObjectType.Element, filter ?? PredefinedSelectionFilters.AllowAllSelectionFilter, promptText)
                .ElementId;
        }

        public static T SelectElement<T>(this Selection selection, Document document, string promptText) where T : Element
        {
            // The class filter limits picks to elements of type T, so the cast normally succeeds.
            var id = selection.SelectElement(new ElementClassSelectionFilter<T>(), promptText);
            return document.GetElement(id) as T;
        }

        /// <summary>
        /// Being an iterator, this method prompts only as the caller enumerates: each MoveNext asks
        /// for one more pick, and enumerating the result a second time starts prompting again.
        /// </summary>
        public static IEnumerable<ElementId> SelectElements(this Selection selection, ISelectionFilter filter = null, Func<int, string> textGenerator=null)
        {
            // count is the 1-based number of the pick being requested, passed to textGenerator so
            // each prompt can differ.
            var count = 1;
            while (count > 0)
            {

                ElementId id;
                try
                {
                    id = selection.SelectElement(filter, textGenerator?.Invoke(count));
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    // Cancelling ends the sequence normally and keeps the ids already yielded. C#
                    // forbids yield inside a try that has a catch, which is why id is assigned
                    // inside the try and yielded after it.
                    yield break;
                }
                yield return id;
                count++;
            }
        }

        public static ElementId SelectPipe(this Selection selection, string promptText)
        {
            return selection.SelectElement(PredefinedSelectionFilters.PipeSelectionFilter, promptText);
        }

        public static IEnumerable<ElementId> SelectPipes(this Selection selection, Func<int, string> textGenerator)
        {
            return selection.SelectElements(PredefinedSelectionFilters.PipeSelectionFilter, textGenerator);
        }

        public static void SetSelectedElements(this Selection selection, IEnumerable<Element> elements)
        {
            // Clearing first makes this a full replacement of the selection; a null argument
            // leaves the selection empty.
            selection.Elements.Clear();
            elements?.ToList().ForEach(element => selection.Elements.Add(element));
        }
    }
}
