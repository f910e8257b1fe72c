/*
 * Describes a popup message and its controller. A message exposes text, icon, timeout, a show flag
 * and operations. It receives a controller in OnInitialized, through which it can report progress
 * as a double and say it has finished.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IPopupMessage
    {
        DateTime CreateTime { get; }
        string Id { get; }
        string Message { get; }
        ImageSource MessageIcon { get; }
        DataTemplate MessageIconTemplate { get; }
        bool Show { get; set; }

        TimeSpan Timeout { get; }

        OperationEntity[] GetOperations();

        void OnInitialized(IPopupMessageController controller);
    }

    public interface IPopupMessageController
    {
        IProgress<double> GetProgressReporter();

        void Finish();
    }
}
