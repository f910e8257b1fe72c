using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    /// <summary>
    ///     族文件对象
    /// </summary>
    [DataContract]
    public class RfaFileEntity
    {
        /// <summary>
        ///     族文件编号
        /// </summary>
        [DataMember(Name = "id")]
        public long? Id { get; set; }

        /// <summary>
        ///     族文件名称
        /// </summary>
        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        ///     族文件公共编号
        /// </summary>
        [DataMember(Name = "rfaId")]
        public long? RfaId { get; set; }

        /// <summary>
        ///     族文件目录编号
        /// </summary>
        [DataMember(Name = "categoryId")]
        public int? CategoryId { get; set; }

        /// <summary>
        ///     族文件是否被关注
        /// </summary>
        [DataMember(Name = "favorites")]
        public bool Favourites { get; set; }
    }
}
