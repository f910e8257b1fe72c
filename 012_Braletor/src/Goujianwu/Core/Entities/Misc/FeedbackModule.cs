/*
 * Modules a feedback record can come from, numbered 0 (Deploy) to 7 (Ribbon).
 */
namespace Braletor.Goujianwu.Core.Entities.Misc
{
	public enum FeedbackModule
	{
		Deploy,
		Hotkey,
		Main,
		MyModule,
		Popup,
		PublicModule,
		Recent,
		Ribbon
	}
}
