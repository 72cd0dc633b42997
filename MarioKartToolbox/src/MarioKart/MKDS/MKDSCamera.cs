/*
 * Moves a preview camera each update: UpdateRouteCamPos advances the position along the route that
 * Came links to, and UpdateCameraTarget pans the aim from Viewpoint1 toward Viewpoint2. Routes of
 * four or more points are followed by blending a sliding window of four points held in RouteInfo,
 * which CAME_207BC9C refills and CAME_CubicBezierInterpolate evaluates. Shorter routes move in a
 * straight line instead. RouteInfo must be built from the same Came and map data before the first
 * update.
 */
using System;
using LibFoundation.Math;
using LibNitroKart.MKDS.NKM;
using static LibNitroKart.MKDS.NKM.Came;
using static LibNitroKart.MKDS.NKM.Poit;

namespace MarioKartToolbox.MarioKart.MKDS
{
    public class MKDSCamera
    {
        public Vector3 CameraUp;
        public Vector3 UnknownC;
        public Vector3 CameraTarget;
        public Vector3 CameraPosition;
        
        public Single   Fov;
        public Single   FovConst;
        public Single   FovSin;
        public Single   FovCos;
        public Single   AspectRatio;
        public Single   FrustumNear;
        public Single   FrustumFar;
        public Single   FrustumTop;
        public Single   FrustumBottom;
        public Single   FrustumLeft;
        public Single   FrustumRight;
        public UInt32   Unknown88;
        public Single   SkyFrustumFar;
        public Vector3  CameraTarget2;
        public Vector3  CameraPosition2;
        public Single   Elevation;
        public CameraRouteInfo RouteInfo;
        public Int16    TrackingPlayer;
        
        public CameEntry Came;
        
        
        public Int16 FrameCounter;
        public Single FovProgress;
        /// <summary>
        /// Fraction of the pan from Viewpoint1 to Viewpoint2, kept between 0 and 1.
        /// </summary>
        public Single CameraProgress;
        
        
        public class CameraRouteInfo
        {
            public Single PointProgress;
            public Int32 PointIndex;
            public UInt32 Unknown38;
            public readonly Vector3[] PointCache = new Vector3[4];

            /// <summary>
            /// Preloads route points 0 to 3 into the window, leaving PointIndex at 3, the last
            /// point loaded. With fewer than four points, the cache and index keep their starting
            /// values, since that case uses the straight-line path.
            /// </summary>
            public CameraRouteInfo(CameEntry came, NKMD mapData)
            {
                PointProgress = 0;
                PointIndex = 0;
                Unknown38 = 0;
                if (mapData.Path[came.LinkedRoute].NrPoit >= 4)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        PointCache[i] = mapData.GetPoitOnPath(came.LinkedRoute, i).Position;
                        PointIndex = i;
                    }
                }
            }
        }
        
        public void UpdateRouteCamPos(Single pointSpeed, NKMD mapData)
        {
            // A route with two or three points uses only its first two points.
            if (mapData.Path[Came.LinkedRoute].NrPoit < 4)
            {
                if (mapData.Path[Came.LinkedRoute].NrPoit < 2)
                {
                    /* Do nothing if the route on which the Camera depends on has less than 2 Points for some reason. */
                    return;
                }

                /* Simply interpolate directly between the 2 points, no need for fancy spline algorithm. */
                PoitEntry poit1 = mapData.GetPoitOnPath(Came.LinkedRoute, 0);
                PoitEntry poit2 = mapData.GetPoitOnPath(Came.LinkedRoute, 1);

                Vector3 direction = poit2.Position - poit1.Position;
                Single dirLength = direction.Length;
                direction = direction.Normalize();

                // pointSpeed is added without scaling. For example, 0.25 per call reaches the
                // second point after four calls, and the clamp keeps it there.
                RouteInfo.PointProgress += pointSpeed;
                if (RouteInfo.PointProgress > 1.0)
                {
                    RouteInfo.PointProgress = 1.0f;
                }

                CameraPosition = poit1.Position + direction * (RouteInfo.PointProgress * dirLength);
            }
            else CAME_207BC9C(ref CameraPosition, RouteInfo, Came, pointSpeed, mapData);
        }

        public void UpdateCameraTarget()
        {
            if (Came.PointSpeed != 0)
            {
                // The target is computed before progress advances, so the first call lands exactly
                // on Viewpoint1.
                CameraTarget = Came.Viewpoint1 + (Came.Viewpoint2 - Came.Viewpoint1) * CameraProgress;
                // PointSpeed is divided by 4096 here, while the route speed arrives already
                // scaled.
                CameraProgress += Came.PointSpeed / 4096.0f;
                if (CameraProgress > 1.0f)
                {
                    CameraProgress = 1.0f;
                }
            }
            else CameraTarget = Came.Viewpoint1;
        }

        public static void CAME_207BC9C(ref Vector3 dst, CameraRouteInfo routeInfo, CameEntry came, Single pointSpeed, NKMD mapData)
        {
            routeInfo.PointProgress += pointSpeed;

            if (routeInfo.PointProgress > 1.0)
            {
                routeInfo.PointIndex++;
                if (routeInfo.PointIndex < mapData.Path[came.LinkedRoute].NrPoit)
                {
                    PoitEntry poit = mapData.GetPoitOnPath(came.LinkedRoute, routeInfo.PointIndex);
                    for (int i = 0; i < 3; i++)
                    {
                        routeInfo.PointCache[i] = routeInfo.PointCache[i + 1];
                    }

                    routeInfo.PointCache[3] = poit.Position;
                    // Subtracting 1 instead of zeroing keeps the overshoot, so 1.2 becomes 0.2 and
                    // the motion stays even across the change of segment.
                    routeInfo.PointProgress--;
                }
                else
                {
                    // Past the last point, index and progress are pinned, so later calls keep
                    // returning the final blended position.
                    routeInfo.PointIndex = mapData.Path[came.LinkedRoute].NrPoit;
                    routeInfo.PointProgress = 1.0f;
                }
            }

            CAME_CubicBezierInterpolate(ref dst, routeInfo);
        }

        public static void CAME_CubicBezierInterpolate(ref Vector3 dst, CameraRouteInfo routeInfo)
        {
            // The four weights sum to 1 for any progress t. At t = 0 they are 1/6, 4/6, 1/6, 0,
            // and at t = 1 they are 0, 1/6, 4/6, 1/6. After the window shifts, the start of the
            // new segment therefore equals the end of the old one. The path passes near the cached
            // points but not through them.
            Single coeff1 = (1.0f - routeInfo.PointProgress) / 6.0f * (1.0f - routeInfo.PointProgress) *
                            (1.0f - routeInfo.PointProgress);
            Single coeff2 = (3.0f * (routeInfo.PointProgress * routeInfo.PointProgress * routeInfo.PointProgress) -
                             6.0f * (routeInfo.PointProgress * routeInfo.PointProgress) + 4) / 6.0f;
            Single coeff3 = (3.0f * (routeInfo.PointProgress + routeInfo.PointProgress * routeInfo.PointProgress -
                                     routeInfo.PointProgress * routeInfo.PointProgress * routeInfo.PointProgress) +
                             1) / 6.0f;
            Single coeff4 = routeInfo.PointProgress * routeInfo.PointProgress * routeInfo.PointProgress / 6.0f;

            dst = routeInfo.PointCache[0] * coeff1 +
                  routeInfo.PointCache[1] * coeff2 +
                  routeInfo.PointCache[2] * coeff3 +
                  routeInfo.PointCache[3] * coeff4;
        }
    }
}
