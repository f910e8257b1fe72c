/*
 * Declares a two-way IContent and ISearchableContent converter built on LogObject.
 */
using System;

using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Services.Converters
{
    internal class ContentSearchableContentConverter : LogObject, IConverter<IContent, ISearchableContent>
    {
        public ISearchableContent Convert(IContent source)
        {
            throw new NotImplementedException();
        }

        public IContent ConvertBack(ISearchableContent target)
        {
            throw new NotImplementedException();
        }
    }
}
