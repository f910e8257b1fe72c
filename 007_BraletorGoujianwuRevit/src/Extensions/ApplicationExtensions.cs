/*
 * Opens a Revit document file detached from its central model with worksets discarded, clearing
 * any read-only flag first, and logs failures and returns null instead of throwing.
 */
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using Braletor.Goujianwu.Tools.Logger.LogBroadcaster;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace  Braletor.Goujianwu.Revit.Extensions
{
    public static class ApplicationExtensions
    {
        /// <summary>
        /// On .NET Framework these attributes let the catch below also receive corrupted-state
        /// exceptions such as access violations.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public static Document OpenRevitDocument(this Application app, string documentPath)
        {
            try
            {
                var docFileInfo= new FileInfo(documentPath);
                if(docFileInfo.IsReadOnly)
                {
                    // Normal replaces every attribute, not only read-only.
                    File.SetAttributes(documentPath,FileAttributes.Normal);
                }
                var openOpts = new OpenOptions
                {
                    AllowOpeningLocalByWrongUser = true,
                    DetachFromCentralOption = DetachFromCentralOption.DetachAndDiscardWorksets
                };


                return app.OpenDocumentFile(new FilePath(documentPath), openOpts);
            }
            catch (Exception ex)
            {
                Broadcaster.Error(ex);
                // Callers must check for null.
                return null;
            }
        }
    }
}
