using System;

namespace Braletor.Goujianwu.Core.Events
{
	/// <summary>
	/// Progress of a running operation as a fraction, from 0 (started) to 1 (done).
	/// </summary>
	public class ProgressChangedEventArgs : EventArgs
	{
		public ProgressChangedEventArgs(double progress)
		{
			Progress = progress;
		}

		public double Progress { get; }
	}
}
