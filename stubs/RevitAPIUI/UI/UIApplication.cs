// Stand-in for the Revit API UI: the UI application and documents (active document and view, view activation and idling events).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Events;
using UIFrameworkServices;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Succeeded,
        Failed,
        Cancelled,
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    /// <summary>The UI state of one application session, shared by every UIApplication made over it.</summary>
    internal class UISession
    {
        private static readonly ConditionalWeakTable<Application, UISession> Sessions = new ConditionalWeakTable<Application, UISession>();

        public EventHandler<ViewActivatedEventArgs> ViewActivated;
        public EventHandler<IdlingEventArgs> Idling;
        public List<Tuple<string, RibbonPanel>> Panels { get; } = new List<Tuple<string, RibbonPanel>>();

        public static UISession Of(Application application) => Sessions.GetValue(application, a => new UISession());
    }

    /// <summary>A view over the application session; all UIApplications of one Application see the same documents and events.</summary>
    public class UIApplication
    {
        public UIApplication(Application application)
        {
            Application = application;
        }

        public Application Application { get; }

        public UIDocument ActiveUIDocument => Application.ActiveDocument is Document document ? new UIDocument(document) : null;

        /// <summary>There is no window, so the drawing area is empty.</summary>
        public Rectangle DrawingAreaExtents => new Rectangle(0, 0, 0, 0);

        public event EventHandler<ViewActivatedEventArgs> ViewActivated
        {
            add => UISession.Of(Application).ViewActivated += value;
            remove => UISession.Of(Application).ViewActivated -= value;
        }

        public event EventHandler<IdlingEventArgs> Idling
        {
            add => UISession.Of(Application).Idling += value;
            remove => UISession.Of(Application).Idling -= value;
        }

        /// <summary>Opens the file (raising DocumentOpened) and makes its view active (raising ViewActivated).</summary>
        public UIDocument OpenAndActivateDocument(string fileName)
        {
            var document = new UIDocument(Application.OpenDocumentFile(fileName));
            document.ActiveView = document.Document.ActiveView;
            return document;
        }

        /// <summary>Raises Idling once: the host's stand-in for Revit's idle loop.</summary>
        public void RaiseIdling() => UISession.Of(Application).Idling?.Invoke(this, new IdlingEventArgs());
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
        public Selection.Selection Selection => new Selection.Selection(Document);

        /// <summary>Setting it makes this document the active one and raises ViewActivated when the active view changes.</summary>
        public View ActiveView
        {
            get => Document.ActiveView;
            set
            {
                var application = Document.Application;
                var previous = application.ActiveDocument?.ActiveView;
                Document.ActiveView = value;
                application.ActiveDocument = Document;
                if (previous != value)
                {
                    UISession.Of(application).ViewActivated?.Invoke(new UIApplication(application), new ViewActivatedEventArgs(Document, previous, value));
                }
            }
        }

        public View GetActiveView() => ActiveView;

        public void ShowElements(ICollection<ElementId> elementIds)
        {
        }

        public void RefreshActiveView()
        {
        }

        /// <summary>
        /// Stands for a user placing one instance at the origin: while it runs the type selector shows the symbol,
        /// and the instance is added in a transaction of its own.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            if (familySymbol == null) throw new ArgumentNullException(nameof(familySymbol));
            var previousTypeId = TypeSelectorService.CurrentTypeId;
            TypeSelectorService.CurrentTypeId = familySymbol.Id.IntegerValue;
            try
            {
                using (var transaction = new Transaction(Document, "Place Component"))
                {
                    transaction.Start();
                    Document.Create.NewFamilyInstance(XYZ.Zero, familySymbol, null, StructuralType.NonStructural);
                    transaction.Commit();
                }
            }
            finally
            {
                TypeSelectorService.CurrentTypeId = previousTypeId;
            }
        }
    }

    public enum TaskDialogResult
    {
        Close,
    }

    public class TaskDialog
    {
        /// <summary>There is no screen: the dialog is written to the console and closed.</summary>
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            Console.WriteLine("[TaskDialog] " + title + ": " + mainInstruction);
            return TaskDialogResult.Close;
        }
    }
}
