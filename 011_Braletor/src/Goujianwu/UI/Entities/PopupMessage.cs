/*
 * Observable model of a transient popup notification, holding an id, a creation time, text, an
 * icon given either as an image or as a template, visibility and a timeout. Every property setter
 * raises a change notification, so bound views and controllers follow changes. A controller is
 * attached through OnInitialized, and Finish then hands the close request to it, while Close only
 * sets Show to false.
 */
namespace Braletor.Goujianwu.UI.Entities
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    using Braletor.Goujianwu.UI.Controls;
    using Braletor.Goujianwu.UI.Interfaces;

    internal class PopupMessage : ObservableObject, IPopupMessage
    {
        private string _message;

        private ImageSource _messageIcon;

        private DataTemplate _messageIconTemplate;

        private bool _show;

        /// <summary>
        /// Default lifetime of three seconds, which the controlling facade measures from
        /// CreateTime.
        /// </summary>
        private TimeSpan _timeout = TimeSpan.FromSeconds(3);

        public PopupMessage()
        {
            this.Id = Guid.NewGuid().ToString();
            this.CreateTime = DateTime.Now;

            // A new message is visible as soon as it is constructed, and its Id is a fresh GUID
            // string.
            this.Show = true;
        }

        protected IPopupMessageController Controller { get; private set; }

        public DateTime CreateTime { get; }

        public string Id { get; }

        public string Message { get { return this._message; }
            set
            {
                this._message = value; this.OnPropertyChanged("Message");
            }
        }

        public ImageSource MessageIcon
        {
            get
            {
                return this._messageIcon;
            }
            set
            {
                this._messageIcon = value; this.OnPropertyChanged("MessageIcon");
            }
        }

        public DataTemplate MessageIconTemplate
        {
            get
            {
                return this._messageIconTemplate;
            }
            set
            {
                this._messageIconTemplate = value; this.OnPropertyChanged("MessageIconTemplate");
            }
        }

        public bool Show
        {
            get
            {
                return this._show;
            }
            set
            {
                this._show = value; this.OnPropertyChanged("Show");
            }
        }

        public TimeSpan Timeout
        {
            get
            {
                return this._timeout;
            }
            set
            {
                this._timeout = value; this.OnPropertyChanged("Timeout");
            }
        }

        /// <summary>
        /// Base messages expose no operations, and the method returns null rather than an empty
        /// array.
        /// </summary>
        public virtual OperationEntity[] GetOperations()
        {
            return null;
        }

        public void OnInitialized(IPopupMessageController controller)
        {
            this.Controller = controller;
        }

        /// <summary>
        /// Only Info and Error get an icon; any other message type is created without one.
        /// </summary>
        internal static IPopupMessage Create(MessageType type, string message)
        {
            var menu = new PopupMessage { Message = message };
            switch (type)
            {
                case MessageType.Info:
                    menu.SetIcon(MessageIcons.InfoImage);
                    break;
                case MessageType.Error:
                    menu.SetIcon(MessageIcons.AttentionImage);
                    break;
            }
            return menu;
        }

        public void Close()
        {
            this.Show = false;
        }

        public void Finish()
        {
            // Does nothing until OnInitialized has supplied a controller.
            this.Controller?.Finish();
        }

        /// <summary>
        /// Image and template icons exclude each other: setting one clears the other, so a view
        /// never sees both.
        /// </summary>
        public void SetIcon(ImageSource icon)
        {
            this.MessageIcon = icon;
            this.MessageIconTemplate = null;
        }

        public void SetIcon(DataTemplate icon)
        {
            this.MessageIcon = null;
            this.MessageIconTemplate = icon;
        }
    }
}
