namespace Braletor.JalneBex.Upgrade.Manifest
{
    /// <summary>
    /// 文件格式，枚举值与默认的升级后文件夹一一对应。
    /// </summary>
    public enum CargoFileType
    {
        /// <summary>
        /// 未识别的文件。
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// 入口文件。可以协助下载升级文件，也可以在升级过程中，引导用户选择升级模式（强制升级或在线升级）。
        /// 由GoujianwuUpgrade选择性使用。
        /// </summary>
        Entrance = 0,

        /// <summary>
        /// 可执行文件，升级目标路径为执行文件所在的文件夹路径。
        /// 由GoujianwuUpgrade选择性使用。
        /// </summary>
        Executive = 1,

        /// <summary>
        /// 库文件，升级目标路径为执行文件所在的文件夹路径。
        /// 由GoujianwuUpgrade选择性使用。
        /// </summary>
        Library = 2,

        /// <summary>
        /// Manifest描述文件，指示升级后的文件应该放置在显示的目标位置。
        /// 由GoujianwuUpgrade选择性使用。
        /// </summary>
        Manifest = 3,

        /// <summary>
        /// GoujianwuAddin插件文件，同时也是插件文件夹内的内容，插件文件夹的完整路径定义为GoujianwuAddin的Manifest文件所在的路径。
        /// 由GoujianwuUpgrade选择性使用。
        /// 当GoujianwuAddin需要升级时，是作为插件模块来升级，也就是说，由GoujianwuUpgrade关闭所有的Revit进程，
        /// 将也是作为Cargo进行打包，及其Manifest文件，将Cargo升级至指定位置。Cargo的升级逻辑可以与Manifest保持一致如下：
        /// 1.可以定义类型为Plugin的文件，升级至其它文件夹，由GoujianwuAddin自行处理被占用的文件。
        /// 2.不定义类型为Plugin的文件，直接通过当前任务中所定义的文件列表进行覆盖更新。
        /// </summary>
        Plugin = 4
    }
}
