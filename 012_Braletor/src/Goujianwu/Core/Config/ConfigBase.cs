/*
 * Base class for settings objects kept as JSON files, with one shared instance per file path in
 * the static Configs dictionary. CreateOrRead first returns any cached instance for the path.
 * Otherwise it deserializes the file if the file exists and ignoreExistingFile is false. Failing
 * both, it constructs T with the path and runs Initialize for defaults. It caches whichever
 * instance it got. WriteToFile serializes the object back to ConfigFilePath.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Braletor.Goujianwu.Tools.Text;

namespace Braletor.Goujianwu.Core.Config
{
	[DataContract]
	public abstract class ConfigBase
	{
		private static readonly object Lockobject = new object();

		protected ConfigBase(string configFilePath) => ConfigFilePath = configFilePath;

		protected string ConfigFilePath { get; set; }

		protected static Dictionary<string, ConfigBase> Configs { get; set; } = new Dictionary<string, ConfigBase>();

		protected static T CreateOrRead<T>(string fileName, bool ignoreExistingFile)
			where T : ConfigBase
		{
			ConfigBase configBase;
			// A cached instance wins even when ignoreExistingFile is true, so that flag only
			// matters for paths not yet in Configs.
			if (Configs.ContainsKey(fileName))
			{
				configBase = Configs[fileName];
				configBase.ConfigFilePath = fileName;
			}
			else if (File.Exists(fileName) && !ignoreExistingFile)
			{
				configBase = ReadFromFile<T>(fileName);
				configBase.ConfigFilePath = fileName;
				Configs[fileName] = configBase;
			}
			else
			{
				configBase =
					Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { fileName }, CultureInfo.InvariantCulture) as T;
				
				if (configBase != null)
				{
					configBase.Initialize();
					configBase.ConfigFilePath = fileName;
					Configs[fileName] = configBase;
				}
			}

			return configBase as T;
		}

		private static T ReadFromFile<T>(string fileName)
			where T : ConfigBase
		{
			lock (Lockobject)
			{
				if (!File.Exists(fileName))
				{
					return default;
				}

				if (Configs.ContainsKey(fileName))
				{
					return Configs[fileName] as T;
				}

				var configBase = JsonHelper.Helper.DeserializeFromFile<T>(fileName);
				Configs.Add(fileName, configBase);
				return Configs[fileName] as T;
			}
		}

		/// <summary>
		/// In this code, CreateOrRead calls this only on a freshly constructed instance, never on
		/// one read from file or cache. The base version does nothing.
		/// </summary>
		protected virtual void Initialize()
		{
		}

		public void WriteToFile() => JsonHelper.Helper.Serialize(this, ConfigFilePath);
	}
}
