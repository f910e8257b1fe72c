/*
 * Abstract base for per-upload event arguments; it holds the UploadItemModel that subclasses pass
 * to its constructor.
 */
using System;
using Braletor.JalneBex.Goujianwu.UI.Models;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    public abstract class UploadEventArgs : EventArgs
    {
        protected UploadEventArgs(UploadItemModel model)
        {
            Model = model;
        }

        public UploadItemModel Model { get; }
    }
}
