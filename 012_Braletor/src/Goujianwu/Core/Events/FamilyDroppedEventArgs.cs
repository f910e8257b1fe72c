/*
 * Event data that carries one string id, set once at construction.
 */
using System;

namespace Braletor.Goujianwu.Core.Events
{
    public class FamilyDroppedEventArgs : EventArgs
    {
        public string Id { get; }

        public FamilyDroppedEventArgs(string id)
        {
            Id = id;
        }
    }
}
