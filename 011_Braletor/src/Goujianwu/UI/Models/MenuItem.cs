/*
 * A settable menu entry holding a command, text and three state icons. SubMenu nests further
 * entries and starts null rather than empty.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Models
{
	public class MenuItem
	{
		public ICommand Command { get; set; }

		public ImageSource IconActive { get; set; }

		public ImageSource IconDisabled { get; set; }

		public ImageSource IconNormal { get; set; }

		public List<MenuItem> SubMenu { get; set; }

		public string Text { get; set; }
	}
}
