/*
 * Loads the release notes once the view model is initialized. It asks the application service for
 * notes, keeps those whose Show is true, wraps each in a ReleaseNoteFacade, and publishes the
 * resulting array. A failure result or an exception leaves an empty array instead of null once
 * loading ends.
 */
using System;
using System.Linq;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Views;

namespace Braletor.Goujianwu.UI.ViewModels.Upgrade
{
	[TargetView( typeof( ReleaseHistoryView ) )]
	public class ReleaseHistoryViewModel : BaseViewModel
	{
		#region Init

		public override void OnInitialized()
		{
			base.OnInitialized();
			// RefreshReleaseNotes is async void, so OnInitialized returns before the notes arrive,
			// and the array is set later through change notification.
			RefreshReleaseNotes();
		}

		#endregion

		#region Properties

		private ReleaseNoteFacade[] _releaseNoteFacades;

		public ReleaseNoteFacade[] ReleaseNoteFacades
		{
			get { return _releaseNoteFacades; }
			set
			{
				_releaseNoteFacades = value;
				OnPropertyChanged();
			}
		}

		#endregion

		#region Methods

		private async void RefreshReleaseNotes()
		{
			try
			{
				var getReleaseNotesResult = await Container.GetService<IApplicationService>().GetReleaseNotes();
				// Only entries with Show equal to true are kept. A failed result yields an empty
				// array.
				ReleaseNoteFacades = getReleaseNotesResult.Result == Result.Success
					? getReleaseNotesResult.Data.Where( releaseNoteEntity => releaseNoteEntity.Show == true ).Select( releaseNoteEntity => new ReleaseNoteFacade( releaseNoteEntity ) ).ToArray()
					: new ReleaseNoteFacade[ 0 ];
			}
			catch ( Exception e )
			{
				Error( e );
				ReleaseNoteFacades = new ReleaseNoteFacade[ 0 ];
			}
		}

		#endregion
	}
}
