using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.FileSystem.Services
{
    /// <summary>
    /// Builds operations from the commands of a command provider. An operation is made once per
    /// key and then reused, so a header or size set on it stays for later lists.
    /// </summary>
    public abstract class BaseOperationService : LogObject, IOperationService
    {
        private ConcurrentDictionary<string, OperationEntity> _operations;

        protected BaseOperationService(ICommandProvider provider)
        {
            Provider = provider;
        }

        public event EventHandler RefreshRequired;

        protected ICommandProvider Provider { get; }

        /// <summary>
        /// Made on the first operation asked for.
        /// </summary>
        private ConcurrentDictionary<string, OperationEntity> Operations =>
            _operations ?? (_operations = new ConcurrentDictionary<string, OperationEntity>());

        public abstract Task<OperationEntity[]> GetOperations(IFileSystemContext context);

        /// <summary>
        /// The operations of the given services for the context, one service after another (a bar made
        /// of several sections); a missing service or operation is left out.
        /// </summary>
        public static async Task<OperationEntity[]> GetOperations(IFileSystemContext context, params IOperationService[] services)
        {
            var operations = new List<OperationEntity>();
            foreach (var service in services.Where(service => service != null))
            {
                operations.AddRange(await service.GetOperations(context) ?? new OperationEntity[0]);
            }
            return operations.Where(operation => operation != null).ToArray();
        }

        /// <summary>
        /// Runs on the context the first of the service's operations for it whose command can run there (the
        /// default operation of a double-clicked item); nothing runs when none can.
        /// </summary>
        public static async Task ExecuteFirst(IFileSystemContext context, IOperationService service)
        {
            var operation = (await GetOperations(context, service)).FirstOrDefault(candidate => candidate.Command?.CanExecute(context) ?? false);
            operation?.Command.Execute(context);
        }

        /// <summary>
        /// The operations of the predefined commands, in the order given; a key with no command is left out.
        /// </summary>
        protected List<OperationEntity> CreateOperations(params PredefinedCommands[] keys)
        {
            return keys.Select(key => GetOperation(key)).Where(operation => operation != null).ToList();
        }

        /// <summary>
        /// The operation for the command registered under the key, built on first use with the key
        /// as its name and header; the setup runs on every call. Null when nothing is registered
        /// under the key.
        /// </summary>
        protected OperationEntity GetOperation(string key, Action<OperationEntity> setup = null)
        {
            var command = Provider?.GetCommandByKey(key);
            if (command == null)
            {
                return null;
            }

            var operation = Operations.GetOrAdd(key, name => new OperationEntity
            {
                Name = name,
                Header = name,
                Command = command
            });
            setup?.Invoke(operation);
            return operation;
        }

        /// <summary>
        /// As GetOperation(string), with the header GetOperationHeader gives for the command.
        /// </summary>
        protected OperationEntity GetOperation(PredefinedCommands key, Action<OperationEntity> setup = null)
        {
            var isNew = !Operations.ContainsKey(key.Name());
            var operation = GetOperation(key.Name());
            if (operation == null)
            {
                return null;
            }

            if (isNew)
            {
                operation.Header = GetOperationHeader(key);
            }

            setup?.Invoke(operation);
            return operation;
        }

        /// <summary>
        /// The header a predefined command's operation starts with.
        /// </summary>
        protected virtual string GetOperationHeader(PredefinedCommands operation)
        {
            switch (operation)
            {
                case PredefinedCommands.CloudSaveAs:
                    return "另存到云盘";
                case PredefinedCommands.CreateFolder:
                    return "新建文件夹";
                case PredefinedCommands.CreateTags:
                    return "添加标签";
                case PredefinedCommands.Cut:
                    return "剪切";
                case PredefinedCommands.Delete:
                    return "删除";
                case PredefinedCommands.DeleteDirectory:
                    return "移除文件夹";
                case PredefinedCommands.Download:
                    return "下载";
                case PredefinedCommands.Execute:
                case PredefinedCommands.OpenFile:
                case PredefinedCommands.ProjectContentLayout:
                    return "布置";
                case PredefinedCommands.MakeDirectory:
                    return "添加文件夹";
                case PredefinedCommands.NavUp:
                    return "返回上一级";
                case PredefinedCommands.NewFile:
                    return "新建";
                case PredefinedCommands.Open:
                    return "打开";
                case PredefinedCommands.Paste:
                    return "粘贴";
                case PredefinedCommands.Property:
                    return "属性";
                case PredefinedCommands.Remove:
                    return "移除";
                case PredefinedCommands.Rename:
                    return "重命名";
                case PredefinedCommands.Replace:
                    return "替换";
                case PredefinedCommands.Return:
                    return "返回";
                case PredefinedCommands.Save:
                    return "保存";
                case PredefinedCommands.Search:
                    return "搜索";
                case PredefinedCommands.SelectionAll:
                    return "全选";
                case PredefinedCommands.Star:
                    return "收藏";
                case PredefinedCommands.Upload:
                    return "上传";
                default:
                    return operation.Name();
            }
        }

        protected void OnRefreshRequired()
        {
            RefreshRequired?.Invoke(this, EventArgs.Empty);
        }
    }
}
