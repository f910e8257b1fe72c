/*
 * Describes one family file to load: a fresh GUID Id per task, FileName refreshed whenever
 * FilePath is set, an MD5 computed on first read then cached, and an overwrite choice left null
 * until decided.
 */
using System;
using System.IO;
using Braletor.Goujianwu.Revit.Addin.Extensions;
using Braletor.Goujianwu.Tools.OS;

namespace Braletor.RalreNix.Entities
{
	class FamilyLoadingTask: RevitTask
	{
		private string _filePath;
		private string _md5;

		public FamilyLoadingTask()
		{
			Id = Guid.NewGuid().ToString();
		}

		public FileName FileName { get; private set; }

		public string FilePath
		{
			get => _filePath;
			set
			{
				_filePath = value;
				FileName = new FileName(new FileInfo(_filePath).Name);
			}
		}

		public string Id { get;  }

		public string Md5 => _md5 ?? (_md5 = new FileInfo(FilePath).Md5());

		public bool? OverwriteExistingFamily { get; set; }
	}
}
