/*
 * Describes a message dialog: the header and message are fixed at construction, the owner is given
 * as a Window or as a native handle, and the button texts, icons, width, alignment and callbacks
 * stay settable.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Braletor.Goujianwu.Tools.Basic
{
	public class MessageDialogData
	{
		public MessageDialogData(string header, string message)
		{
			Header = header;
			Message = message;
		}

		public MessageDialogData(string header, string message, Window parent)
		{
			Header = header;
			Message = message;
			Parent = parent;
		}

		public MessageDialogData(string header, string message, IntPtr parentHandle)
		{
			Header = header;
			Message = message;
			ParentHandle = parentHandle;
		}

		// Properties.
		public string CancelButtonText { get; set; } = "取消";

		public string ConfirmButtonText { get; set; } = "确定";

		public string Header { get; }

		public string Message { get; }

		/// <summary>
		/// The PositiveInfinity default puts no limit on the width.
		/// </summary>
		public double MaxWidth { get; set; } = double.PositiveInfinity;

		public TextAlignment MessageAlignment { get; set; } = TextAlignment.Center;

		/// <summary>
		/// Stays IntPtr.Zero unless the handle constructor is used, just as Parent stays null
		/// unless the Window constructor is used.
		/// </summary>
		public IntPtr ParentHandle { get; } = IntPtr.Zero;

		public Window Parent { get; }

		public ImageSource TitleIcon { get; set; }

		public ImageSource TypeIcon { get; set; }

		public bool ShowCancelButton { get; set; } = true;

		public bool ShowConfirmButton { get; set; } = true;

		public Action Resolved { get; set; }

		public Action Rejected { get; set; }
	}
}
