/*
 * Builds a NavigateCommand from a JSON "command" object that holds a URL and an auth flag.
 * Initialize fills the fields first, and CreateCommand then turns them into a runnable command.
 */
using System;
using System.Runtime.Serialization;

namespace Braletor.RalreNix.Commands.Dynamic
{
    [GoujianwuCommand("Navigate")]
    internal class GoujianwuNavigationCommand : GoujianwuUICommand
    {
        [DataMember(Name = "auth")]
        protected bool Authenticate { get; set; }

        [DataMember(Name = "url")]
        protected string Url { get; set; }

        internal override System.Windows.Input.ICommand CreateCommand()
        {
            // For this one title, a source marker is added to the URL. It is joined with "&", so
            // it extends an existing query string. Url itself is changed, so each call to
            // CreateCommand adds the marker again.
            if (string.Equals(Title, "心愿单", StringComparison.InvariantCultureIgnoreCase))
            {
                Url += "&from=Desktop_Revit_Ribbon";
            }

            return new NavigateCommand(Url, Authenticate);
        }

        internal override void Initialize(object jsonObj)
        {
            base.Initialize(jsonObj);
            // A missing key yields null. For "auth" that is treated as false.
            Url = GetValue(jsonObj, "url");
            Authenticate = GetValue(jsonObj, "auth") ?? false;
        }
    }
}
