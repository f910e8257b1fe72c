/*
 * Checks a remote service for a newer version of the program and applies it in place. CheckUpgrade
 * fetches and caches the upgrade description and reports whether it applies, honoring a version
 * the user chose to ignore; Ignore records that choice in the registry. Upgrade runs a fixed
 * sequence: hand assemblies to CopyFileToRuntimeFolder, fetch and compare manifests, download
 * changed files into the upgrade folder, back up and swap them into the program folder, then write
 * the new version to the registry. These steps share the cached UpgradeEntity, LatestManifest and
 * the two file lists, so Ignore and Upgrade rely on CheckUpgrade having cached an entity first.
 * Progress runs from 0 to 1 through ProgressChanged, and UpgradeCompleted fires at the end whether
 * or not the upgrade succeeded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Entities.Business;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Entities.Upgrade;
using Braletor.Goujianwu.Core.Events;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Manifest;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using Braletor.Goujianwu.Tools.Text;
using Braletor.Goujianwu.Upgrade.Extensions;
using Braletor.Goujianwu.Upgrade.Logger;
using Braletor.Goujianwu.Upgrade.Windows;

namespace Braletor.Goujianwu.Upgrade
{
    public class UpgradeManager:RuntimeObject, IGoujianwuUpgrade
    {
        private IApplicationService _applicationService;

        internal UpgradeManager()
        {
        }

        /// <summary>
        /// Manifest entries to remove from the program folder; empty until AnalyzeUpgrades reads a
        /// remote manifest, and left as is if that manifest can't be read.
        /// </summary>
        private List<CargoFile> FilesToDelete { get; set; } = new List<CargoFile>();

        /// <summary>
        /// Manifest entries to download and swap in; DownloadUpgrades, DoUpgrade and
        /// RollBackUpgrade all walk this same list, and its Count sets their progress step size.
        /// </summary>
        private List<CargoFile> FilesToUpgrade { get; set; } = new List<CargoFile>();

        /// <summary>
        /// Resolves IApplicationService from Container on first use and caches it in
        /// _applicationService, so later calls reuse that instance.
        /// </summary>
        private IApplicationService ApplicationService => _applicationService ?? (_applicationService = Container.GetService<IApplicationService>());

        private bool HasUpgrade { get; set; }

        /// <summary>
        /// Remote manifest parsed by AnalyzeUpgrades, or null when it couldn't be fetched, parsed
        /// or validated; DoUpgrade returns false on null.
        /// </summary>
        private CargoManifest LatestManifest { get; set; }

        /// <summary>
        /// First non-null description returned by CheckUpgrade; later checks keep it rather than
        /// taking fresh data.
        /// </summary>
        private UpgradeEntity UpgradeEntity { get; set; }

        public async Task<UpgradeStatus> CheckUpgrade(Action<bool, UpgradeEntity> handleVersion)
        {
            var resultWrapper = await ApplicationService.CheckUpgrade();
            if (resultWrapper.Result == Result.Success)
            {
                // An already cached entity wins, so only the first successful call's data is used;
                // a null from the service with nothing cached yields Fail.
                UpgradeEntity = UpgradeEntity ?? resultWrapper.Data;

                if (UpgradeEntity == null)
                {
                    return UpgradeStatus.Fail;
                }

                // An upgrade counts only if the service reports one and its cloud version isn't
                // the stored ignored version, compared case-insensitively; e.g. cloud version
                // "2.1" with ignored "2.1" gives NoUpgrade.
                HasUpgrade = UpgradeEntity.HasUpgrade &&
                             !UpgradeEntity.CloudVersion.Equals(RegistryManager.Manager.IgnoreVersion, StringComparison.InvariantCultureIgnoreCase);

                Logger.Info(HasUpgrade ? "Upgrade detected!" : "No upgrade!");

                handleVersion?.Invoke(HasUpgrade, UpgradeEntity);

                // Any UpgradeType other than HotUpgrade maps to NormalUpgrade.
                return !HasUpgrade ? UpgradeStatus.NoUpgrade : UpgradeEntity.UpgradeType == UpgradeType.HotUpgrade ? UpgradeStatus.HotUpgrade : UpgradeStatus.NormalUpgrade;
            }
            else
            {
                return UpgradeStatus.Fail;
            }
        }

        /// <summary>
        /// Reads UpgradeEntity, so it needs a prior successful CheckUpgrade; once stored, that
        /// cloud version fails the HasUpgrade test on later checks.
        /// </summary>
        public void Ignore(Action complete)
        {
            RegistryManager.Manager.IgnoreVersion = UpgradeEntity.CloudVersion;
            Logger.Info("[Registry Written] Ignore Version-" + RegistryManager.Manager.IgnoreVersion);
            complete?.Invoke();
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Progress bands: 0.1 after copying assemblies, 0.2 after analysis, 0.2 to 0.7 during
        /// downloads, 0.7 to 0.9 while swapping files, and 1 once the registry is written. A failed
        /// stage stops the bands short but UpgradeCompleted is still raised.
        /// </summary>
        public void Upgrade()
        {
            Logger.Info("Upgrade Goujianwu");
            CopyAllAssemblies();

            OnProgressChanged(0.1);

            AnalyzeUpgrades();

            OnProgressChanged(0.2);

            Logger.Info("[Upgrade Files]");
            FilesToUpgrade.ForEach(f => Logger.Info(f.FileName));

            Logger.Info("[Delete Files]");
            FilesToDelete.ForEach(f => Logger.Info(f.FileName));

            // With no files to upgrade this still returns true, and DoUpgrade then decides from
            // LatestManifest and the upgrade folder.
            var downloaded = DownloadUpgrades();

            if (downloaded)
            {
                var result = DoUpgrade();

                if (result)
                {
                    // Captured before WriteRegistry runs and sent as old_version beside the cloud
                    // version as new_version.
                    var oldVersion = Runtime.GetGoujianwuVersion();
                    WriteRegistry();

                    OnProgressChanged(1);

                    var feedback = new FeedbackEntity()
                    {
                        Type = FeedbackType.Automation
                    }.SetHeader("old_version", oldVersion)
                        .SetHeader("new_version", UpgradeEntity.CloudVersion);

                    var task = ApplicationService.Feedback(feedback);

                    // With an Application running the feedback task is left to finish on its own;
                    // otherwise the call blocks until it completes.
                    if (System.Windows.Application.Current == null)
                    {
                        //If there is no UI
                        task.Wait();
                    }
                }
            }

            // Raised on every path, including failed downloads or swaps, so listeners can't tell
            // success from this event alone.
            OnUpgradeCompleted();
        }

        public event EventHandler UpgradeCompleted;

        /// <summary>
        /// Builds the manifest URL as host/version/manifest name, then rejects the whole manifest
        /// if any file name would resolve outside the program folder or the upgrade folder, since
        /// both paths are later built by plain concatenation with that name. Any download, parse or
        /// validation error is logged and leaves LatestManifest null.
        /// </summary>
        private void AnalyzeUpgrades()
        {
            using (var webClient = new WebClient())
            {
                try
                {
                    var manifestUri = UpgradeEntity.DownloadHost + "/" +
                                      UpgradeEntity.CloudVersion + "/" +
                                      CargoManifest.ManifestName;
                    var content = webClient.DownloadString(manifestUri);
                    LatestManifest = JsonHelper.Helper.Deserialize<CargoManifest>(content);

                    if (LatestManifest?.Files != null &&
                        LatestManifest.Files.Any(file => !IsInFolder(UpgradeRuntime.CurrentRuntime.ProgramPath, file.FileName) ||
                                                         !IsInFolder(UpgradeRuntime.CurrentRuntime.UpgradeFolder, file.FileName)))
                    {
                        throw new InvalidDataException("Manifest contains a file name outside the program folder");
                    }
                }
                catch (Exception e)
                {
                    Logger.Error($"[Fail To Get Remote Manifest]{e}");
                    LatestManifest = null;
                }
            }

            // The file lists keep their previous contents here, which are empty on a first run.
            if (LatestManifest == null) return;

            var currentManifest = CargoManifest.Read(UpgradeRuntime.CurrentRuntime.ManifestFile);

            // Without a local manifest every remote file is treated as new and nothing is deleted.
            if (currentManifest == null)
            {
                FilesToUpgrade = LatestManifest.Files.ToList();
                return;
            }

            // Upgrades entries that differ from the local manifest by CargoFile equality, plus any
            // listed file missing from the program folder, so a locally removed file comes back
            // even when both manifests agree.
            FilesToUpgrade =
                (from f in LatestManifest.Files.Except(currentManifest.Files)
                        .Union(LatestManifest.Files.Where(file => !File.Exists(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName)))
                    select f).ToList();

            // Deletes local entries whose name is absent from the remote manifest, matched
            // case-insensitively by name alone.
            FilesToDelete =
                (from f in currentManifest.Files
                    where !LatestManifest.Files.Any(file => file.FileName.Equals(f.FileName, StringComparison.InvariantCultureIgnoreCase))
                    select f).ToList();
        }

        /// <summary>
        /// Passes the bare name of each .dll and .exe under the program folder, subfolders
        /// included, to CopyFileToRuntimeFolder with overwrite on; a failure on one file is logged
        /// and the rest continue.
        /// </summary>
        private void CopyAllAssemblies()
        {
            var allDlls = (from fileInfo in new DirectoryInfo(UpgradeRuntime.CurrentRuntime.ProgramPath).EnumerateFiles("*.dll", SearchOption.AllDirectories)
                select fileInfo.Name).ToList();

            allDlls.ForEach(name =>
            {
                try
                {
                    Logger.Info("Copy file:" + name);
                    UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(name, true);
                }
                catch (Exception e)
                {
                    Logger.Error($"Error copying file:{name}\n{e}");
                }
            });

            var allExes = (from fileInfo in new DirectoryInfo(UpgradeRuntime.CurrentRuntime.ProgramPath).EnumerateFiles("*.exe", SearchOption.AllDirectories)
                select fileInfo.Name).ToList();

            allExes.ForEach(name =>
            {
                try
                {
                    Logger.Info("Copy file:" + name);
                    UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(name, true);
                }
                catch (Exception e)
                {
                    Logger.Error($"Error copying file:{name}\n{e}");
                }
            });
        }

        /// <summary>
        /// The Conditional attribute drops calls to this method from builds without the DEBUG
        /// symbol; it copies .pdb files the same way CopyAllAssemblies copies assemblies.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void CopyAllSymbols()
        {
            var allSymbols = (from fileInfo in new DirectoryInfo(UpgradeRuntime.CurrentRuntime.ProgramPath).EnumerateFiles("*.pdb", SearchOption.AllDirectories)
                select fileInfo.Name).ToList();

            allSymbols.ForEach(name =>
            {
                try
                {
                    Logger.Info("Copy file:" + name);
                    UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(name, true);
                }
                catch (Exception e)
                {
                    Logger.Error($"Error copying file:{name}\n{e}");
                }
            });
        }

        private bool DoUpgrade()
        {
            var upgradeDir = new DirectoryInfo(UpgradeRuntime.CurrentRuntime.UpgradeFolder);

            // Returns false without a manifest, but true when the upgrade folder doesn't exist, in
            // which case nothing is swapped or deleted and the manifest isn't saved.
            if (LatestManifest == null) return false;

            if (!upgradeDir.Exists) return true;

            // The backup folder is named by today's date in yyyyMMdd form, so runs on the same day
            // share one folder.
            var backupDir = new DirectoryInfo(Path.Combine(UpgradeRuntime.CurrentRuntime.BackupFolder, DateTime.Today.ToString("yyyyMMdd")));

            if (!backupDir.Exists) backupDir.Create();

            try
            {
                var count = 1;
                var total = FilesToUpgrade.Count;

                // File names are appended to folder paths without a separator, so each manifest
                // FileName is expected to carry its own leading separator, as the download URL
                // building also assumes.
                FilesToUpgrade.ForEach(file =>
                                           {
                                               var image = new FileInfo(UpgradeRuntime.CurrentRuntime.UpgradeFolder + file.FileName);

                                               // The entry file isn't overwritten: the downloaded
                                               // copy is saved under a name from GenerateTempFile
                                               // and registered through ReplaceAddin, while the
                                               // current entry stays in place.
                                               if (file.FileType == CargoFileType.EntryLocation)
                                               {
                                                   var saveAs = new FileInfo(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName).GenerateTempFile(UpgradeEntity.CloudVersion);

                                                   try
                                                   {
                                                       image.Copy(saveAs.FullName, true);
                                                   }
                                                   catch (Exception ee)
                                                   {
                                                       Logger.Error($"Fail to copy entry file\n{ee}");
                                                       // Rethrows so the outer catch rolls back the files
                                                       // already swapped.
                                                       throw;
                                                   }

                                                   if (saveAs.Exists)
                                                   {
                                                       ReplaceAddin(saveAs.FullName);
                                                       // Backed up so that a later failure points the add-in back at the current entry.
                                                       var entry = new FileInfo(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName);
                                                       if (entry.Exists) entry.Copy(backupDir.FullName + file.FileName, true);
                                                   }
                                               }
                                               else
                                               {
                                                   // Other files are backed up under the same relative
                                                   // name in backupDir, creating subfolders as needed,
                                                   // before the downloaded image overwrites them; a
                                                   // file new to the program folder gets no backup.
                                                   var origin = new FileInfo(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName);

                                                   if (origin.Exists)
                                                   {
                                                       var backup = new FileInfo(backupDir.FullName + file.FileName);
                                                       backup.Directory.EnsureExist();
                                                       origin.Copy(backup.FullName, true);
                                                   }

                                                   image.Copy(origin.FullName, true);
                                               }

                                               // Spreads 0.7 to 0.9 over the files; with 4 files
                                               // the steps are 0.75, 0.8, 0.85 and 0.9.
                                               OnProgressChanged((count++) * 0.2 / total + 0.7);
                                           });

                // Deleting and saving the manifest come after all swaps, so a failure while
                // swapping leaves the old manifest in place and the next analysis compares against
                // it.
                FilesToDelete.ForEach(file => new FileInfo(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName).Delete());
                LatestManifest.Save(UpgradeRuntime.CurrentRuntime.ManifestFile);
            }
            catch (Exception e)
            {
                Logger.Error($"[Upgrade Failed]{e}");
                // Only files with a backup are restored, and the backup folder is kept after a
                // failure.
                RollBackUpgrade(backupDir);
                return false;
            }

            // On success both the downloaded files and the day's backups are removed.
            upgradeDir.Delete(true);
            backupDir.Delete(true);
            return true;
        }

        /// <summary>
        /// Downloads each listed file in turn from host/version plus its name, with backslashes
        /// turned into slashes for the URL, into the matching path under the upgrade folder. The
        /// first failure stops the loop and returns false, leaving files already downloaded in
        /// place.
        /// </summary>
        private bool DownloadUpgrades()
        {
            using (var webClient = new WebClient())
            {
                try
                {
                    var count = 1;
                    var total = FilesToUpgrade.Count;
                    FilesToUpgrade.ForEach(f =>
                                               {
                                                   var fileInfo = new FileInfo(UpgradeRuntime.CurrentRuntime.UpgradeFolder + f.FileName);
                                                   fileInfo.Directory.EnsureExist();

                                                   webClient.DownloadFile(
                                                                          (UpgradeEntity.DownloadHost + "/" +
                                                                          UpgradeEntity.CloudVersion + f.FileName).Replace(@"\", "/"),
                                                           fileInfo.FullName);
                                                   // Spreads 0.2 to 0.7; with 4 files the steps are
                                                   // 0.325, 0.45, 0.575 and 0.7.
                                                   OnProgressChanged((count++) * 0.5 / total + 0.2);
                                                   Logger.Info("[Download Success]" + fileInfo.FullName);
                                               });
                }
                catch (Exception e)
                {
                    Logger.Error($"[Download Failed]{e}");
                    return false;
                }

                return true;
            }
        }

        private static bool IsInFolder(string folder, string fileName)
        {
            // Ending the root in exactly one separator keeps a sibling such as C:\app2 from
            // matching C:\app. GetFullPath on the joined path resolves .. segments, so a name like
            // \..\x.dll under C:\app\ becomes C:\x.dll and fails the prefix test.
            var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(folder + fileName);
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void OnProgressChanged(double progress)
        {
            var args = new ProgressChangedEventArgs(progress);
            ProgressChanged?.Invoke(this, args);
        }

        private void OnUpgradeCompleted()
        {
            UpgradeCompleted?.Invoke(this, null);
        }

        private void ReplaceAddin(string addinDll)
        {
            // Runs the AddinConfig program to point the add-in entry class at the given DLL and
            // waits at most 10 seconds; the exit code isn't read and a timeout doesn't stop the
            // caller.
            var process = new Process
            {
                StartInfo =
                {
                    FileName = ProgramFolder.Default.AddinConfig,
                    Arguments =
                        "--application \"" + addinDll + ",Braletor.Goujianwu.Revit.Addin.Entry\"",
                }
            };

            process.Start();
            process.WaitForExit(10*1000);
        }

        private void RollBackUpgrade(DirectoryInfo backupDir)
        {
            // Nothing is restored when the backup folder is missing or holds no files.
            if (!backupDir.Exists || backupDir.GetFiles("*", SearchOption.AllDirectories).Length == 0) return;

            // Each file with a backup is copied back and the backup deleted; an entry file is
            // re-registered with ReplaceAddin so the add-in points at the program-folder copy
            // again. Errors are logged per file and the loop continues.
            FilesToUpgrade.ForEach(file =>
            {
                try
                {
                    var origin = new FileInfo(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName);
                    var backup = new FileInfo(backupDir.FullName + file.FileName);

                    if(!backup.Exists)return;

                    backup.Copy(origin.FullName,true);

                    backup.Delete();

                    if (file.FileType == CargoFileType.EntryLocation)
                    {
                        ReplaceAddin(origin.FullName);
                    }
                }
                catch (Exception e)
                {
                    Logger.Error($"[Restore Failed]{e}");
                }
            });
        }

        /// <summary>
        /// Records the cloud version as current; Upgrade calls this only after DoUpgrade succeeds.
        /// </summary>
        private void WriteRegistry()
        {
            RegistryManager.Manager.CurrentVersion = UpgradeEntity.CloudVersion;
            Logger.Info("[Registry Written] Version-" + RegistryManager.Manager.CurrentVersion);
        }
    }
}
