/*
 * Exposes a PopupMessageModel for binding and hides it in two steps. A close request first sets
 * UnLoading, and a one-shot 200 ms timer then clears Show for real. A message with a positive
 * Timeout starts a 100 ms periodic timer the first time Show is read while visible, and reaching
 * the timeout starts the same two-step hide. Timer callbacks run on thread-pool threads, so the
 * notifications they raise arrive off the UI thread.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.JalneBex.Goujianwu.Tools.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Commands;
using Braletor.JalneBex.Goujianwu.UI.Entities;
using Braletor.JalneBex.Goujianwu.UI.Models;
using Braletor.JalneBex.Goujianwu.UI.Properties;

namespace Braletor.JalneBex.Goujianwu.UI.Facades
{
    public class PopupMessageFacade : ObservableObject, IFacade<PopupMessageModel>
    {
        private bool _unloading;

        public PopupMessageFacade(PopupMessageModel model)
        {
            this.Model = model;
            // Closing goes through the Show setter, so it gets the 200 ms unloading delay instead
            // of hiding at once.
            this.CloseCommand = (ICommand)new DelegateCommand((Action<object>)(parameter => this.Show = false));
        }

        public ICommand CloseCommand { get; }

        private static ImageSource AttentionImage { get; } = Resources.attention.AsImageSource(96, 96);

        public virtual ImageSource Icon
        {
            get
            {
                switch (this.Model.Type)
                {
                    case MessageType.Info:
                        return PopupMessageFacade.InfoImage;
                    case MessageType.Error:
                        return PopupMessageFacade.AttentionImage;
                    default:
                        return (ImageSource)null;
                }
            }
        }

        private static ImageSource InfoImage { get; } = Resources.done.AsImageSource(96, 96);

        public virtual string Message
        {
            get
            {
                return this.Model.Message;
            }
        }

        public bool Show
        {
            get
            {
                // The timer starts lazily on read. With Timeout 1000 the callback, adding 100 per
                // tick, reaches the limit after ten ticks, about one second, and unloading adds
                // 200 ms before the message hides.
                if (this.Model.Show && this.Model.Timeout > 0 && this.Timer == null)
                    this.Timer = new System.Threading.Timer((System.Threading.TimerCallback)(obj =>
           {
               this.TimeConsumed += 100;
               if (this.Model.Timeout <= this.TimeConsumed)
               {
                   this.Timer?.Dispose();
                   this.UnLoading = true;
               }
           }), (object)null, 0, 100);
                return this.Model.Show;
            }
            set
            {
                // The first hide request on a visible message only starts unloading. The later
                // Show = false from the timer arrives with UnLoading true and falls through to the
                // reset below. Clearing Timer there lets a new timer start if the message is shown
                // again.
                if (this.Model.Show && !value && !this.UnLoading)
                {
                    this.UnLoading = true;
                }
                else
                {
                    if (!value)
                    {
                        this.Timer?.Dispose();
                        this.Timer = null;
                        this.TimeConsumed = 0;
                        this.UnLoading = false;
                    }
                    this.Model.Show = value;
                    this.OnPropertyChanged("Show");
                }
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
                this._unloading = value;
                // Each true assignment starts another one-shot 200 ms timer.
                if (this._unloading)
                    new System.Threading.Timer((System.Threading.TimerCallback)(obj =>
           {
               this.Show = false;
           }), (object)null, 200, -1);
                this.OnPropertyChanged("UnLoading");
            }
        }

        private int TimeConsumed { get; set; }

        private System.Threading.Timer Timer { get; set; }

        public PopupMessageModel Model { get; }
    }
}
