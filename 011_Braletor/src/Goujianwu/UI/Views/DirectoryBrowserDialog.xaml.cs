/*
 * A modal directory picker whose SelectedDirectory binds two-way by default and whose confirm
 * command is disabled while IsEditing is true. Setting IsEditing asks the command to re-evaluate,
 * so confirm controls enable or disable at once.
 */
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class DirectoryBrowserDialog : ModalWindow
    {
        public static readonly DependencyProperty SelectedDirectoryProperty =
            DependencyProperty.Register("SelectedDirectory", typeof(DirectoryItem), typeof(DirectoryBrowserDialog),
                new FrameworkPropertyMetadata(null)
                {
                    BindsTwoWayByDefault = true
                });

        /// <summary>
        /// Backing field for IsEditing; the confirm command's can-execute check reads it.
        /// </summary>
        private bool _isEditing;

        private ICommand _confirmCommand;

        public DirectoryBrowserDialog()
        {
            InitializeComponent();
        }

        public DirectoryItem SelectedDirectory
        {
            get => (DirectoryItem) GetValue(SelectedDirectoryProperty);
            set => SetValue(SelectedDirectoryProperty, value);
        }

        /// <summary>
        /// Wraps the base confirm command so confirming is blocked while a directory name is being
        /// edited; the wrapper is built once and reused on every get.
        /// </summary>
        public override ICommand ConfirmCommand
        {
            get
            {
                // Built on first access; base.ConfirmCommand is called inside the lambda, so it is
                // looked up only when the command executes.
                if (_confirmCommand == null)
                {
                    _confirmCommand = new DelegateCommand(
                        parameter => base.ConfirmCommand.Execute(parameter),
                        parameter => !IsEditing
                    );
                }

                return _confirmCommand;
            }
        }

        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                // The field is set first so the re-query below sees the new value; for example,
                // setting true makes can-execute return false.
                _isEditing = value;
                (ConfirmCommand as IRaiseCanExecuteChanged)?.RaiseCanExecuteChanged();
            }
        }
    }
}
