/*
 * Gives two ways to get a planar face's normal: evaluated at the centre of the face's UV bounding
 * box, or read from the face's plane.
 */
using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class PlanarFaceExtensions
    {
        public static XYZ GetFaceNormal(this PlanarFace planarFace)
        {
            var boundingBox = planarFace.GetBoundingBox();
            // Midpoint of the UV box; for example, Min (0,0) and Max (2,4) give (1,2).
            var uv = (boundingBox.Min + boundingBox.Max) / 2;
            return planarFace.ComputeNormal(uv);
        }

        public static XYZ GetSurfaceNormal(this PlanarFace planarFace)
        {
            return planarFace.Normal;
        }

    }
}
