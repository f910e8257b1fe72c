/*
 * Maps category transfer objects to domain CategoryEntity trees and exposes them as ICategory. The
 * CategoryEntity path rebuilds the whole subtree recursively. The ICategory path hands back the
 * same response object, which itself implements ICategory.
 */
using System;
using System.Linq;

using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Services.Entities;

namespace Braletor.Goujianwu.Services.Converters
{
    /// <summary>
    /// 内容分类与网络传输对象之转换器。
    /// </summary>
    internal class CategoryConverter : IConverter<ResponseCategoryEntity, CategoryEntity>, IConverter<ResponseCategoryEntity, ICategory>
    {
        /// <summary>
        /// Select(Convert) binds to this public overload, so each level of SubCategories becomes
        /// CategoryEntity children. ToList builds the tree immediately, and a null SubCategories
        /// makes Select throw.
        /// </summary>
        public CategoryEntity Convert(ResponseCategoryEntity source)
        {
            if (source == null)
                return null;
            return new CategoryEntity(new EntityId(source.Id))
            {
                Name = source.Name,
                Children = source.SubCategories.Select(Convert).Cast<ICategory>().ToList(),
                ParentId = new EntityId(source.ParentId)
            };
        }

        public ResponseCategoryEntity ConvertBack(CategoryEntity target)
        {
            throw new NotImplementedException();
        }

        ICategory IConverter<ResponseCategoryEntity, ICategory>.Convert(ResponseCategoryEntity source)
        {
            return source;
        }

        /// <summary>
        /// Returns null when target is any ICategory other than a ResponseCategoryEntity.
        /// </summary>
        public ResponseCategoryEntity ConvertBack(ICategory target)
        {
            return target as ResponseCategoryEntity;
        }
    }
}
