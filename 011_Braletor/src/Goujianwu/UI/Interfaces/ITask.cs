/*
 * Contract for a task with an id, a creation time and a result state, controlled by async run,
 * pause, resume and stop.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.Interfaces
{
    internal interface ITask
    {
        DateTime CreateTime { get; }

        string Id { get; }

        TaskResult Result { get; }

        Task Pause();
        Task Resume();
        Task Run();

        Task Stop();
    }
}
