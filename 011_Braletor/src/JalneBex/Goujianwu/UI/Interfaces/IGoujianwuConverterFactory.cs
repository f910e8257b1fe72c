/*
 * Returns a WPF value converter selected by the given Type.
 */
using System;
using System.Windows.Data;

namespace Braletor.JalneBex.Goujianwu.UI.Interfaces
{
    public interface IGoujianwuConverterFactory
    {
        IValueConverter GetConverter(Type type);
    }
}
