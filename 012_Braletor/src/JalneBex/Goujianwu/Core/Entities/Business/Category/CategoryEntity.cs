/*
 * A category tree node exchanged as JSON under camelCase keys. Equality is by value over
 * CategoryId and NameZh, plus the Children list reference. Count has no serialization attribute,
 * so DataContract serialization leaves it out.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category
{
    [DataContract]
    [JsonObject]
    public class CategoryEntity
    {
        [DataMember(Name="categoryId")]
        [JsonProperty(PropertyName="categoryId")]
        public int? CategoryId { get; set; }

        [DataMember(Name="children")]
        [JsonProperty(PropertyName="children")]
        public List<CategoryEntity> Children { get; set; }

        public int? Count { get; set; }

        [JsonProperty(PropertyName="nameEn")]
        [DataMember(Name="nameEn")]
        public string NameEn { get; set; }

        [JsonProperty(PropertyName="nameZh")]
        [DataMember(Name="nameZh")]
        public string NameZh { get; set; }

        [DataMember(Name="parentId")]
        [JsonProperty(PropertyName="parentId")]
        public int? ParentId { get; set; }

        [JsonProperty(PropertyName="weight")]
        [DataMember(Name="weight")]
        public double Weight { get; set; }

        public override bool Equals(object obj)
        {
            CategoryEntity entity = obj as CategoryEntity;
            if (entity != null)
            {
                return this.Equals(entity);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // 0x18d is 397. A null CategoryId makes the first term 0, and a null NameZh or
            // Children contributes 0. Hashing the same three fields as Equals keeps equal entities
            // hashing alike; changing those fields while an entity is a dictionary key breaks
            // lookups.
            int num = this.CategoryId.GetHashCode() * 0x18d;
            string nameZh = this.NameZh;
            int num2 = num ^ ((nameZh != null) ? nameZh.GetHashCode() : 0);
            List<CategoryEntity> children = this.Children;
            return (num2 * 0x18d) ^ ((children != null) ? children.GetHashCode() : 0);
        }

        protected bool Equals(CategoryEntity other)
        {
            int? categoryId = this.CategoryId;
            int? nullable2 = other.CategoryId;
            // Two null ids count as equal. Children uses List reference equality, so separate
            // lists with equal contents compare unequal.
            return ((categoryId.GetValueOrDefault() == nullable2.GetValueOrDefault()) & (categoryId.HasValue == nullable2.HasValue)) && string.Equals(this.NameZh, other.NameZh) && object.Equals(this.Children, other.Children);
        }
    }
}
