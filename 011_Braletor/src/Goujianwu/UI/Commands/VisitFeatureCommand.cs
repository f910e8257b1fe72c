/*
 * ICommand that asks the features service to visit the feature whose identifier arrives as a
 * string parameter; other parameter types are ignored. CanExecute always returns true.
 */
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Interfaces;
using System;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.Commands
{
    public class VisitFeatureCommand : LogObject, ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public async void Execute(object parameter)
        {
            if (parameter is string identifier)
            {
                await FeatureService.VisitFeature(identifier);
            }
        }

        private IFeaturesService FeatureService
        {
            get
            {
                return Container.GetService<IFeaturesService>();
            }
        }
    }
}
