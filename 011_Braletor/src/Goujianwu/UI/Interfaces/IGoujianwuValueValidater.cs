/*
 * Checks whether a value is acceptable for a given Type.
 */
using System;

namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IGoujianwuValueValidater
    {
        bool Validate(object value, Type type);
    }
}
