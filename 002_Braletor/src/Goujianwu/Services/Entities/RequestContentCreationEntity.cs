using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
	/// <summary>
	/// 用于创建<see cref="ContentEntity"/>类
	/// </summary>
	[JsonObject]
	[DataContract]
	class RequestContentCreationEntity
	{
		/// <summary>
		/// 构件名称
		/// </summary>
		[JsonProperty(PropertyName = "name")]
		[DataMember(Name = "name")]
		internal string Name { get; set; }

		/// <summary>
		/// 父构件标识
		/// </summary>
		[JsonProperty(PropertyName = "parentId")]
		[DataMember(Name = "parentId")]
		internal long? ParentId { get; set; }

		/// <summary>
		/// 构件唯一标识
		/// </summary>
		[JsonProperty(PropertyName = "sourceId")]
		[DataMember(Name = "sourceId")]
		internal long? SourceId { get; set; }
	}
}
