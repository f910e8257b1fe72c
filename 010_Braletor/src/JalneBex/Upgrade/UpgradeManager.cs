/*
 * Checks for, downloads and installs a newer version of the add-in's files. CheckUpgrade asks the
 * service once and caches the resulting entity. Ignore, Upgrade and the download and install steps
 * read that cached entity, so CheckUpgrade must run before any of them. Upgrade runs on a
 * background task in a fixed order. First it copies the installed binaries to the runtime folder.
 * Then it compares the remote manifest with the installed one to fill the upgrade and delete
 * lists. It downloads into the Upgrade folder, copies the files into the program folder with
 * backups, and writes the new version to the registry. Progress is reported as 0.1, 0.2, 0.2–0.7
 * while downloading, 0.7–0.9 while installing, then 1.0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Autodesk.RevitAddIns;
using Braletor.JalneBex.Goujianwu.Core.Entities;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business;
using Braletor.JalneBex.Upgrade.Logger;
using Braletor.JalneBex.Upgrade.Manifest;
using Braletor.JalneBex.Goujianwu.Services;
using Braletor.JalneBex.Goujianwu.Services.Common;
using Braletor.JalneBex.Goujianwu.Services.Interfaces;
using Braletor.JalneBex.Goujianwu.Tools.OTS;
using Braletor.JalneBex.Goujianwu.Tools.Revit;
using Braletor.JalneBex.Goujianwu.Core;
using Braletor.JalneBex.Goujianwu.Core.Folders;
using Braletor.JalneBex.Upgrade.Mixins;
using Braletor.JalneBex.Upgrade.Text;
using Braletor.JalneBex.Upgrade.Windows;
using Process = System.Diagnostics.Process;
using System.Threading.Tasks;
using IGoujianwuUpgrade = Braletor.JalneBex.Goujianwu.Services.Interfaces.IGoujianwuUpgrade;
namespace Braletor.JalneBex.Upgrade
{
    public class UpgradeManager : IGoujianwuUpgrade
    {
        #region Properties

        /// <summary>
        /// Filled by AnalyzeUpgrades and then read by the download, install and restore steps. Both
        /// lists start empty, so a failed analysis leaves nothing to download or delete.
        /// </summary>
        private List<CargoFile> FilesToDelete { get; set; } = new List<CargoFile>();
        private List<CargoFile> FilesToUpgrade { get; set; } = new List<CargoFile>();

        private ILog Logger { get; } = LogManager.Manager.GetLogger<UpgradeManager>();

        #endregion

        internal UpgradeManager()
        {
        }

        #region Fields
        private bool HasUpgrade { get; set; }

        private CargoManifest LatestManifest { get; set; }

        private UpgradeEntity UpgradeEntity { get; set; }
        #endregion

        #region IGoujianwuUpgrade Members

        public UpgradeStatus CheckUpgrade(Action<bool, UpgradeEntity> handleVersion)
        {
            // The service is queried only on the first call. Later calls reuse the cached entity,
            // so the answer is not refreshed for the lifetime of this manager.
            UpgradeEntity = UpgradeEntity ?? GoujianwuServices.Services.CheckUpgrade(UpgradeRuntime.CurrentRuntime.GoujianwuVersion);
            if (UpgradeEntity == null)
            {
                return UpgradeStatus.None;
            }

            // True only when the server reports an upgrade and the cloud version differs,
            // case-insensitively, from the version the user chose to ignore.
            HasUpgrade =
                UpgradeEntity.HasUpgrade &&
                !UpgradeEntity.CloudVersion.Equals(RegistryManager.Manager.IgnoreVersion,
                    StringComparison.InvariantCultureIgnoreCase);
            Logger.Info(HasUpgrade ? "Upgrade detected!" : "No upgrade!");
            handleVersion?.Invoke(HasUpgrade, UpgradeEntity);
            // The status depends only on UpgradeType and not on HasUpgrade. A LocalPatch gives
            // Local and every other type gives Remote, even when HasUpgrade is false.
            return UpgradeEntity.UpgradeType != UpgradeType.LocalPatch
                ? UpgradeStatus.Remote
                : UpgradeStatus.Local;
        }

        /// <summary>
        /// 忽略此次升级
        /// </summary>
        public void Ignore(Action complete)
        {
            // Storing the cloud version makes the next CheckUpgrade set HasUpgrade to false for
            // this same version. It needs UpgradeEntity, so CheckUpgrade must have run first.
            RegistryManager.Manager.IgnoreVersion = UpgradeEntity.CloudVersion;
            Logger.Info("[Registry Written] Ignore Version-" + RegistryManager.Manager.IgnoreVersion);
            complete?.Invoke();
        }

        /// <summary>
        /// 执行升级
        /// </summary>
        public void Upgrade(Action<double> reportProgress,Action complete)
        {
          
            // Returns at once. Errors in any step are logged and not rethrown, and complete is
            // invoked from the finally block even after a failure, so a caller waiting on it is
            // always released.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Logger.Info("Upgrade Goujianwu");
                    CopyAllAssemblies();
                    reportProgress?.Invoke(0.1);
                    AnalyzeUpgrades();
                    reportProgress?.Invoke(0.2);
                    Logger.Info("[Upgrade Files]");
                    this.FilesToUpgrade.ForEach(f => Logger.Info(f.FileName));
                    Logger.Info("[Delete Files]");
                    this.FilesToDelete.ForEach(f => Logger.Info(f.FileName));
                    //下载更新
                    if (DownloadUpgrades(reportProgress) && DoUpgrade(reportProgress))
                    {
                        WriteRegistry();
                        reportProgress?.Invoke(1.0);
                        GoujianwuServices.Services.Feedback(FeedbackType.Upgrade, null);
                    }
                }
                catch (Exception exception)
                {
                    Logger.Error($"[Upgrade Failed]{exception}");
                }
                finally
                {
                    complete?.Invoke();
                }
            });
            
        }

        #region Upgrade Logic
        /// <summary>
        /// Only takes effect in builds with DEBUG defined; in other builds calls to it are dropped.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void CopyAllSymbols()
        {
            // Only bare file names are collected. CopyFileToRuntimeFolder searches the program
            // folder again by name, and the true flag makes a file that cannot be found a no-op
            // rather than an error.
            new DirectoryInfo(UpgradeRuntime.CurrentRuntime.ProgramPath)
                .EnumerateFiles("*.pdb", SearchOption.AllDirectories)
                .Select(f => f.Name)
                .ToList()
                .ForEach(name =>
            {
                try
                {
                    Logger.Info("Copy file:" + name);
                    UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(name, true);
                    
                }
                catch (Exception exception)
                {

                    this.Logger.Error($"Error copying file:{name}\n{exception}");
                }
               
            });
        }
        /// <summary>
        /// 复制所有dll保证重启后继续升级
        /// </summary>
        private void CopyAllAssemblies()
        {
            // Files from all subfolders go into one flat runtime folder by name. If two files
            // share a name, the second call returns the copy already made. A failing file is
            // logged and the loop continues with the next one.
            new DirectoryInfo(UpgradeRuntime.CurrentRuntime.ProgramPath)
                .EnumerateFiles("*.dll", SearchOption.AllDirectories)
                .Select(f => f.Name)
                .ToList()
                .ForEach(name =>
            {
                try
                {
                    Logger.Info("Copy file:" + name);
                    UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(name, true);
                }
                catch (Exception exception)
                {
                    this.Logger.Error($"Error copying file:{name}\n{exception}");
                }
                
            });
            // Executables go through the same per-file copy, so they are also present in the
            // runtime folder.
            new DirectoryInfo(UpgradeRuntime.CurrentRuntime.ProgramPath)
                .EnumerateFiles("*.exe", SearchOption.AllDirectories)
                .Select(f => f.Name)
                .ToList()
                .ForEach(name =>
            {
                try
                {
                    Logger.Info("Copy file:" + name);
                    UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(name, true);
                }
                catch (Exception exception)
                {
                    this.Logger.Error($"Error copying file:{name}\n{exception}");
                }

            });
        }

        /// <summary>
        /// 执行更新
        /// </summary>
        private bool DoUpgrade(Action<double> reportProgress)
        {
            var di = new DirectoryInfo(UpgradeRuntime.CurrentRuntime.UpgradeFolder);
            // The Upgrade folder is created only while downloading a file. If it is missing, no
            // file was downloaded, and the result is true only if the remote manifest was fetched.
            // For example, a failed manifest fetch leaves both lists empty, downloads return true,
            // and this returns false, so no registry write happens. In this branch the manifest is
            // not saved.
            if (!di.Exists)
            {
                return this.LatestManifest != null;
            }


            // Backups are grouped by day, as BackupFolder\yyyyMMdd, so runs on the same day share
            // a folder.
            var backupDir = new DirectoryInfo(
                Path.Combine(UpgradeRuntime.CurrentRuntime.BackupFolder, DateTime.Today.ToString("yyyyMMdd")));
            if (!backupDir.Exists)
            {
                backupDir.Create();
            }
            try
            {
                int count = 1;
                int total = this.FilesToUpgrade.Count;
                FilesToUpgrade.ForEach(file =>
                {
                    // Paths are joined by plain concatenation, so FileName must begin with a
                    // separator, such as "\bin\a.dll". IsContainedFile already rejects names that
                    // do not.
                    var source = new FileInfo(UpgradeRuntime.CurrentRuntime.UpgradeFolder + file.FileName);
                    // The entry file is never overwritten in place. The new build is copied to a
                    // separate temp-named file derived from the installed path and the cloud
                    // version, and the add-in registration is pointed at that file.
                    if (file.FileType == CargoFileType.Entry)
                    {
                        var entranceFile =
                            new FileInfo(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName).GenerateTempFile(
                                UpgradeEntity.CloudVersion);
                        try
                        {
                            source.Copy(entranceFile.FullName, true);
                        }
                        catch (Exception exception)
                        {
                            this.Logger.Error($"Fail to copy entry file\n{exception}");
                            // Rethrowing ends the whole ForEach, so control goes to the outer
                            // catch, which restores the backups.
                            throw;
                        }

                       
                        if (entranceFile.Exists)
                        {
                            ReplaceAddin(entranceFile.FullName);
                        }
                    }
                    else
                    {
                        // An existing file is backed up before it is overwritten. A file that is
                        // new in this version has no backup, so the restore step skips it.
                        var installedFile = new FileInfo(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName);
                        if (installedFile.Exists)
                        {
                            var backupFile = new FileInfo(backupDir.FullName + file.FileName);
                            if (!backupFile.Directory.Exists)
                            {
                                backupFile.Directory.Create();
                            }
                            installedFile.Copy(backupFile.FullName, true);
                        }
                        source.Copy(installedFile.FullName, true);
                    }
                    // count starts at 1, so after file k of N the progress is 0.7 + 0.2·k/N. For
                    // N=4 this gives 0.75, 0.8, 0.85, 0.9.
                    reportProgress?.Invoke((count++)*0.2/total+0.7);
                });

                // Deletions run only after every copy has succeeded. A path that is already gone
                // does not raise.
                FilesToDelete.ForEach(file =>
                {
                    new FileInfo(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName).Delete();
                });

                #region 更新Manifest

                // The manifest is saved last. Any earlier failure leaves the old manifest in
                // place, so the next analysis computes the same differences again.
                LatestManifest.Save(UpgradeRuntime.CurrentRuntime.ManifestFile);

                #endregion
            }
            catch (Exception exception)
            {
                // Each file is restored in its own try block, so one failed restore does not stop
                // the rest. Returning false keeps the registry at the old version.
                Logger.Error($"[Upgrade Failed]{exception}");
                //Restore Backup
                FilesToUpgrade.ForEach(file =>
                {
                    try
                    {
                        var installedFile = new FileInfo(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName);
                        var backupFile = new FileInfo(backupDir.FullName + file.FileName);
                        if (!backupFile.Exists)
                        {
                            return;
                        }
                        backupFile.Copy(installedFile.FullName, true);
                        backupFile.Delete();
                        if (file.FileType == CargoFileType.Entry)
                        {
                            ReplaceAddin(installedFile.FullName);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error($"[Restore Failed]{ex}");
                    }
                    

                });
                return false;
            }
            //更新成功
            di.Delete(true);
            backupDir.Delete(true);
            return true;
        }

        /// <summary>
        /// 下载更新
        /// </summary>
        private bool DownloadUpgrades(Action<double> reportProgress)
        {

            // Files are downloaded one by one. The URL is host/version followed by FileName with
            // backslashes turned into slashes; for example, host "h", version "2.1" and
            // "\bin\a.dll" give "h/2.1/bin/a.dll". The first failure stops the loop and returns
            // false, and files already downloaded stay in the Upgrade folder. An empty list
            // returns true.
            using (var wc = new WebClient())
            {
                try
                {
                    int count = 1;
                    int total = this.FilesToUpgrade.Count;
                    FilesToUpgrade.ForEach(f =>
                    {
                        var file = new FileInfo(UpgradeRuntime.CurrentRuntime.UpgradeFolder + f.FileName);
                        if (!file.Directory.Exists)
                        {
                            file.Directory.Create();
                        }

                        wc.DownloadFile(
                            (UpgradeEntity.DownloadHost + "/" + UpgradeEntity.CloudVersion + f.FileName).Replace("\\",
                                "/"), file.FullName);
                        // Download progress spans 0.2 to 0.7: after file k of N it is 0.2 +
                        // 0.5·k/N.
                        reportProgress?.Invoke(((count++)*0.5/total+0.2));
                        Logger.Info("[Download Success]" + file.FullName);
                    });
                }
                catch (Exception exception)
                {
                    Logger.Error($"[Download Failed]{exception}");
                    return false;
                }
                return true;
            }

        }

        /// <summary>
        /// Runs the add-in configuration tool to register the given assembly with the entry type.
        /// It waits at most 10 seconds and then goes on whether or not the tool has exited. The
        /// exit code is not read.
        /// </summary>
        private void ReplaceAddin(string addinDll)
        {
            var process = new Process()
            {
                StartInfo = new System.Diagnostics.ProcessStartInfo()
                {
                    FileName = ProgramFolder.Default.AddinConfig,
                    Arguments = "--application \"" + addinDll + ",Braletor.JalneBex.Goujianwu.Revit.Addin.Entry\""
                }
            };
            process.Start();
            process.WaitForExit(10000);
        }

        /// <summary>
        /// 更新Registry中的版本
        /// </summary>
        private void WriteRegistry()
        {
            // Only the registry is updated. UpgradeRuntime caches the version it read on first
            // use, so this process keeps reporting the old version.
            RegistryManager.Manager.CurrentVersion = UpgradeEntity.CloudVersion;
            Logger.Info("[Registry Written] Version-" + RegistryManager.Manager.CurrentVersion);
        }

        #endregion

        /// <summary>
        /// 分析是否有文件被删除或新加入
        /// </summary>
        private void AnalyzeUpgrades()
        {
            // The remote manifest is fetched from host/version/ManifestName. Any download or parse
            // error is logged and leaves LatestManifest null, which ends the analysis with the
            // lists unchanged.
            using (WebClient wc = new WebClient())
            {
                try
                {
                    var url = UpgradeEntity.DownloadHost + "/" + UpgradeEntity.CloudVersion + "/" +
                              CargoManifest.ManifestName;

                    LatestManifest =
                        JsonHelper.Helper.Deserialize<CargoManifest>(
                            wc.DownloadString(url));
                }
                catch (Exception e)
                {
                    this.Logger.Error($"[Fail To Get Remote Manifest]{e}");
                    this.LatestManifest = null;
                }
            }
            if (this.LatestManifest == null)
            {
                return;
            }
            var installedManifest = CargoManifest.Read(UpgradeRuntime.CurrentRuntime.ManifestFile);
            // With no installed manifest, every valid remote file is upgraded and nothing is
            // deleted.
            if (installedManifest == null)
            {
                this.FilesToUpgrade = this.LatestManifest.Files.Where(IsContainedFile).ToList();
                return;
            }
            // The upgrade list holds remote entries that differ from the installed ones, by
            // CargoFile's equality, together with listed files missing from disk. Union removes
            // duplicates, and invalid names are filtered out.
            FilesToUpgrade =
                LatestManifest.Files.Except(installedManifest.Files)
                    .Union(
                        LatestManifest.Files.Where(
                            file => IsContainedFile(file) && !File.Exists(UpgradeRuntime.CurrentRuntime.ProgramPath + file.FileName)))
                    .Where(IsContainedFile)
                    .ToList();
            // A file is deleted when no remote entry has the same name, compared
            // case-insensitively, and its name passes the folder check.
            FilesToDelete = installedManifest.Files.Where(
                file => !this.LatestManifest.Files.Any(f => f.FileName.Equals(file.FileName, StringComparison.InvariantCultureIgnoreCase)))
                .Where(IsContainedFile)
                .ToList();
        }

        /// <summary>
        /// A name is accepted only if it resolves inside the program, Upgrade and Backup folders
        /// alike. For example, "\..\x.dll" escapes them and is rejected. A null entry or null name
        /// is also rejected, and every rejection is logged.
        /// </summary>
        private bool IsContainedFile(CargoFile file)
        {
            var runtime = UpgradeRuntime.CurrentRuntime;
            if (file?.FileName != null &&
                IsInsideFolder(runtime.ProgramPath, file.FileName) &&
                IsInsideFolder(runtime.UpgradeFolder, file.FileName) &&
                IsInsideFolder(runtime.BackupFolder, file.FileName))
            {
                return true;
            }
            Logger.Error("[Invalid File Name]" + file?.FileName);
            return false;
        }

        private static bool IsInsideFolder(string folder, string fileName)
        {
            try
            {
                // The base path ends with exactly one separator, so "C:\P" does not match
                // "C:\Px\a.dll". GetFullPath collapses "..", so escapes are caught after
                // normalizing. A name with no leading separator, such as "a.dll", gives
                // "C:\P\Upgradea.dll", which falls outside "C:\P\Upgrade\".
                var basePath = Path.GetFullPath(folder)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var fullPath = Path.GetFullPath(folder + fileName);
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Paths that GetFullPath cannot parse count as outside.
                return false;
            }
        }

        /// <summary>
        /// Undoes an entry switch. For each installed Revit version, it checks whether the
        /// "Goujianwu" application in that version's .addin manifest points at the "temp" entry
        /// file. If so, it copies that file back to the normal entry path and points the manifest
        /// there.
        /// </summary>
        public void RestoreAddin()
        {
            Logger.Info("Restore Addin");
            var manifest = GoujianwuManifest.ReadLocal();
            var entry = manifest.Files.FirstOrDefault(f => f.FileType == GoujianwuFileType.Entry);
            var expectedFile = new FileInfo(ProgramFolder.Default.RootPath + entry?.FileName);
            var tempFile = expectedFile.GenerateTempFile("temp");
            if (!tempFile.Exists)
            {
                return;
            }

            var versions = RevitInstallationDetector.GetAllInstalledRevit();
            // The temp file is deleted only when no Revit version's manifest still referenced it.
            bool needClean = true;
            foreach (var version in versions)
            {
            
                var addinDest = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"Autodesk\Revit\Addins",
                    version.ToString(),"GoujianwuRevitAddin.addin");
                var addin = AddInManifestUtility.GetRevitAddInManifest(addinDest);
                Logger.Info("Addin Found");
                var app =
                    addin.AddInApplications.FirstOrDefault(
                        a => a.Name.Equals("Goujianwu", StringComparison.InvariantCultureIgnoreCase));
                if (app != null)
                {
                    Logger.Info("Application Found!");
                    Logger.Info("Current Assembly:"+app.Assembly);
                    if (tempFile.FullName.Equals(app.Assembly, StringComparison.InvariantCultureIgnoreCase))
                    {
                        needClean = false;
                        Logger.Info("Ready to restore");
                        tempFile.Copy(expectedFile.FullName, true);
                        app.Assembly = expectedFile.FullName;
                        addin.Save();
                    }
                }
                    
            }
            if (needClean)
            {
                try
                {
                    tempFile.Delete();
                }
                catch (Exception e)
                {
                    this.Logger.Error(e.ToString());
                }
                
            }
        }

        /// <summary>
        /// Deletes every file under the program folder that the local manifest does not list. This
        /// includes anything under the Backup and Upgrade subfolders that is not listed. Only the
        /// entry temp file for the current version and the manifest file are spared. Paths are
        /// compared case-sensitively, so a listed file whose path case differs on disk is deleted
        /// too.
        /// </summary>
        public void ValidateFiles()
        {
            try
            {
                var manifest = GoujianwuManifest.ReadLocal();
                string programFolder = UpgradeRuntime.CurrentRuntime.ProgramPath;
                var entry = manifest.Files.FirstOrDefault(f => f.FileType == GoujianwuFileType.Entry);
                if (entry == null)
                {
                    return;
                }
                var entranceFile =
                    new FileInfo(programFolder + entry.FileName).GenerateTempFile(
                        UpgradeRuntime.CurrentRuntime.GoujianwuVersion);
                new DirectoryInfo(programFolder).GetFiles("*.*", SearchOption.AllDirectories)
                    .Select(f => f.FullName)
                    .Except(manifest.Files.Select(f => programFolder + f.FileName)).ToList().ForEach(possiblyUnusedFile =>
                    {
                        if (possiblyUnusedFile.Equals(entranceFile.FullName))
                        {
                            return;
                        }
                        if (possiblyUnusedFile.Equals(ProgramFolder.Default.Manifest))
                        {
                            return;
                        }
                        // A file that cannot be deleted is logged and skipped, so the remaining
                        // files are still processed.
                        try
                        {
                           File.Delete(possiblyUnusedFile); 
                        }
                        catch (Exception e)
                        {
                            this.Logger.Error(string.Format("Fail to delete:{0}",e));
                        }
                        
                    });
            }
            catch (Exception exception)
            {
                this.Logger.Error(exception.ToString());
            }
        }
        #endregion
    }
}
