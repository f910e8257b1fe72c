/*
 * Plugin that asks the application service whether an upgrade exists and, if it does, starts an
 * external upgrade executable copied into the runtime folder, passing the app version and a quiet
 * flag. The services are resolved from Container each time their properties are read. Initialize
 * and End do nothing and return true. A separate routine runs on a background task: it downloads a
 * manifest of files for the current version and fetches any listed file found in neither the
 * installation nor the runtime folder.
 */
namespace Braletor.Goujianwu.Upgrade
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;

    using Braletor.Goujianwu.Core;
    using Braletor.Goujianwu.Core.Entities.Business;
    using Braletor.Goujianwu.Core.Folders;
    using Braletor.Goujianwu.Core.Interfaces;
    using Braletor.Goujianwu.Core.Manifest;
    using Braletor.Goujianwu.Revit.AddIn.Plugins;
    using Braletor.Goujianwu.Tools;
    using Braletor.Goujianwu.Tools.Basic;
    using Braletor.Goujianwu.Tools.Exceptions;
    using Braletor.Goujianwu.Tools.IoC.Interfaces;
    using Braletor.Goujianwu.Tools.Logger;
    using Braletor.Goujianwu.Tools.Serialization;
    using Braletor.Goujianwu.Tools.Serialization.Internal;

    /// <summary>
    /// 升级程序插件，基于Revit AddIn的运行功能模块（插件模式）。
    /// </summary>
    /// <seealso cref="Braletor.Goujianwu.Tools.Logger.LogObject" />
    /// <seealso cref="Braletor.Goujianwu.Revit.AddIn.Plugins.IGoujianwuPlugin" />
    public class GoujianwuUpgradePlugin : LogObject, IGoujianwuPlugin
    {
        /// <summary>
        /// 应用服务
        /// </summary>
        /// <value>
        /// The application service.
        /// </value>
        private IApplicationService ApplicationService
        {
            get
            {
                // Looked up anew on every access rather than cached.
                return this.Container.GetService<IApplicationService>();
            }
        }

        /// <summary>
        /// Runtime接口，用于获取版本与路径信息。
        /// </summary>
        /// <value>
        /// The runtime.
        /// </value>
        private IRuntime Runtime
        {
            get
            {
                return this.Container.GetService<IRuntime>();
            }
        }

        /// <summary>
        /// 运行Revit插件。
        /// </summary>
        /// <param name="container">依赖注入容器，包含Revit插件需要获取的资源。</param>
        /// <returns></returns>
        public bool Begin(IContainer container)
        {
            try
            {
                // 如果需要升级，则开启升级功能。
                this.ApplicationService.CheckUpgrade().ContinueWith(
                    upgrade =>
                    {
                        // Both conditions must hold: the outer Result must be Success and
                        // Data.HasUpgrade must be true. If the check task faulted, reading Result
                        // throws inside the continuation.
                        if (upgrade.Result.Result == Result.Success && upgrade.Result.Data.HasUpgrade)
                        {
                            this.Logger.Info("Check Upgrade");
                            // For example, if GetAppVersion returns "2.1", the arguments become
                            // "-v 2.1 -q".
                            this.ProcessUpgradeProgram("-v " + this.Runtime.GetAppVersion() + " -q");
                        }
                    });

                return true;
            }
            catch (Exception ex)
            {
                this.Error(ex);
                // If starting the check throws synchronously, the upgrade program is still
                // launched with the same arguments before Begin reports false.
                this.ProcessUpgradeProgram("-v " + this.Runtime.GetAppVersion() + " -q");
                return false;
            }
        }

        /// <summary>
        /// 终止功能。
        /// </summary>
        /// <param name="container">依赖注入容器。未使用。</param>
        /// <returns></returns>
        public bool End(IContainer container)
        {
            return true;
        }

        /// <summary>
        /// 初始化。
        /// </summary>
        /// <param name="container">依赖注入容器。</param>
        /// <returns></returns>
        public bool Initialize(IContainer container)
        {
            return true;
        }

        /// <summary>
        /// 打开升级程序。
        /// </summary>
        /// <param name="arguments">升级程序的命令行参数</param>
        private void ProcessUpgradeProgram(string arguments)
        {
            // Only the file name part of the ProgramFolder.Default.Upgrade path is passed, with
            // true; the path this returns is the one checked and started.
            string programPath = this.Runtime.CopyFileToRuntimeFolder(new FileInfo(ProgramFolder.Default.Upgrade).Name, true);
            // When the copied program is absent, the failure is logged and nothing is started.
            if (!File.Exists(programPath))
            {
                this.Error("Cannot find program GoujianwuUpgrade.exe to carry out upgrade operation");
                return;
            }

            ProcessStartInfo startInfo = new ProcessStartInfo { FileName = programPath, Arguments = arguments };
            Process process = new Process { StartInfo = startInfo };
            // Started without waiting for it to exit.
            process.Start();
        }

        private void VerifyFiles(string downloadHost)
        {
            // All work runs on a background task, and errors are logged rather than passed back to
            // the caller.
            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        using (WebClient client = new WebClient())
                        {
                            // The URL is built as host, version and manifest name joined by
                            // slashes.
                            string manifestPath = downloadHost + "/" + this.Runtime.GetGoujianwuVersion() + "/"
                                                  + CargoManifest.ManifestName;
                            byte[] buffer = client.DownloadData(manifestPath);
                            JsonSerializer serializer = JsonSerializer.GetSerializer(JsonSerializeType.Newtonsoft);
                            CargoManifest manifest = serializer.Deserialize<CargoManifest>(Encoding.UTF8.GetString(buffer));
                            // Each entry has its own try block, so one failing file does not stop
                            // the rest.
                            foreach (var file in manifest.Files)
                            {
                                try
                                {
                                    // 文件已经存在，则略过
                                    if (File.Exists(this.Runtime.GetInstallationPath() + file.FileName))
                                    {
                                        continue;
                                    }

                                    // Keeps the text after the last backslash, so "\bin\a.dll"
                                    // gives "a.dll". With no backslash, LastIndexOf returns -1 and
                                    // the whole name is kept.
                                    string runtimeFile = file.FileName.Substring(file.FileName.LastIndexOf('\\') + 1);
                                    string filePath = this.Runtime.GetRuntimePath() + "/" + runtimeFile;
                                    // The URL uses FileName unchanged, including its backslashes.
                                    string fileUrl = downloadHost + "/" + this.Runtime.GetGoujianwuVersion() + file.FileName;

                                    // 文件不存在则尝试下载
                                    if (!File.Exists(filePath))
                                    {
                                        // A file is downloaded only when it is missing from both
                                        // the installation and the runtime folder.
                                        client.DownloadFile(fileUrl, filePath);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.Error("Error verifying file " + file.FileName);
                                    this.Error(ex);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Error("Error verifying files");
                        this.Error(ex);
                    }
                });
        }
    }
}
