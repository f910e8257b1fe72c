/*
 * Pairs an item of any type with a callback taking a nullable long.
 */
using System;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Revit {
    public class FamilyDropData {

        public object Item { get; set; }

        public Action<long?> Callback { get; set; }
    }
}
