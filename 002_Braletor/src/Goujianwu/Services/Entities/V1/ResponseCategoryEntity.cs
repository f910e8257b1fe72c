/*
 * Maps a category from a V1 reply to the ICategory model and raises PropertyChanged whenever
 * FilteredCount is set. Children, SubCategories and Subjects have no JSON key and stay null until
 * code sets them, while ParentId and TotalCount are read from JSON fields.
 */
namespace Braletor.Goujianwu.Services.Entities.V1
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using JetBrains.Annotations;
    using Newtonsoft.Json;
    using Tools.Basic;

    [JsonObject]
    [DataContract]
    public class ResponseCategoryEntity : Core.Interfaces.Model.ICategory, INotifyPropertyChanged
    {
        private long _filteredCount;

        private EntityId _id;

        private EntityId _parentId;

        [JsonProperty(PropertyName = "id")]
        [DataMember(Name = "id")]
        public int? CategoryId { get; set; }

        public List<Core.Interfaces.Model.ICategory> Children { get; set; }

        [JsonProperty(PropertyName = "Count")]
        [DataMember(Name = "Count")]
        public long Count { get; set; }

        public long FilteredCount
        {
            get { return _filteredCount; }

            set
            {
                _filteredCount = value;
                // Raises the event on every set, even when the value is unchanged.
                OnPropertyChanged(nameof(FilteredCount));
            }
        }

        /// <summary>
        /// Built from CategoryId on first read and cached afterwards.
        /// </summary>
        public EntityId Id => _id ?? (_id = new EntityId(CategoryId));

        [JsonProperty(PropertyName = "name")]
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "parentId")]
        [DataMember(Name = "parentId")]
        public int? ParentCategoryId { get; set; }

        public EntityId ParentId
        {
            // Derived from ParentCategoryId once and cached; the setter below discards any value
            // written to it.
            get { return _parentId ?? (_parentId = new EntityId(ParentCategoryId)); }

            set
            { }
        }


        public ResponseCategoryEntity[] SubCategories { get; set; }

        public string[] Subjects { get; set; }


        public long TotalCount
        {
            // Mirrors the reply's "Count" key; writes are dropped, e.g. setting 10 while Count is
            // 4 still reads 4.
            get { return Count; }

            set
            { }
        }

        [JsonProperty(PropertyName = "weight")]
        [DataMember(Name = "weight")]
        public double Weight { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public override bool Equals(object obj)
        {
            ResponseCategoryEntity other = obj as ResponseCategoryEntity;
            if (other != null)
            {
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same 397-multiplier mix of the three fields that Equals compares; the array
            // contributes only its reference hash.
            return ((CategoryId.GetHashCode() * 397) ^ (Name?.GetHashCode() ?? 0)) * 397 ^ (SubCategories?.GetHashCode() ?? 0);
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // When there are no subscribers, nothing happens.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool Equals(ResponseCategoryEntity other)
        {
            // SubCategories arrays compare by reference, so two nodes match only when both share
            // one array or both have none.
            return CategoryId == other.CategoryId && string.Equals(Name, other.Name) && Equals(SubCategories, other.SubCategories);
        }
    }
}
