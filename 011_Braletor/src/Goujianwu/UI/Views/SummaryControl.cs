using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Events;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels;

namespace Braletor.Goujianwu.UI.Views
{
}
