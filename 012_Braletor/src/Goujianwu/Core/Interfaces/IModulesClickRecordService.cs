/*
 * Counts clicks on UI modules. TryRecordClick takes a module name, and ModuleClickRecordDictionary
 * holds the cached counts under string keys. RefreshModulesClickRecordDictionaryFinished passes
 * the refreshed dictionary to listeners. The dictionary also has a public setter, so callers can
 * replace it outright.
 */
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.MainWindow;
using Braletor.Goujianwu.Tools.Events;
using System;
using System.Collections.Generic;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IModulesClickRecordService
    {
        /// <summary>
        /// 界面模块点击记录缓存字典对象
        /// </summary>
        Dictionary<string, ModuleClickCountEntity> ModuleClickRecordDictionary { get; set; }

        
        /// <summary>
        /// 刷新界面模块点击记录缓存字典结束事件处理
        /// </summary>
        event EventHandler<GeneralEventArgs<Dictionary<string, ModuleClickCountEntity>>> RefreshModulesClickRecordDictionaryFinished;

        /// <summary>
        /// 尝试记录界面模块点击
        /// </summary>
        /// <param name="moduleName">模块名称</param>
        void TryRecordClick(string moduleName);
    }
}
