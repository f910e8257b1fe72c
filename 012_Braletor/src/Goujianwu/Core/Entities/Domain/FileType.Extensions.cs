/*
 * Converts FileType to and from nullable integers, server strings (COMP, MODEL, TEMPLATE) and
 * Chinese display names. FromValueString and ToValueString mirror each other. Unmatched input
 * gives Unknown on the way in and null on the way out.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using System;

namespace Braletor.Goujianwu.Core.Entities.Domain
{
	public static class FileTypeExtensions
	{
		public static FileType? FromValueInt(this int? integer)
		{
			if (!integer.HasValue)
			{
				return null;
			}

			try
			{
				return (FileType)integer.Value;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static FileType FromValueString(string fileTypeStr)
		{
			// Trim and ToUpper make the match case-insensitive and ignore surrounding spaces, so "
			// model " maps to Rvt; a null string falls through to Unknown.
			string upperCaseStr = fileTypeStr?.Trim()?.ToUpper();

			switch (upperCaseStr)
			{
				case "COMP":
					return FileType.Rfa;
				case "TEMPLATE":
					return FileType.Rte;
				case "MODEL":
					return FileType.Rvt;
				default:
					return FileType.Unknown;
			}
		}

		/// <summary>
		/// Aliases such as Component or Template share the value of Rfa or Rte, so they get the
		/// same display name.
		/// </summary>
		public static string GetName(this FileType fileType)
		{
			switch (fileType)
			{
				case FileType.Unknown:
					return "未知";
				case FileType.Rfa:
					return "构件(.rfa)";
				case FileType.Rvt:
					return "模型(.rvt)";
				case FileType.Rte:
					return "样板(.rte)";
				default:
					return string.Empty;
			}
		}

		public static int? ToValueInt(this FileType fileType)
		{
			try
			{
				return (int)fileType;
			}
			catch (Exception)
			{
				return null;
			}
		}


		public static string ToValueString(this FileType fileType)
		{
			switch (fileType)
			{
				case FileType.Unknown:
					return null;
				case FileType.Rfa:
					return "COMP";
				case FileType.Rvt:
					return "MODEL";
				case FileType.Rte:
					return "TEMPLATE";
				default:
					return null;
			}
		}
	}
}
