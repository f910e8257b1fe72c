/*
 * Declares an attribute that has no members and no usage restrictions of its own.
 */
using System;

namespace Braletor.Goujianwu.Services.Services
{
    internal class ServicePathAttribute : Attribute
    {
    }
}
