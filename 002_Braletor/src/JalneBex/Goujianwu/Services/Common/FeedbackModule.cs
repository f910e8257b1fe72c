/*
 * Values passed as the module argument of IFeedback.Feedback to tell feedback sources apart.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Common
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
