/*
 * Wraps an IBrand model so the UI can bind to it, passing each property straight through to the
 * model. Name is the only writable property; setting it writes through to the model and raises
 * change notification.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.ViewModels.Brand
{
    internal class BrandViewModel : ObservableObject, IBrand
    {
        public BrandViewModel(IBrand model)
        {
            this.Model = model;
        }

        public string Code => this.Model.Code;

        public int Count => this.Model.Count;

        public EntityId Id => this.Model.Id;

        /// <summary>
        /// Not stored: each read resolves the static file service from the container and passes the
        /// model's Logo value through it.
        /// </summary>
        public string Logo => this.StaticFileService.GetStaticFile(this.Model.Logo);

        public IBrand Model { get; }

        public string Name
        {
            get => this.Model.Name;
            set
            {
                this.Model.Name = value;
                this.OnPropertyChanged();
            }
        }

        public string ShopCode => this.Model.ShopCode;

        public ShopType? ShopType => this.Model.ShopType;

        private IStaticFileService StaticFileService => this.Container.GetService<IStaticFileService>();
    }
}
