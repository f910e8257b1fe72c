/*
 * Hands out a WPF IValueConverter chosen by a given Type.
 */
using System;
using System.Windows.Data;

namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IGoujianwuConverterFactory
    {
        IValueConverter GetConverter(Type type);
    }
}
