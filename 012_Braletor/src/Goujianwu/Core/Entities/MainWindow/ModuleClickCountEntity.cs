using System;

namespace Braletor.Goujianwu.Core.Entities.MainWindow
{
    /// <summary>
    /// 模块点击次数
    /// </summary>
    [Serializable]
    public class ModuleClickCountEntity
    {
        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// 点击次数
        /// </summary>
        public int ClickCount { get; set; }

        /// <summary>
        /// 是否有新功能
        /// </summary>
        public bool? HasNewFunction { get; set; }
    }
}
