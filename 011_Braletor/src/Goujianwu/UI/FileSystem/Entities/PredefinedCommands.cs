namespace Braletor.Goujianwu.UI.FileSystem.Entities
{
    /// <summary>
    /// The commands a file-system view knows by name. A command provider registers a command under
    /// Name() of one of these, and operation services look it up the same way.
    /// </summary>
    public enum PredefinedCommands
    {
        None,
        CloudSaveAs,
        CreateFolder,
        CreateTags,
        Cut,
        Delete,
        DeleteDirectory,
        Download,
        Execute,
        MakeDirectory,
        NavUp,
        NewFile,
        Normalize,
        Open,
        OpenFile,
        Paste,
        ProjectContentLayout,
        Property,
        Remove,
        Rename,
        Replace,
        Return,
        Save,
        Search,
        SelectionAll,
        Star,
        Upload
    }
}
