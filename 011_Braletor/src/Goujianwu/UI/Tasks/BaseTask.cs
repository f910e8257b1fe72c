/*
 * Runs a batch of items one at a time and shows progress in a popup message. Each item has a state
 * in Tasks that starts as Pending. Run processes the items still Pending through the subclass's
 * HandleTask and marks each one Done or Failed. After every item it reports the fraction no longer
 * Pending. Pause and Stop set flags that are checked before each item, so the item in progress
 * finishes first. Resume clears the pause flag and runs the remaining Pending items again.
 */
namespace Braletor.Goujianwu.UI.Tasks
{
    using Braletor.Goujianwu.Core;
    using Braletor.Goujianwu.UI.Entities;
    using Braletor.Goujianwu.UI.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;

    abstract class BaseTask<T> : ObservableObject, ITask
    {
        private IPopupMessageService _popupMessageService;
        /// <summary>
        /// The delay in milliseconds that AfterRunning waits between setting the result icon and
        /// reporting full progress.
        /// </summary>
        protected virtual int DelayAfterRunning { get; } = 3000;
        public DateTime CreateTime { get; }
        public string Id { get; }
        public TaskResult Result
        {
            get
            {
                // States combine with the precedence Running, Pending, Failed, Done. For example,
                // {Done, Failed, Pending} gives Pending, and an empty batch gives Done.
                if (Tasks.Any(content => content.Value == TaskResult.Running))
                {
                    return TaskResult.Running;
                } else if (Tasks.Any(content => content.Value == TaskResult.Pending))
                {
                    return TaskResult.Pending;
                } else if (Tasks.Any(content => content.Value == TaskResult.Failed))
                {
                    return TaskResult.Failed;
                }
                return TaskResult.Done;
            }
        }

        protected ProgressPopupMessage PopupMessage { get; set; }
        protected IDictionary<T, TaskResult> Tasks { get; }
        private bool IsPaused { get; set; }
        private bool IsStopped { get; set; }
        private IPopupMessageService PopupMessageService
        {
            get
            {
                return _popupMessageService ?? (_popupMessageService = Container.GetService<IPopupMessageService>());
            }
        }

        protected BaseTask(IEnumerable<T> tasks)
        {
            CreateTime = DateTime.Now;
            Id = Guid.NewGuid().ToString();
            // ToDictionary throws on duplicate keys, so the items must be distinct under T's
            // equality or the constructor fails.
            Tasks = tasks.ToDictionary(task => task, task => TaskResult.Pending);
        }

        public Task Pause()
        {
            IsPaused = true;
            return Task.FromResult(true);
        }

        public Task Resume()
        {
            IsPaused = false;
            return Run();
        }

        public async Task Run()
        {
            try
            {
                // This guard stops a second Run from starting while an item is marked Running.
                if (Result == TaskResult.Running)
                {
                    return;
                }
                PopupMessage?.Close();
                PopupMessage = new ProgressPopupMessage();
                // The pending items are copied to an array first because the loop writes to Tasks,
                // and writing to a dictionary while enumerating it throws. Failed items are not
                // retried.
                KeyValuePair<T, TaskResult>[] tasks = (from task in Tasks where task.Value == TaskResult.Pending select task).ToArray();
                await BeforeRunning();
                object options = await GetOptions();
                PopupMessage.SetIcon(MessageIcons.GetLoadingIconTemplate(new Size(16, 16), Color.FromRgb(250, 90, 90)));
                Report();
                PopupMessageService.ShowMessage(PopupMessage);
                for (int i = 0; i < tasks.Length; i++)
                {
                    if (IsPaused)
                    {
                        // Returning here skips AfterRunning and Finish; a later Resume closes this
                        // popup and opens a new one.
                        return;
                    }
                    if (IsStopped)
                    {
                        return;
                    }
                    T task = tasks[i].Key;
                    try
                    {
                        // Marking the item Running before the await makes Result report Running
                        // while it is handled, which is what the guard at the top relies on.
                        Tasks[task] = TaskResult.Running;
                        Tasks[task] = await HandleTask(task, options) ? TaskResult.Done : TaskResult.Failed;
                    } catch (Exception ex)
                    {
                        Error(ex);
                        Tasks[task] = TaskResult.Failed;
                    } finally
                    {
                        Report();
                    }
                }
                await AfterRunning();
                PopupMessage.Finish();
            } catch (Exception ex)
            {
                Error(ex);
            }
        }

        public Task Stop()
        {
            IsStopped = true;
            PopupMessage?.Close();
            return Task.FromResult(true);
        }

        protected virtual async Task AfterRunning()
        {
            PopupMessage.SetIcon(Result == TaskResult.Done ? MessageIcons.InfoImage : MessageIcons.AttentionImage);
            await Task.Delay(DelayAfterRunning);
            PopupMessage.Report(1);
        }

        protected virtual Task BeforeRunning()
        {
            return Task.Delay(0);
        }

        protected abstract Task<object> GetOptions();
        protected abstract Task<bool> HandleTask(T task, object options);

        private void Report()
        {
            int accomplished = Tasks.Count(task => task.Value != TaskResult.Pending);
            // For example, 4 items with 1 Done and 1 Failed report 2 / 4 = 0.5. An empty batch
            // divides 0.0 by 0, which gives NaN.
            PopupMessage.Report(accomplished * 1.0 / Tasks.Count);
        }
    }
}
