using System;

namespace Braletor.Goujianwu.Revit.Options
{
    /// <summary>
    /// How two MEP curves are joined.
    /// </summary>
    public class MEPCurveConnectOptions
    {
        /// <summary>
        /// The angle, in radians, the offset piece of a rail connection makes with the runs;
        /// 45 degrees unless set.
        /// </summary>
        public double Angle { get; set; } = Math.PI / 4;
    }
}
