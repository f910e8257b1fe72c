using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
	/// <summary>
	/// Rfa文件对应的缩略图列表
	/// </summary>

	[DataContract]
	[JsonObject]
	class SizeThumbnails
	{
		/// <summary>
		/// Rfa文件大小，如：640x480
		/// </summary>
		[DataMember(Name = "size")]
		[JsonProperty(PropertyName = "size")]
		public string Size { get; set; }

		/// <summary>
		/// 符合<see cref="Size"/>的缩略图文件名列表
		/// </summary>
		[DataMember(Name = "thumbnails")]
		[JsonProperty(PropertyName = "thumbnails")]
		public string[] Thumbnails { get; set; }
	}
}
