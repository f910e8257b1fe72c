/*
 * Checks a remote service for a newer program version and, on request, upgrades the installed
 * files on a background task. CheckUpgrade fetches and caches the upgrade entity, which Ignore,
 * Upgrade and the download steps then read, so it must run first. Upgrade runs a fixed chain: copy
 * assemblies into the runtime folder, diff the remote manifest against the local one into the
 * upgrade and delete lists, download into the upgrade folder, then swap files in with a dated
 * backup that is copied back if any step fails. The entrance file is handled specially: it is
 * written to a temporary file that the Revit add-in is repointed to, and RestoreAddin later moves
 * it back to its real name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Autodesk.RevitAddIns;
using Braletor.JalneBex.Goujianwu.Core;
using Braletor.JalneBex.Goujianwu.Core.Entities;
using Braletor.JalneBex.Goujianwu.Core.Folders;
using Braletor.JalneBex.Goujianwu.Services;
using Braletor.JalneBex.Goujianwu.Services.Common;
using Braletor.JalneBex.Goujianwu.Services.Entities.Response;
using Braletor.JalneBex.Goujianwu.Services.Interfaces;
using Braletor.JalneBex.Goujianwu.Tools.Revit;
using Braletor.JalneBex.Upgrade.Logger;
using Braletor.JalneBex.Upgrade.Mixins;
using Braletor.JalneBex.Upgrade.Text.JsonHelper;
using Braletor.JalneBex.Upgrade.Windows;

namespace Braletor.JalneBex.Upgrade.Entities {
    public class UpgradeManager : IGoujianwuUpgrade {
        private ILog Logger { get; } = LogManager.Manager.GetLogger<UpgradeManager>(); 
        /// <summary>
        /// Both lists start empty so the logging in Upgrade still works when AnalyzeUpgrades
        /// returns early without filling them.
        /// </summary>
        private List<CargoFile> FilesToUpgrade { get; set; } = new List<CargoFile>();
        private List<CargoFile> FilesToDelete { get; set; } = new List<CargoFile>();

        internal UpgradeManager() {}

        private bool HasUpgrade { get; set; }
        private UpgradeEntity UpgradeEntity { get; set; }
        private CargoManifest LatestManifest { get; set; }

        /// <summary>
        /// The entity is cached, so the service is queried again only while earlier calls returned
        /// null. The returned status depends on UpgradeType alone; whether an upgrade exists
        /// reaches the caller only through the callback.
        /// </summary>
        public UpgradeStatus CheckUpgrade(Action<bool, UpgradeEntity> handleVersion) {
            UpgradeEntity = UpgradeEntity ?? GoujianwuServices.Services.CheckUpgrade(UpgradeRuntime.CurrentRuntime.GoujianwuVersion);
            if (UpgradeEntity == null) {
                return UpgradeStatus.Unavailable;
            }
            // A cloud version equal to the stored ignored version, compared case-insensitively,
            // counts as no upgrade.
            HasUpgrade = UpgradeEntity.HasUpgrade && !UpgradeEntity.CloudVersion.Equals(RegistryManager.Manager.IgnoreVersion, StringComparison.InvariantCultureIgnoreCase);
            Logger.Info(HasUpgrade ? "Upgrade detected!" : "No upgrade!");
            handleVersion?.Invoke(HasUpgrade, UpgradeEntity);
            return UpgradeEntity.UpgradeType == UpgradeType.Normal ? UpgradeStatus.Available : UpgradeStatus.Silence;
        }

        public void Ignore(Action complete) {
            // Dereferences the entity cached by CheckUpgrade. The stored value makes later checks
            // report no upgrade for this cloud version.
            RegistryManager.Manager.IgnoreVersion = UpgradeEntity.CloudVersion;
            Logger.Info($"[Registry Written] Ignore Version-{RegistryManager.Manager.IgnoreVersion}");
            complete?.Invoke();
        }

        public void Upgrade(Action<double> reportProgress, Action complete) {
            // The progress callback travels as the task's state object and is cast back inside.
            // Progress runs 0.1 after copying, 0.2 after analysis, 0.2 to 0.7 while downloading,
            // 0.7 to 0.9 while replacing, then 1.
            Task.Factory.StartNew(a => {
                try {
                    var action = a as Action<double>;
                    Logger.Info("Upgrade Goujianwu");
                    CopyAllAssemblies();
                    action?.Invoke(0.1);
                    AnalyzeUpgrades();
                    action?.Invoke(0.2);
                    Logger.Info("[Upgrade Files]");
                    FilesToUpgrade.ForEach(f => Logger.Info(f.FileName));
                    Logger.Info("[Delete Files]");
                    FilesToDelete.ForEach(f => Logger.Info(f.FileName));
                    // Short-circuits: no remote manifest means no download, and a failed download
                    // means no replacement. The registry version and success feedback are written
                    // only when both steps succeed.
                    if (LatestManifest != null && DownloadUpgrades(action) && DoUpgrade(action)) {
                        WriteRegistry();
                        action?.Invoke(1);
                        GoujianwuServices.Services.Feedback(FeedbackType.UpgradeSuccess, null);
                    }
                }
                catch (Exception exception) {
                    // Errors are logged and swallowed; the caller learns of failure only through
                    // the missing final progress report.
                    Logger.Error($"[Upgrade Failed]{exception}");
                }
                finally {
                    // Runs on the worker thread after success and failure alike.
                    complete?.Invoke();
                }
            }, reportProgress);
        }

        /// <summary>
        /// Builds the two file lists. With no local manifest, every remote file is upgraded and
        /// nothing is deleted.
        /// </summary>
        private void AnalyzeUpgrades() {
            using (var webClient = new WebClient()) {
                try {
                    var latestManifestUrl = $"{UpgradeEntity.DownloadHost}/{UpgradeEntity.CloudVersion}/{CargoManifest.ManifestName}";
                    // Any download or parse error leaves LatestManifest null, which makes Upgrade
                    // skip all remaining steps.
                    LatestManifest = webClient.DownloadString(latestManifestUrl).Deserialize<CargoManifest>();
                }
                catch (Exception exception) {
                    Logger.Error($"[Fail To Get Remote Manifest]{exception}");
                    LatestManifest = null;
                }
            }


            if (LatestManifest == null) {
                return;
            }

            var currentManifest = CargoManifest.Read(UpgradeRuntime.CurrentRuntime.ManifestFile);
            if (currentManifest == null) {
                FilesToUpgrade = LatestManifest.Files.ToList();
                return;
            }
            // Remote entries not equal to a local entry, by CargoFile's own equality, are
            // upgraded. Local entries whose name, compared case-insensitively, is missing remotely
            // are deleted.
            FilesToUpgrade = LatestManifest.Files.Except(currentManifest.Files).ToList();
            FilesToDelete = currentManifest.Files.Where(file => !LatestManifest.Files.Any(f => f.FileName.Equals(file.FileName, StringComparison.InvariantCultureIgnoreCase))).ToList();
        }

        private void CopyAllAssemblies() {
            // Only the bare file name is passed on, so a file found in a subfolder is handed over
            // without its relative path.
            var filesList = new DirectoryInfo(UpgradeRuntime.CurrentRuntime.ProgramPath)
                .EnumerateFiles("*.dll", SearchOption.AllDirectories)
                .Select(f => f.Name).ToList();
            filesList.ForEach(name => {
                try {
                    Logger.Info($"Copy file:{name}");
                    UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(name, true);
                }
                catch (Exception e) {
                    // A failed copy is logged and the loop continues with the next file.
                    Logger.Error($"Error copying file:{name}\n{e}");
                }
            });
            filesList = new DirectoryInfo(UpgradeRuntime.CurrentRuntime.ProgramPath)
                .EnumerateFiles("*.exe", SearchOption.AllDirectories)
                .Select(f => f.Name).ToList();
            filesList.ForEach(name => {
                try {
                    Logger.Info($"Copy file:{name}");
                    UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(name, true);
                }
                catch (Exception e) {
                    Logger.Error($"Error copying file:{name}\n{e}");
                }
            });
        }

        /// <summary>
        /// Calls to this method compile only into builds that define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        private void CopyAllSymbols() {
            var filesList = new DirectoryInfo(UpgradeRuntime.CurrentRuntime.ProgramPath)
                .EnumerateFiles("*.pdb", SearchOption.AllDirectories)
                .Select(f => f.Name).ToList();
            filesList.ForEach(name => {
                try {
                    Logger.Info($"Copy file:{name}");
                    UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(name, true);
                }
                catch (Exception e) {
                    Logger.Error($"Error copying file:{name}\n{e}");
                }
            });
        }

        /// <summary>
        /// Returns false after restoring backups when any copy or delete throws, and true
        /// otherwise.
        /// </summary>
        private bool DoUpgrade(Action<double> reportProgress) {
            var upgradeDir = new DirectoryInfo(UpgradeRuntime.CurrentRuntime.UpgradeFolder);
            // Nothing was downloaded into the upgrade folder, so this returns true without
            // copying, deleting or saving the manifest.
            if (!upgradeDir.Exists) return true;
            // One backup folder per day, for example ...\20240131 for a run on that day, so two
            // runs on the same day share it.
            var backupDir = new DirectoryInfo(Path.Combine(UpgradeRuntime.CurrentRuntime.BackupFolder, DateTime.Today.ToString("yyyyMMdd")));
            if (!backupDir.Exists) {
                backupDir.Create();
            }
            try {
                var count = 1;
                var total = FilesToUpgrade.Count;
                FilesToUpgrade.ForEach(
                    file => {
                        var downloadedFile = FileUnder(UpgradeRuntime.CurrentRuntime.UpgradeFolder, file.FileName);
                        // The entrance file is never overwritten in place. The download goes to a
                        // temporary file named from the cloud version, and the add-in is repointed
                        // to that file.
                        if (file.FileType == CargoFileType.Entrance) {
                            var entranceFile = FileUnder(UpgradeRuntime.CurrentRuntime.ProgramPath, file.FileName)
                                .GenerateTempFile(UpgradeEntity.CloudVersion);
                            try {
                                downloadedFile.Copy(entranceFile.FullName, true);
                            }
                            catch (Exception e) {
                                Logger.Error($"Fail to copy entry file\n{e}");
                                // Rethrowing sends control to the outer catch, which restores
                                // every backed-up file.
                                throw;
                            }
                            if (entranceFile.Exists) {
                                ReplaceAddin(entranceFile.FullName);
                                // Backed up so that a later failure points the add-in back at the current entrance.
                                var currentEntrance = FileUnder(UpgradeRuntime.CurrentRuntime.ProgramPath, file.FileName);
                                if (currentEntrance.Exists) currentEntrance.Copy(FileUnder(backupDir.FullName, file.FileName).FullName, true);
                            }
                        } else {
                            // Ordinary files are backed up first when present, and then
                            // overwritten, with missing folders created on both sides.
                            var currentFile = FileUnder(UpgradeRuntime.CurrentRuntime.ProgramPath, file.FileName);
                            if (currentFile.Exists) {
                                var backupFile = FileUnder(backupDir.FullName, file.FileName);
                                if (backupFile.Directory != null && !backupFile.Directory.Exists) {
                                    backupFile.Directory.Create();
                                }
                                currentFile.Copy(backupFile.FullName, true);
                            }
                            if (currentFile.Directory != null && !currentFile.Directory.Exists) {
                                currentFile.Directory.Create();
                            }
                            downloadedFile.Copy(currentFile.FullName, true);
                        }
                        // Reports 0.7 to 0.9. For example, with 4 files the reports are 0.75, 0.8,
                        // 0.85 and 0.9.
                        reportProgress?.Invoke(count++ * 0.2 / total + 0.7);
                    });
                FilesToDelete.ForEach(file => {
                    FileUnder(UpgradeRuntime.CurrentRuntime.ProgramPath, file.FileName).Delete();
                });
                // The manifest is saved only after every copy and delete succeeds, so a failure
                // leaves the old manifest as the record of installed files.
                LatestManifest.Save(UpgradeRuntime.CurrentRuntime.ManifestFile);
            }
            catch (Exception exception) {
                Logger.Error($"[Upgrade Failed]{exception}");
                // Copies each backup over the live file and deletes the backup. Newly added files
                // have no backup and stay in place. A restored entrance file also gets the add-in
                // pointed back at it.
                FilesToUpgrade.ForEach(file => {
                    try {
                        var currentFile = FileUnder(UpgradeRuntime.CurrentRuntime.ProgramPath, file.FileName);
                        var backupFile = FileUnder(backupDir.FullName, file.FileName);
                        if (!backupFile.Exists) return;
                        backupFile.Copy(currentFile.FullName, true);
                        backupFile.Delete();
                        if (file.FileType == CargoFileType.Entrance) {
                            ReplaceAddin(currentFile.FullName);
                        }
                    }
                    catch (Exception e) {
                        // A failed restore is logged per file so the remaining files are still
                        // tried.
                        Logger.Error($"[Restore Failed]{e}");
                    }
                });
                return false;
            }
            // Both folders are removed only on success; after a failure the backup folder remains.
            upgradeDir.Delete(true);
            backupDir.Delete(true);
            return true;
        }

        /// <summary>
        /// Any failed download stops the loop and returns false; files already fetched stay in the
        /// upgrade folder.
        /// </summary>
        private bool DownloadUpgrades(Action<double> reportProgress) {
            using (var webClient = new WebClient()) {
                try {
                    var count = 1;
                    var total = FilesToUpgrade.Count;
                    FilesToUpgrade.ForEach(
                        f => {
                            var file = FileUnder(UpgradeRuntime.CurrentRuntime.UpgradeFolder, f.FileName);
                            if (file.Directory != null && !file.Directory.Exists) {
                                file.Directory.Create();
                            }
                            webClient.DownloadFile(
                                $"{UpgradeEntity.DownloadHost}/{UpgradeEntity.CloudVersion}{f.FileName}".Replace("\\",
                                    "/"), file.FullName);
                            // Reports 0.2 to 0.7. For example, with 2 files the reports are 0.45
                            // and 0.7. An empty list never enters the loop, so there is no
                            // division by zero.
                            reportProgress?.Invoke(count++ * 0.5 / total + 0.2);
                            Logger.Info($"[Download Success]{file.FullName}");
                        });
                }
                catch (Exception exception) {
                    Logger.Error($"[Download Failed]{exception}");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Joins a base folder and a relative name and rejects results that escape the folder. For
        /// example, base C:\P\ with name ..\x.dll resolves to C:\x.dll and throws. The two strings
        /// are joined as they are, so the separator between them must come from one of them.
        /// </summary>
        private static FileInfo FileUnder(string baseDir, string fileName) {
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            // The trailing separator stops a sibling such as C:\Prog2 from matching root C:\Prog.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
            var file = new FileInfo($"{baseDir}{fileName}");
            if (!file.FullName.StartsWith(root, StringComparison.OrdinalIgnoreCase)) {
                throw new InvalidOperationException($"File [{fileName}] is outside of [{root}]");
            }
            return file;
        }

        private void ReplaceAddin(string addinDll) {
            // Runs the add-in config tool to point the add-in at the given assembly and entry
            // class.
            var process = new Process {
                StartInfo = new ProcessStartInfo {
                    FileName = ProgramFolder.Default.AddinConfig,
                    Arguments = $"--application \"{addinDll},Braletor.JalneBex.Goujianwu.Revit.Addin.Entry\""
                }
            };
            process.Start();
            // Waits at most 10 seconds and never checks the exit code, so a failed or slow tool
            // goes unnoticed here.
            process.WaitForExit(10000);
        }

        /// <summary>
        /// Undoes a pending entrance swap. If a temporary entrance file exists and an installed
        /// Revit add-in manifest points at it, the temporary file is copied over the real entrance
        /// and the manifest is repointed.
        /// </summary>
        public void RestoreAddin() {
            Logger.Info("Restore Addin");
            var manifest = GoujianwuManifest.ReadLocal();
            // The real entrance path is the root folder plus the manifest's entrance name, or the
            // root alone when the manifest lists none.
            var realAddin = new FileInfo($"{ProgramFolder.Default.RootPath}{(manifest.Files.FirstOrDefault(f => f.FileType == GoujianwuFileType.Entrance)?.FileName ?? "")}");
            var tempAddin = realAddin.GenerateTempFile("temp");
            if (!tempAddin.Exists) return;
            var installedRevitVersions = RevitInstallationDetector.GetAllInstalledRevit();
            var deleteTemp = true;
            foreach (var revitVersion in installedRevitVersions) {
                var manifestFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Autodesk\\Revit\\Addins", revitVersion.ToString(), "GoujianwuRevitAddin.addin");
                var tempAddinManifest = AddInManifestUtility.GetRevitAddInManifest(manifestFilePath);
                Logger.Info("Addin Found");
                var goujianwuAddin =
                    tempAddinManifest.AddInApplications.FirstOrDefault(
                        a => a.Name.Equals("Goujianwu", StringComparison.InvariantCultureIgnoreCase));
                if (goujianwuAddin == null) continue;
                Logger.Info("Application Found!");
                Logger.Info($"Current Assembly:{goujianwuAddin.Assembly}");
                // Only manifests that still reference the temporary file are rewritten; others are
                // left as they are.
                if (!tempAddin.FullName.Equals(goujianwuAddin.Assembly, StringComparison.InvariantCultureIgnoreCase)) continue;
                deleteTemp = false;
                Logger.Info("Ready to restore");
                tempAddin.Copy(realAddin.FullName, true);
                goujianwuAddin.Assembly = realAddin.FullName;
                tempAddinManifest.Save();
            }
            // The temporary file is deleted only when no manifest referenced it; a restored one is
            // kept.
            if (!deleteTemp) return;
            try {
                tempAddin.Delete();
            }
            catch (Exception e) {
                Logger.Error(e.ToString());
            }
        }

        private void WriteRegistry() {
            // Records the cloud version as installed; called only after a successful DoUpgrade.
            RegistryManager.Manager.CurrentVersion = UpgradeEntity.CloudVersion;
            Logger.Info($"[Registry Written] Version-{RegistryManager.Manager.CurrentVersion}");
        }

        /// <summary>
        /// Deletes every file under the program folder that the local manifest does not list. The
        /// current version's temporary entrance file and the manifest file are kept.
        /// </summary>
        public void ValidateFiles() {
            try {
                var manifest = GoujianwuManifest.ReadLocal();
                var programFolder = UpgradeRuntime.CurrentRuntime.ProgramPath;
                var entranceFileModel = manifest.Files.FirstOrDefault(f => f.FileType == GoujianwuFileType.Entrance);
                if (entranceFileModel == null) return;
                var entranceFile = new FileInfo($"{programFolder}{entranceFileModel.FileName}")
                    .GenerateTempFile(UpgradeRuntime.CurrentRuntime.GoujianwuVersion);
                // Full paths are matched against program folder plus manifest name with
                // case-sensitive string comparison, so a case mismatch marks a listed file for
                // deletion.
                var files = new DirectoryInfo(programFolder).GetFiles("*.*", SearchOption.AllDirectories)
                    .Select(f => f.FullName)
                    .Except(manifest.Files.Select(f => $"{programFolder}{f.FileName}"));
                files.ToList().ForEach(possiblyUnusedFile => {
                    if (possiblyUnusedFile.Equals(entranceFile.FullName)) return;
                    if (possiblyUnusedFile.Equals(ProgramFolder.Default.Manifest)) return;
                    try {
                        File.Delete(possiblyUnusedFile);
                    }
                    catch (Exception e) {
                        // A file that cannot be deleted, for example one that is locked, is logged
                        // and skipped.
                        Logger.Error($"Fail to delete:{e}");
                    }
                });
            }
            catch (Exception e) {
                Logger.Error(e.ToString());
            }
        }

        public void Rollback() {
            throw new NotSupportedException();
        }
    }
}
