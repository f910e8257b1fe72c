/*
 * Extends the server's content entity with detail fields and exposes them through
 * IDetailedContent; it is either deserialized from JSON or built from an existing
 * ResponseContentEntity.
 */
using System.Linq;
using System.Runtime.Serialization;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
	/// <summary>
	/// 服务器中Content详细信息实体
	/// </summary>
	[DataContract]
	[JsonObject]
	class ResponseDetailedContentEntity : ResponseContentEntity, IDetailedContent
	{
		[JsonConstructor]
		public ResponseDetailedContentEntity()
		{ }

		/// <summary>
		/// Copies eight base fields; the detail properties stay null until set.
		/// </summary>
		public ResponseDetailedContentEntity(ResponseContentEntity content)
		{
			Id = content.Id;
			Name = content.Name;
			CategoryId = content.CategoryId;
			Collected = content.Collected;
			ParametricSize = content.ParametricSize;
			ParentId = content.ParentId;
			RfaId = content.RfaId;
			Type = content.Type;
		}

		#region Implementation of IDetailContent

		/// <summary>
		/// Alias of Owner: reading or writing Author reads or writes Owner.
		/// </summary>
		public string Author
		{
			get { return Owner; }
			set { Owner = value; }
		}

		[DataMember(Name = "familyTypeNames")]
		[JsonProperty(PropertyName = "familyTypeNames")]
		public string[] FamilyTypes { get; set; }

		[DataMember(Name = "owner")]
		[JsonProperty(PropertyName = "owner")]
		public string Owner { get; set; }

		[DataMember(Name = "parametrics")]
		[JsonProperty(PropertyName = "parametrics")]
		public string[] ParametricParameters { get; set; }

		[DataMember(Name = "thumbnailSizes")]
		[JsonProperty(PropertyName = "thumbnailSizes")]
		public SizeThumbnails[] SizeThumbnailsGroups { get; set; }

		/// <summary>
		/// 缩略图组
		/// </summary>
		public System.Collections.Generic.Dictionary<string, string[]> Thumbnails
		{
			// Builds a new dictionary on each read, returning null when no groups are set; e.g.
			// one group with Size "640x480" and Thumbnails ["a.png"] gives {"640x480": ["a.png"]}.
			// Two groups with the same Size, or a null Size, make ToDictionary throw.
			get
			{
				var sizeThumbnails = SizeThumbnailsGroups;
				if (null == sizeThumbnails)
				{
					return null;
				}
				return sizeThumbnails.Select(group => new System.Collections.Generic.KeyValuePair<string, string[]>(group.Size, group.Thumbnails)).ToDictionary(kv => kv.Key, kv => kv.Value);
			}
		}

		[DataMember(Name = "thumbnailType")]
		[JsonProperty(PropertyName = "thumbnailType")]
		public string ThumbnailType { get; set; }

		#endregion Implementation of IDetailContent
	}
}
