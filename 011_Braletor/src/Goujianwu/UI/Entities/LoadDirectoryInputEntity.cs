/*
 * Input form model for adding a folder that asks for an alias and a folder path, neither allowed
 * empty.
 */
using Braletor.Goujianwu.UI.Attributes;

namespace Braletor.Goujianwu.UI.Entities
{
    [GoujianwuInput(Label = "添加文件夹")]
    internal class LoadDirectoryInputEntity
    {
        [GoujianwuInputProperty(Label = "文件夹别名", AllowEmpty = false)]
        public string AliasName { get; set; }

        [GoujianwuInputProperty(Label = "选择文件夹", AllowEmpty = false)]
        public string DirectoryPath { get; set; }
    }
}
