/*
 * Requires each task to expose the time it was created.
 */
using System;

namespace Braletor.RalreNix.Interfaces
{
    public interface IRevitTask
    {
        DateTime CreateTime { get; }
    }
}
