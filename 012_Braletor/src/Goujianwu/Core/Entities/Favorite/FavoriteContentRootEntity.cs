/*
 * A favorites root folder with an alias, saved by DataContract.
 */
namespace Braletor.Goujianwu.Core.Entities.Favorite
{
    using System.Runtime.Serialization;
    using Braletor.Goujianwu.Tools.Extensions;

    [DataContract]
    public class FavoriteContentRootEntity
    {
        #region Fields

        private string _path;

        #endregion

        #region Properties

        [DataMember]
        public string Alias { get; set; }

        [DataMember]
        public string Path
        {
            get => _path;
            // Every assignment, including the one made during deserialization, stores the path as
            // returned by EnsureDirectorySeparator.
            set => _path = value.EnsureDirectorySeparator();
        }

        #endregion
    }
}
