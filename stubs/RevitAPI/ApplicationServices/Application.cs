// Stand-in for the Revit API: the application session (version, open documents, document events, library paths, shared parameter file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType
    {
        English_USA,
        Chinese_Simplified,
        Chinese_Traditional,
    }

    /// <summary>
    /// The host creates it (Revit's has no public constructor). Opening, creating, changing and closing documents
    /// raise the document events; <see cref="RaiseApplicationInitialized"/> is the host's to call once start-up is done.
    /// </summary>
    public class Application
    {
        private readonly List<Document> documents = new List<Document>();
        private IDictionary<string, string> libraryPaths = new Dictionary<string, string>();
        private int lastTemplateNumber;

        public Application(string versionNumber, LanguageType language = LanguageType.English_USA)
        {
            VersionNumber = versionNumber;
            Language = language;
        }

        public string VersionNumber { get; }
        public string VersionName => "Autodesk Revit " + VersionNumber;
        public LanguageType Language { get; }
        public string SharedParametersFilename { get; set; }

        /// <summary>The document of the active view; the UI stand-in sets it.</summary>
        internal Document ActiveDocument { get; set; }

        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;

        public void RaiseApplicationInitialized() => ApplicationInitialized?.Invoke(this, new ApplicationInitializedEventArgs());

        public IDictionary<string, string> GetLibraryPaths() => new Dictionary<string, string>(libraryPaths);
        public void SetLibraryPaths(IDictionary<string, string> paths) => libraryPaths = new Dictionary<string, string>(paths);

        /// <summary>Reads the groups and parameter definitions of <see cref="SharedParametersFilename"/>; null when there is no such file.</summary>
        public DefinitionFile OpenSharedParameterFile() => DefinitionFile.Read(SharedParametersFilename);

        public Document OpenDocumentFile(ModelPath modelPath, OpenOptions openOptions) => OpenDocumentFile(modelPath.Path);

        /// <summary>Opens an .rvt as a project document or an .rfa as a family document (of no types); the file's content is not read.</summary>
        public Document OpenDocumentFile(string fileName)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("The file does not exist.", fileName);
            var open = documents.FirstOrDefault(d => string.Equals(d.PathName, fileName, StringComparison.OrdinalIgnoreCase));
            if (open != null) return open;
            var isFamily = string.Equals(Path.GetExtension(fileName), ".rfa", StringComparison.OrdinalIgnoreCase);
            var document = AddDocument(new Document(this, fileName, Path.GetFileNameWithoutExtension(fileName), isFamily));
            DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(document));
            return document;
        }

        /// <summary>Creates a new, unsaved project template document.</summary>
        public Document NewProjectTemplateDocument(string templateFileName)
        {
            if (!File.Exists(templateFileName)) throw new FileNotFoundException("The template does not exist.", templateFileName);
            var document = AddDocument(new Document(this, "", "Project Template" + ++lastTemplateNumber, false) { SourcePath = templateFileName });
            DocumentCreated?.Invoke(this, new DocumentCreatedEventArgs(document));
            return document;
        }

        internal Document AddDocument(Document document)
        {
            lock (documents) documents.Add(document);
            return document;
        }

        internal void CloseDocument(Document document)
        {
            DocumentClosing?.Invoke(this, new DocumentClosingEventArgs(document));
            lock (documents) documents.Remove(document);
            if (ActiveDocument == document) ActiveDocument = null;
            DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(document.DocumentId));
        }

        internal void RaiseDocumentChanged(DocumentChangedEventArgs args) => DocumentChanged?.Invoke(this, args);
    }

    /// <summary>The application as an add-in sees it at start-up: the same session as <see cref="Application"/>.</summary>
    public class ControlledApplication
    {
        private readonly Application application;

        internal ControlledApplication(Application application)
        {
            this.application = application;
        }

        public string VersionNumber => application.VersionNumber;
        public string VersionName => application.VersionName;

        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized
        {
            add => application.ApplicationInitialized += value;
            remove => application.ApplicationInitialized -= value;
        }

        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened
        {
            add => application.DocumentOpened += value;
            remove => application.DocumentOpened -= value;
        }

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged
        {
            add => application.DocumentChanged += value;
            remove => application.DocumentChanged -= value;
        }
    }
}
