using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    /// <inheritdoc />
    /// <summary>
    ///     族文件搜索集合实体
    /// </summary>
    [DataContract]
    public class RfaFileSearchCollectionEntity : RfaFileCollectionEntity
    {
        /// <summary>
        ///     目录树
        /// </summary>
        [DataMember(Name = "categoryTrees")]
        public List<CategoryTreeNodeEntity> CategoryTrees { get; set; }
    }
}
