/*
 * Extends PopupMessage with three texts for the loading, loaded and failed stages. The constructor
 * stores each exactly as given, nulls included, and they are read-only afterwards.
 */
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.Models
{
	internal class LoadingPopupMessageModel : PopupMessage
	{
		public LoadingPopupMessageModel(string loadingMessage, string loadedMessage, string failedMessage)
		{
			LoadingMessage = loadingMessage;
			LoadedMessage = loadedMessage;
			FailedMessage = failedMessage;
		}


		internal string LoadingMessage { get; }
		internal string LoadedMessage { get; }
		internal string FailedMessage { get; }

		// ReSharper disable once UnusedAutoPropertyAccessor.Local
		private int Timeout { get; } = -1;
	}
}
