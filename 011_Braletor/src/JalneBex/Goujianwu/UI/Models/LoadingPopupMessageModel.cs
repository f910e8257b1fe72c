namespace Braletor.JalneBex.Goujianwu.UI.Models
{
	/// <summary>
	/// Holds the texts for the loading, loaded and failed states of a message.
	/// </summary>
	public class LoadingPopupMessageModel : PopupMessageModel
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
