/*
 * A modal window that holds the IDetailedContent passed in, assigned before InitializeComponent so
 * the markup can read it.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class DetailWindow : ModalWindow
    {
        public DetailWindow(IDetailedContent contentDetail)
        {
            ContentDetail = contentDetail;
            InitializeComponent();
        }

        public IDetailedContent ContentDetail { get; }
    }
}
