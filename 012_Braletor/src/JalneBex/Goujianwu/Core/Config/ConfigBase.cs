/*
 * Base for configuration objects that are cached per file path in a shared static dictionary and
 * saved as JSON. Subclasses call CreateOrRead, which returns the cached instance for that path if
 * there is one, otherwise deserializes the file, otherwise builds a fresh instance and lets
 * Initialize fill in defaults; the result is cached in every case. WriteToFile saves the instance
 * back to the path it was loaded or created for.
 */
using Braletor.JalneBex.Goujianwu.Tools.Text;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Threading;

namespace Braletor.JalneBex.Goujianwu.Core.Config
{
    public abstract class ConfigBase
    {
        private static readonly object Lockobject = new object();

        protected ConfigBase(string configFilePath)
        {
            this.ConfigFilePath = configFilePath;
        }

        protected static T CreateOrRead<T>(string fileName, bool ignoreExistingFile) where T: ConfigBase
        {
            ConfigBase configBase;
            // The cache is checked first, so a path already loaded in this process is returned
            // unchanged even when ignoreExistingFile is true.
            if (Configs.ContainsKey(fileName))
            {
                configBase = Configs[fileName];
                configBase.ConfigFilePath = fileName;
            }
            else if (System.IO.File.Exists(fileName) && !ignoreExistingFile)
            {
                configBase = (ConfigBase)(object)ReadFromFile<T>(fileName);
                configBase.ConfigFilePath = fileName;
                Configs[fileName] = configBase;
            }
            else
            {
                // Fresh instance: reflection constructs T with the file name as its only
                // constructor argument. Initialize runs only on this branch and never for
                // instances read from disk.
                configBase = (ConfigBase)Activator.CreateInstance(typeof(T), (BindingFlags.Instance | BindingFlags.NonPublic), null, new object[] { fileName }, CultureInfo.InvariantCulture) as T;
                if (configBase != null)
                {
                    configBase.Initialize();
                    configBase.ConfigFilePath = fileName;
                    Configs[fileName] = configBase;
                }
            }
            return configBase as T;
        }

        public void WriteToFile()
        {
            JsonHelper.Helper.Serialize(this, this.ConfigFilePath);
        }

        protected virtual void Initialize()
        {
        }

        protected string ConfigFilePath { get; set; }

        protected static Dictionary<string, ConfigBase> Configs { get; set; } = new Dictionary<string, ConfigBase>();

        private static T ReadFromFile<T>(string fileName) where T: ConfigBase
        {
            // Lookup, deserialization and insertion happen under one lock so that two readers of
            // the same file can't both insert it; Add would throw on a duplicate key.
            Monitor.Enter(Lockobject);
            try
            {
                if (!System.IO.File.Exists(fileName))
                {
                    return default;
                }
                if (Configs.ContainsKey(fileName))
                {
                    return Configs[fileName] as T;
                }
                T item = JsonHelper.Helper.DeserializeFromFile<T>(fileName);
                Configs.Add(fileName, item);
                return Configs[fileName] as T;
            }
            finally
            {
                Monitor.Exit(Lockobject);
            }
        }
    }
}
