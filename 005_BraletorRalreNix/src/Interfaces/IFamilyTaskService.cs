/*
 * Declares adding, getting and clearing tasks, chosen by the type argument T. T must be a class
 * that implements IRevitTask.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.RalreNix.Entities;

namespace Braletor.RalreNix.Interfaces
{
    internal interface IFamilyTaskService
    {
        void AddTask<T>(T data) where T : class, IRevitTask;

        void ClearTasks<T>() where T : class, IRevitTask;

        T GetTask<T>() where T : class, IRevitTask;
    }
}
