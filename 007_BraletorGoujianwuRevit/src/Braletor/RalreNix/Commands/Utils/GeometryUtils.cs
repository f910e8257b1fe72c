/*
 * Reads an element's geometry through the Revit API and narrows it to solids, faces, planar faces,
 * and planar faces sorted by the Z component of their normal. GetElementFaces and GetElementSolids
 * set up the geometry Options. GetElementPlanarFaces keeps the PlanarFace results of
 * GetElementFaces. The upward, downward and sideways methods then filter those planar faces by
 * normal direction. Each public method returns null for a null element, and the three direction
 * filters also return null when building their query throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Extensions;

namespace Braletor.RalreNix.Commands.Utils
{
    /// <summary>
    /// 集合体相通例程。
    /// </summary>
    public static class GeometryUtils
    {
        /// <summary>
        /// 取得图元实例朝下的平面。
        /// </summary>
        /// <param name="element">图元实例。</param>
        /// <returns>
        /// <para>图元实例朝下的平面。</para>
        /// </returns>
        public static IEnumerable<PlanarFace> GetElementDownwardsPlanarFaces(Element element)
        {
            if (element == null)
            {
                return null;
            }

            try
            {
                // A face counts as downward when its normal's Z is below -1e-6: a slab underside
                // with normal (0,0,-1) gives Z = -1 and is kept, while a face with Z = -0.0000005
                // falls inside the tolerance and is dropped.
                return
                    GetElementPlanarFaces(element)
                        ?.Where(planarFace => planarFace.GetFaceNormal().Z < -1e-6);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 取得图元实例面的集合。
        /// </summary>
        /// <param name="element">图元实例。</param>
        /// <param name="view">视图。</param>
        /// <returns>
        /// <para>图元实例面的集合。</para>
        /// </returns>
        public static IEnumerable<Face> GetElementFaces(Element element, View view = null)
        {
            if (element == null)
            {
                return null;
            }

            // 取得图元实几何而对象。
            var options = new Options {ComputeReferences = true};
            // ComputeReferences makes the returned faces carry references, which Revit needs when
            // faces are used for dimensioning or hosting. Without a view, the Fine detail level is
            // requested; with a view, the geometry follows that view's settings instead.
            if (view == null)
            {
                options.DetailLevel = ViewDetailLevel.Fine;
            }
            else
            {
                options.View = view;
            }

            return element.get_Geometry(options).Filter<Face>();
        }

        /// <summary>
        /// 取得图元实例平面的集合。
        /// </summary>
        /// <param name="element">图元实例。</param>
        /// <param name="view">视图。</param>
        /// <returns>
        /// <para>图元实例平面的集合。</para>
        /// </returns>
        public static IEnumerable<PlanarFace> GetElementPlanarFaces(Element element, View view = null)
        {
            if (element == null)
            {
                return null;
            }

            var faces = GetElementFaces(element, view);
            // The type test plus Cast keeps only planar faces, so curved faces are dropped. The
            // Where is lazy and runs only when the caller enumerates the result.
            return faces?.Where(face => face is PlanarFace).Cast<PlanarFace>();
        }

        /// <summary>
        /// 取得图元实例朝侧的平面。
        /// </summary>
        /// <param name="element">图元实例。</param>
        /// <returns>
        /// <para>图元实例朝侧的平面。</para>
        /// </returns>
        public static IEnumerable<PlanarFace> GetElementSidewaysPlanarFaces(Element element)
        {
            if (element == null)
            {
                return null;
            }

            try
            {
                // A face is sideways when IsEqualTo reports its normal's Z as 0, as for a vertical
                // face with normal (1,0,0). A face whose Z lies between the ±1e-6 thresholds of
                // the other two filters may land in none of the three sets, depending on
                // IsEqualTo's tolerance.
                return
                    GetElementPlanarFaces(element)
                        ?.Where(planarFace => planarFace.GetFaceNormal().Z.IsEqualTo(0D));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 取得图元实例的集合。
        /// </summary>
        /// <param name="element">图元实例。</param>
        /// <param name="view">视图。</param>
        /// <returns>
        /// <para>图元实例的集合。</para>
        /// </returns>
        public static IEnumerable<Solid> GetElementSolids(Element element, View view = null)
        {
            if (element == null)
            {
                return null;
            }

            // 取得图元实几何而对象。
            var options = new Options {ComputeReferences = true};
            // Uses the same Options setup as GetElementFaces, so the solids and faces of one
            // element are read at matching detail.
            if (view == null)
            {
                options.DetailLevel = ViewDetailLevel.Fine;
            }
            else
            {
                options.View = view;
            }

            return element.get_Geometry(options).Filter<Solid>();
        }

        /// <summary>
        /// 取得图元实例朝上的平面。
        /// </summary>
        /// <param name="element">图元实例。</param>
        /// <returns>
        /// <para>图元实例朝上的平面。</para>
        /// </returns>
        public static IEnumerable<PlanarFace> GetElementUpwardsPlanarFaces(Element element)
        {
            if (element == null)
            {
                return null;
            }

            try
            {
                // Mirror of the downward filter: Z above 1e-6 counts as upward, so a slab top with
                // normal (0,0,1) is kept.
                return
                    GetElementPlanarFaces(element)
                        ?.Where(planarFace => planarFace.GetFaceNormal().Z > 1e-6);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
