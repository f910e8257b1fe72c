/*
 * Checks FileType's codes: the text " comp " gives Rfa once padded, Template is written as
 * TEMPLATE, Rvt's text code reads back as Rvt, and the integer 8 gives Rte.
 */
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
    }
}
