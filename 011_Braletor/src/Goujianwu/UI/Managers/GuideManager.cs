/*
 * Records, per application version, whether the guide has been shown, kept as a JSON list of
 * version and flag entries. A single static instance opens the storage file named by the content
 * folder configuration. The HasShown getter reads the list and finds the entry whose version
 * string matches the current one. The setter updates or appends that entry and writes the whole
 * list back. Exceptions are passed to Error, and a failed read yields false.
 */
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Tools.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using Folders = Braletor.Goujianwu.Core.Folders;

namespace Braletor.Goujianwu.UI.Managers
{
    class GuideManager : RuntimeObject
    {
        static GuideManager()
        {
            Manager = new GuideManager();
        }

        private GuideManager()
        {
            Store = new JsonFileStorage<List<GuideInfo>>(Folders.ContentFolder.Default.GuideConfigFile);
        }

        public static GuideManager Manager { get; }

        public bool HasShown
        {
            get
            {
                try
                {
                    // With no matching entry the result is false, so each new main or sub version
                    // starts out as not shown.
                    return Store.Read().FirstOrDefault(guide => guide.Version == CurrentVersionString)?.Shown ?? false;
                }
                catch(Exception e)
                {
                    Error(e);
                    return false;
                }
            }
            set
            {
                try
                {
                    string version = CurrentVersionString;
                    // A null read is treated as an empty list, so the first write stores a single
                    // entry.
                    List<GuideInfo> infos = Store.Read() ?? new List<GuideInfo>();
                    GuideInfo info = infos.FirstOrDefault(g => g.Version == version);
                    if (info == null)
                    {
                        infos.Add(new GuideInfo() { Version=CurrentVersionString,Shown=value});
                    }
                    else
                    {
                        info.Shown = value;
                    }
                    Store.Store(infos);
                }
                catch(Exception e)
                {
                    Error(e);
                }
            }
        }

        string CurrentVersionString
        {
            get
            {
                // Only MainVersion and SubVersion are used, e.g. 2 and 5 give "V2.5"; a null
                // version gives "V.".
                return $"V{GoujianwuVersion?.MainVersion}.{GoujianwuVersion?.SubVersion}";
            }
        }

        Core.Version _version = null;
        Core.Version GoujianwuVersion
        {
            get
            {
                // Parsed on first access and cached; a null parse result is parsed again on the
                // next access.
                return _version ?? (_version = Core.Version.Parse(Runtime.GetGoujianwuVersion()));
            }
        }

        JsonFileStorage<List<GuideInfo>> Store { get; }

        public class GuideInfo
        {
            public bool Shown { get; set; }
            public string Version { get; set; }
        }
    }
}
