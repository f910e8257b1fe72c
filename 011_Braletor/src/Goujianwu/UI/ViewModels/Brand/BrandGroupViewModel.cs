using System.Linq;
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.Goujianwu.UI.ViewModels.Brand
{
    /// <summary>
    /// The brands whose code starts with one letter; Name is that letter.
    /// </summary>
    internal class BrandGroupViewModel
    {
        public BrandGroupViewModel(IBrand[] brands, string name)
        {
            Brands = brands.Select(brand => new BrandViewModel(brand)).ToArray();
            Name = name;
        }

        public BrandViewModel[] Brands { get; }

        public string Name { get; }
    }
}
