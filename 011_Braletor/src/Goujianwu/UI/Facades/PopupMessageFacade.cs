/*
 * Controls one popup message on the view side and turns its timeout into a two-stage close.
 * Reading Show while the message is visible and unexpired kicks HideTimer, which re-arms every 100
 * ms until the timeout has passed and then sets UnLoading. Setting UnLoading starts
 * UnloadingTimer, which sets Show to false 200 ms later, so UnLoading stays true for that span
 * before the message disappears. The facade registers itself with the model through OnInitialized
 * and re-raises the model's Show changes as its own.
 */
namespace Braletor.Goujianwu.UI.Facades
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Input;

    using Braletor.Goujianwu.UI.Commands;
    using Braletor.Goujianwu.UI.Entities;
    using Braletor.Goujianwu.UI.Interfaces;

    public class PopupMessageFacade : ObservableObject, IFacade<IPopupMessage>, IPopupMessageController, IProgress<double>
    {
        private double _progress;

        private bool _unloading;

        public PopupMessageFacade(IPopupMessage model)
        {
            this.Model = model;
            // Closing goes through the Show setter, so a visible message first enters the
            // unloading stage.
            this.CloseCommand = new DelegateCommand(parameter => this.Show = false);
            this.HideTimer = new Timer(
                state =>
                    {
                        // For example, with a 3 s timeout a poll at 3.05 s sets UnLoading and
                        // disposes this timer, while earlier polls re-arm it for 100 ms.
                        if (DateTime.Now - this.Model.CreateTime > this.Model.Timeout)
                        {
                            this.UnLoading = true;
                            this.HideTimer.Dispose();
                        }
                        else
                        {
                            this.HideTimer.Change(100, Timeout.Infinite);
                        }
                    },
                null,
                Timeout.Infinite,
                Timeout.Infinite);
            this.UnloadingTimer = new Timer(
                obj =>
                {
                    // UnLoading is already true here, so the Show setter writes false through to
                    // the model.
                    this.Show = false;
                    this.UnloadingTimer.Dispose();
                },
                null,
                Timeout.Infinite,
                Timeout.Infinite);
            var notify = this.Model as INotifyPropertyChanged;
            if (notify != null)
            {
                notify.PropertyChanged += this.NotifyPropertyChanged_PropertyChanged;
            }
            // Registered only after both timers exist, because a model calling Finish starts
            // UnloadingTimer.
            this.Model.OnInitialized(this);
        }

        public ICommand CloseCommand { get; }

        public IPopupMessage Model { get; }

        public double Progress
        {
            get
            {
                return this._progress;
            }
            set
            {
                this._progress = value;
                this.OnPropertyChanged("HasProgress");
                this.OnPropertyChanged("Progress");
            }
        }

        public bool HasProgress
        {
            get
            {
                return this._progress > 0;
            }
        }

        public bool Show
        {
            get
            {
                if (this.Model.Show && DateTime.Now - this.Model.CreateTime < this.Model.Timeout)
                {
                    this.HideTimer.Change(0, Timeout.Infinite);
                }
                return this.Model.Show;
            }
            set
            {
                // A first hide request on a visible message only starts unloading; the model
                // changes on a later set, normally the one from UnloadingTimer.
                if (this.Model.Show && !value && !this.UnLoading)
                {
                    this.UnLoading = true;
                    return;
                }
                this.Model.Show = value;
                this.OnPropertyChanged("Show");
            }
        }

        public bool UnLoading
        {
            get
            {
                return this._unloading;
            }
            set
            {
                // Only the change from false to true arms the timer, so repeated requests do not
                // postpone the close.
                if (value && !this._unloading)
                {
                    this.UnloadingTimer.Change(200, Timeout.Infinite);
                }
                this._unloading = value;
                this.OnPropertyChanged("UnLoading");
            }
        }

        private Timer HideTimer { get; }

        private Timer UnloadingTimer { get; }

        public IProgress<double> GetProgressReporter()
        {
            return this;
        }

        public void Finish()
        {
            this.UnLoading = true;
        }

        public void Report(double value)
        {
            this.Progress = value;
        }

        private void NotifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Show")
            {
                this.OnPropertyChanged("Show");
            }
        }
    }
}
