/*
 * Declares placing a family by file name, type and type count, and dropping one by file name and
 * type.
 */
using System;
using Braletor.JalneBex.Goujianwu.Core.Entities;

namespace Braletor.JalneBex.Goujianwu.Core.Interfaces
{
    public interface IGoujianwuFamilyHandler
    {
        void PlaceFamily(String familyFileName, String familyType, Int32 typeCount);
        void DropFamily(String familyFileName, String familyType);
    }
}
