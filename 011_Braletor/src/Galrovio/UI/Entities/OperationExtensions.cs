/*
 * Gives AvailableOperations values their declared member name as text, visible only inside this
 * assembly.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Galrovio.UI.Entities
{
    public static class OperationExtensions
    {
        /// <summary>
        /// Enum.GetName yields null for a value with no named member, such as an out-of-range
        /// integer cast to the enum.
        /// </summary>
        internal static string Name(this AvailableOperations operation)
        {
            return Enum.GetName(typeof(AvailableOperations), operation);
        }
    }
}
