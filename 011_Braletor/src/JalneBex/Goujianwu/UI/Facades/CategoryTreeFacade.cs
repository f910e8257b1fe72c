/*
 * Wraps a CategoryEntity as a node of a bindable category tree. Child nodes are built lazily from
 * the model, each linked back through Parent and sharing one icon provider. Expanding a node
 * collapses some of its siblings. A selection change collapses every sibling at each level, from
 * the changed node up to the root. Collapsing uses the private Expand, which writes the field
 * directly and so skips the sibling logic in IsExpanded. Equality, hashing and ordering all rest
 * on the nullable CategoryId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category;
using Braletor.JalneBex.Goujianwu.Tools.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Entities;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.Properties;

namespace Braletor.JalneBex.Goujianwu.UI.Facades
{
    public class CategoryTreeFacade : SelectableObject, IComparable, IFacade<CategoryEntity>
    {
        /// <summary>
        /// Cache of wrapped children. Null means either not built yet or that the model has no
        /// children; in the second case each read of Children tries again.
        /// </summary>
        private List<CategoryTreeFacade> _children;

        private bool _isExpanded;

        private bool _show = true;

        public CategoryTreeFacade(CategoryEntity model, IIconProvider provider)
        {
            this.Model = model;
            // Goes through the setter, so the cache starts empty and a Children change is raised;
            // no child nodes are built here.
            this.Children = (List<CategoryTreeFacade>)null;
            this.Provider = provider;
        }

        public int? CategoryId
        {
            get
            {
                return this.Model.CategoryId;
            }
        }

        public List<CategoryTreeFacade> Children
        {
            get
            {
                // Built on first read: each model child becomes a new node with Parent set to this
                // and the same Provider. Later reads return the same instances, so their selection
                // and expansion state persists. Assigning Children, for example null, drops them,
                // and the next read builds fresh nodes.
                List<CategoryTreeFacade> list = this._children;
                if (list == null)
                {
                    CategoryTreeFacade treeFacade = this;
                    List<CategoryEntity> categoryEntityList = this.Model.Children;
                    List<CategoryTreeFacade> treeFacadeList;
                    if (categoryEntityList == null)
                    {
                        treeFacadeList = (List<CategoryTreeFacade>)null;
                    }
                    else
                    {
                        Func<CategoryEntity, CategoryTreeFacade> selector = (Func<CategoryEntity, CategoryTreeFacade>)(c =>
                     new CategoryTreeFacade(c, this.Provider)
                     {
                         Parent = this
                     });
                        treeFacadeList = System.Linq.Enumerable.ToList<CategoryTreeFacade>((IEnumerable<CategoryTreeFacade>)System.Linq.Enumerable.Select<CategoryEntity, CategoryTreeFacade>((IEnumerable<CategoryEntity>)categoryEntityList, selector));
                    }
                    List<CategoryTreeFacade> categoryTreeFacadeList = treeFacadeList;
                    treeFacade._children = treeFacadeList;
                    list = categoryTreeFacadeList;
                }
                return list;
            }
            set
            {
                this._children = value;
                this.OnPropertyChanged("Children");
            }
        }

        public int Count
        {
            get
            {
                // A null model count is treated as 0, so such nodes show no suffix in DisplayName.
                int? count = this.Model.Count;
                if (!count.HasValue)
                    return 0;
                return count.GetValueOrDefault();
            }
        }

        public string DisplayName
        {
            get
            {
                int count = this.Count;
                // Name "A" with count 3 gives " A(3)". A count of 0 or null gives " A".
                return " " + this.Model.NameZh + (count > 0 ? string.Format("({0})", (object)count) : "");
            }
        }

        public virtual ImageSource IconDisabled
        {
            get
            {
                // Each icon getter returns null when no provider was given. Otherwise it passes
                // the boxed CategoryId, which is a null reference when the node has no id.
                IIconProvider provider = this.Provider;
                if (provider == null)
                    return (ImageSource)null;
                return provider.GetIconDisabled((object)this.CategoryId);
            }
        }

        public virtual ImageSource IconHover
        {
            get
            {
                IIconProvider provider = this.Provider;
                if (provider == null)
                    return (ImageSource)null;
                return provider.GetIconActive((object)this.CategoryId);
            }
        }

        public virtual ImageSource IconNormal
        {
            get
            {
                IIconProvider provider = this.Provider;
                if (provider == null)
                    return (ImageSource)null;
                return provider.GetIconNormal((object)this.CategoryId);
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this._isExpanded;
            }
            set
            {
                this._isExpanded = value;
                if (this._isExpanded && this.Parent != null)
                {
                    // Siblings are found through Parent; a root has none, so none are collapsed.
                    IEnumerable<CategoryTreeFacade> categoryTreeFacades1 = System.Linq.Enumerable.Where<CategoryTreeFacade>((IEnumerable<CategoryTreeFacade>)this.Parent.Children, (Func<CategoryTreeFacade, bool>)(c =>
                     {
                         // A sibling is collapsed only if it is not equal to this node by id, is
                         // not selected, and has a built child list with no selected child. A
                         // sibling sharing this id, or both lacking one, is kept, and so is a
                         // sibling whose Children is null.
                         if (!c.Equals((object)this) && !c.IsSelected)
                         {
                             List<CategoryTreeFacade> children = c.Children;
                             bool flag;
                             if (children == null)
                             {
                                 flag = true;
                             }
                             else
                             {
                                 Func<CategoryTreeFacade, bool> func = (Func<CategoryTreeFacade, bool>)(ch => ch.IsSelected);
                                 flag = System.Linq.Enumerable.Any<CategoryTreeFacade>((IEnumerable<CategoryTreeFacade>)children, func);
                             }
                             return !flag;
                         }
                         else
                             return false;
                     }));
                    // The filter is materialised before collapsing. Expand(false) skips this
                    // setter, so collapsing a sibling does not collapse that sibling's own
                    // siblings.
                    System.Linq.Enumerable.ToList<CategoryTreeFacade>(categoryTreeFacades1).ForEach((Action<CategoryTreeFacade>)(c => c.Expand(false)));
                }
                this.OnPropertyChanged("IsExpanded");
            }
        }

        public CategoryEntity Model { get; set; }

        public string Name
        {
            get
            {
                return this.Model.NameZh;
            }
        }

        public CategoryTreeFacade Parent { get; set; }

        public bool Show
        {
            get
            {
                return this._show;
            }
            set
            {
                this._show = value;
                this.OnPropertyChanged("Show");
            }
        }

        protected IIconProvider Provider { get; }

        public int CompareTo(object obj)
        {
            // Any non-facade argument gives -1. Two ids compare numerically, so 5 against 12 gives
            // a negative value. Otherwise a node without an id returns 1 and one with an id
            // returns -1, which puts id-less nodes last.
            CategoryTreeFacade facade = obj as CategoryTreeFacade;
            if (facade == null)
                return -1;
            if (this.CategoryId.HasValue)
            {
                if (facade.CategoryId.HasValue)
                {
                    int? categoryId1 = this.CategoryId;
                    int num1 = categoryId1.Value;
                    categoryId1 = facade.CategoryId;
                    int num2 = categoryId1.Value;
                    return num1.CompareTo(num2);
                }
            }
            return !this.CategoryId.HasValue ? 1 : -1;
        }

        public override bool Equals(object obj)
        {
            // Nodes are equal when both lack an id or both have the same id; Parent, Model and
            // name are ignored.
            CategoryTreeFacade facade = obj as CategoryTreeFacade;
            if (facade == null)
                return false;
            int? categoryId1 = this.CategoryId;
            int? categoryId2 = facade.CategoryId;
            if (categoryId1.HasValue != categoryId2.HasValue)
                return false;
            if (!categoryId1.HasValue)
                return true;
            return categoryId1.GetValueOrDefault() == categoryId2.GetValueOrDefault();
        }

        public override int GetHashCode()
        {
            int? categoryId = this.CategoryId;
            // Consistent with Equals: every id-less node hashes to int.MinValue, and id n hashes
            // to n.
            if (categoryId.HasValue)
                return categoryId.Value;
            return int.MinValue;
        }

        /// <summary>
        /// Collapses every sibling except this one, whatever their selection, then repeats at the
        /// parent. The climb stops at a node without a Parent.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            CategoryTreeFacade parent = this.Parent;
            if (parent == null)
                return;
            // Reading Children may build the parent's child list at this point.
            List<CategoryTreeFacade> children = parent.Children;
            if (children != null)
            {
                Func<CategoryTreeFacade, bool> predicate = (Func<CategoryTreeFacade, bool>)(c => !c.Equals((object)this));
                System.Linq.Enumerable.Where<CategoryTreeFacade>((IEnumerable<CategoryTreeFacade>)children, predicate).ToList<CategoryTreeFacade>().ForEach((Action<CategoryTreeFacade>)(c => c.Expand(false)));
            }
            parent.OnSelectionChanged();
        }

        private void Expand(bool expand)
        {
            // Skips the IsExpanded setter so no sibling collapsing runs; the collapse paths above
            // rely on this.
            this._isExpanded = expand;
            this.OnPropertyChanged("IsExpanded");
        }
    }
}
