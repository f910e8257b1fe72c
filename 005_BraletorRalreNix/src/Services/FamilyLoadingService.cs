/*
 * Prepares a family placing task before loading. It decides whether the family symbol cache
 * already knows the wanted type, whether the family file needs a private temporary copy, or
 * whether the family must be renamed to avoid a name clash. PrepareLoading hands the task to
 * Recognize, which writes its decisions back into the task's symbol id, file path, family name and
 * type name. Tasks that already carry a valid family id are left unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Addin.Extensions;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.OS;

namespace Braletor.RalreNix.Services
{
    internal class FamilyLoadingService : LogObject, IFamilyLoadingService
    {
        private IFamilySymbolCache _familySymbolCache;

        private IFamilySymbolCache FamilySymbolCache =>
            _familySymbolCache ?? (_familySymbolCache = Container.GetService<IFamilySymbolCache>());

        public void PrepareLoading(FamilyPlacingTask task)
        {
            Recognize(task);
        }

        private static string PrepareTempPath(FamilyPlacingTask task, FileName rfaName)
        {
            // Builds temp\process id\content id\file name, collapsing the doubled backslash that
            // appears because GetTempPath already ends in a separator. The copy happens only when
            // the file is absent and the directory step reports success, but the path is returned
            // either way.
            var tempRfaFile = new FileInfo(string.Format("{0}\\{1}\\{2}\\{3}",
                Path.GetTempPath(), Process.GetCurrentProcess().Id, task.Content.Id.AsInt64(),
                rfaName.Name).Replace(@"\\", @"\"));
            if (!tempRfaFile.Exists && tempRfaFile.Directory.EnsureExist())
            {
                File.Copy(task.FamilyFilePath, tempRfaFile.FullName, true);
            }
            return tempRfaFile.FullName;
        }

        private void Recognize(FamilyPlacingTask task, int index = 0)
        {
            try
            {
                if (task.FamilyId == ElementId.InvalidElementId)
                {
                    var rfaName = new FileName(task.FamilyName);
                    // True when there are no type names or only one blank one; in that case the
                    // type name follows the family name when it is renamed.
                    bool familyIsUnique = (task.Content.FamilyTypes?.Length ?? 0) <= 1
                        && string.IsNullOrWhiteSpace(task.Content.FamilyTypes?.FirstOrDefault());
                    var contentId = task.Content?.ContentSourceId;
                    // Uses the content's source id when it is set and not the invalid id,
                    // otherwise the content's own id, so cache lookups key on the source content.
                    var contentSourceId = contentId != null && contentId.Value != null && contentId != EntityId.InvalidEntityId
                        ? contentId.AsInt64()
                        : (task.Content?.Id)?.AsInt64();
                    var typeId = FamilySymbolCache.GetFamilySymbolId(contentSourceId, task.FamilyTypeName);
                    if (typeId != null)
                    {
                        task.FamilySymbolId = new ElementId(typeId.Value);
                    }
                    else
                    {
                        if (FamilySymbolCache.HasGoujianwuFamily(contentSourceId, rfaName.NameWithoutExtension))
                        {
                            task.FamilyFilePath = PrepareTempPath(task, rfaName);
                        }
                        else
                        {
                            // A family with this name already exists, so the name gets a suffix
                            // and the task is examined again. Because index restarts at zero in
                            // each recursive call, Door.rfa becomes Door (1).rfa and, if that also
                            // exists, Door (1) (1).rfa.
                            if (FamilySymbolCache.HasFamily(rfaName.NameWithoutExtension))
                            {
                                rfaName.Name = $"{rfaName.NameWithoutExtension} ({++index}){rfaName.Extension}";
                                if (familyIsUnique)
                                {
                                    task.FamilyTypeName = rfaName.NameWithoutExtension;
                                }
                                task.FamilyName = rfaName.Name;
                                Recognize(task);
                            }
                            else
                            {
                                task.FamilyFilePath = PrepareTempPath(task, rfaName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, leaving any task fields already changed as they
                // are.
                Error(ex);
            }
        }
    }
}
