/*
 * Turns the map's current ground resolution into one of five marker sizes, then gives the pixel
 * box and placement offset for that size. GetScale picks the size, and GetSize and GetOffeset turn
 * it into dimensions.
 */
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class MapItemSizeHelper
    {
        /// <summary>
        /// Each offset is about minus half the width and minus the full height from GetSize
        /// (Normal: 33×32 gives -16, -32). Adding it to a point therefore puts that point at the
        /// box's bottom centre. Unlisted values fall back to Normal.
        /// </summary>
        public static Point GetOffeset(MapItemSize itemSize)
        {
            switch (itemSize)
            {
                case MapItemSize.Big:
                    return new Point(-33, -64);
                case MapItemSize.Large:
                    return new Point(-25, -48);
                case MapItemSize.Normal:
                    return new Point(-16, -32);
                case MapItemSize.Small:
                    return new Point(-9, -16);
                case MapItemSize.Tiny:
                    return new Point(-7, -12);
                default:
                    return new Point(-16, -32);
            }
        }

        public static MapItemSize GetScale(MapaMain map)
        {
            // Zoom is truncated to an int before the lookup. Thresholds are checked from the
            // largest value down: 1500 gives Small, 300 gives Big, and anything at or below 200
            // gives Large.
            var scale = map.mapView.MapProvider.Projection.GetGroundResolution((int) map.mapView.Zoom, map.mapView.MapPoint.X);

            if (scale > 2000)
            {
                return MapItemSize.Tiny;
            }

            if (scale > 1000)
            {
                return MapItemSize.Small;
            }

            if (scale > 500)
            {
                return MapItemSize.Normal;
            }

            if (scale > 200)
            {
                return MapItemSize.Big;
            }

            return MapItemSize.Large;
        }

        public static Size GetSize(MapItemSize itemSize)
        {
            switch (itemSize)
            {
                case MapItemSize.Big:
                    return new Size(65, 64);
                case MapItemSize.Large:
                    return new Size(49, 48);
                case MapItemSize.Normal:
                    return new Size(33, 32);
                case MapItemSize.Small:
                    return new Size(17, 16);
                case MapItemSize.Tiny:
                    return new Size(13, 12);
                default:
                    return new Size(33, 32);
            }
        }
    }
}
