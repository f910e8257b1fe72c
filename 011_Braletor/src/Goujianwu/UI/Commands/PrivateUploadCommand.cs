using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.Services.FileSystems;

namespace Braletor.Goujianwu.UI.Commands
{
    /// <summary>
    /// Uploads the local family files the user picks into the current directory of the private
    /// cloud; the file system hands them to the upload service.
    /// </summary>
    internal class PrivateUploadCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.Upload.Name();
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            return context.GetCurrentDirectory() != null;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                var files = await context.GetViewService().SelectLocalFiles();
                // A cancelled picker gives no files, and nothing is uploaded.
                if (files == null || files.Length == 0)
                {
                    return;
                }

                (context.GetFileSystem() as GoujianwuFileSystem)?.Store(context.GetCurrentDirectory(), files);
                context.GetViewService()?.NotifyInfo("已加入上传列表");
            }
            catch (Exception ex)
            {
                Error(ex);
                context.GetViewService()?.NotifyError("上传失败");
            }
        }
    }
}
