using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Basic;
using Xunit;

namespace Core.Tests
{
    public class EntityTests
    {
        [Fact]
        public void FileTypeTextCodesRoundTrip()
        {
            Assert.Equal(FileType.Rfa, FileTypeExtensions.FromValueString(" comp "));
            Assert.Equal("TEMPLATE", FileType.Template.ToValueString());
            Assert.Equal(FileType.Rvt, FileTypeExtensions.FromValueString(FileType.Rvt.ToValueString()));
            Assert.Equal(FileType.Rte, ((int?)8).FromValueInt());
        }

        [Fact]
        public void ContentCopyKeepsIdentityAndData()
        {
            var original = new ContentEntity(new EntityId(42L))
            {
                Name = "Door.rfa",
                CategoryId = new EntityId(7L),
                ContentSourceId = new EntityId(9001L),
                Type = ContentType.Directory
            };

            var copy = new DetailedContentEntity(original);

            Assert.Equal(original.Id, copy.Id);
            Assert.Equal("Door.rfa", copy.Name);
            Assert.Equal(original.CategoryId, copy.CategoryId);
            Assert.Equal(original.ContentSourceId, copy.ContentSourceId);
            Assert.Equal(ContentType.Directory, copy.Type);
        }
    }
}
