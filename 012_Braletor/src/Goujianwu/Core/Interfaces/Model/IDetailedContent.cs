/*
 * Extends IContent with an author, family type names, parametric parameters, and thumbnails keyed
 * by string.
 */
using System.Collections.Generic;

namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    public interface IDetailedContent : IContent
    {
        string Author { get; set; }

        string[] FamilyTypes { get; set; }

        string[] ParametricParameters { get; set; }

        Dictionary<string, string[]> Thumbnails { get; }
    }
}
