/*
 * These tests write real shapefiles to a temporary folder, load them through GeoLayer and render
 * them into a 700×400 bitmap, then check the colors of single pixels or small areas. Load writes
 * one feature with a NAME attribute and reads it back with ReadFile. Draw gives each layer a new
 * MicapsMap that matches the bitmap and draws the layers in argument order on white. Near allows 3
 * units of difference in each channel, and Any looks for such a color anywhere in a rectangle.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Xunit;

namespace renvofen.micaps3.Tests
{
    // The map shows 70–140°E, 15–55°N on 700×400 pixels: 10 pixels a degree.
    public class DrawTests
    {
        /// <summary>
        /// Created once when the class is first used, under a fresh GUID. Each Load call rewrites
        /// its file under the same name.
        /// </summary>
        private static readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        private static GeoLayer Load(string name, Geometry geometry, string label)
        {
            string filename = Path.Combine(folder, name + ".shp");
            var feature = new Feature(geometry, new AttributesTable { { "NAME", label } });
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(new[] { feature }, filename, null, Encoding.GetEncoding(936));
            var layer = new GeoLayer();
            layer.ReadFile(filename);
            return layer;
        }

        private static GeoLayer Line()
        {
            return Load("line", new LineString(new[] { new Coordinate(80, 50), new Coordinate(100, 50) }), "长江");
        }

        private static GeoLayer Polygon()
        {
            return Load("polygon", new Polygon(new LinearRing(new[] { new Coordinate(110, 20), new Coordinate(130, 20), new Coordinate(130, 40), new Coordinate(110, 40), new Coordinate(110, 20) })), "湖南省");
        }

        private static GeoLayer Point()
        {
            return Load("point", new NetTopologySuite.Geometries.Point(85, 40), "北京");
        }

        private static Bitmap Draw(double zoom, params GeoLayer[] layers)
        {
            var bitmap = new Bitmap(700, 400);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                foreach (GeoLayer layer in layers)
                {
                    // With originalMapSize equal to the bitmap and zoom 1, one degree is 10
                    // pixels.
                    layer.map = new MicapsMap { originalMapSize = bitmap.Size, zoomBL = zoom, west = 70, east = 140, south = 15, north = 55 };
                    layer.Draw(new GLGraphics(g));
                }
            }
            return bitmap;
        }

        private static bool Near(Color expected, Color actual)
        {
            return Math.Abs(expected.R - actual.R) <= 3 && Math.Abs(expected.G - actual.G) <= 3 && Math.Abs(expected.B - actual.B) <= 3;
        }

        private static bool Any(Bitmap bitmap, Rectangle area, Color color)
        {
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (Near(color, bitmap.GetPixel(x, y)))
                        return true;
            return false;
        }

        [Fact]
        public void LayersDrawInTheirSettings()
        {
            Bitmap bitmap = Draw(1, Line(), Point(), Polygon());

            // Pixel 200,50 is 90°E, 50°N, the middle of the line from 80°E to 100°E.
            Assert.True(Near(Color.Blue, bitmap.GetPixel(200, 50)));
            // Pixel 150,150 is 85°E, 40°N, the point's position.
            Assert.True(Near(Color.Green, bitmap.GetPixel(150, 150)));
            // Pixel 400,250 is 110°E, 30°N, on the polygon's west edge, so the outline is drawn in
            // the line color.
            Assert.True(Near(Color.Blue, bitmap.GetPixel(400, 250)));
            // Pixel 420,170 is 112°E, 38°N, inside the polygon; white here means the polygon is
            // not filled by default.
            Assert.True(Near(Color.White, bitmap.GetPixel(420, 170)));
            // The polygon's interior point is 120°E, 30°N, which is pixel 500,250; the label's
            // text runs right and down from there.
            Assert.True(Any(bitmap, new Rectangle(500, 250, 60, 25), Color.Red));
        }

        [Fact]
        public void SettingsTakeEffectOnTheNextDraw()
        {
            GeoLayer line = Line(), polygon = Polygon(), point = Point();
            Draw(1, line, polygon);
            ((C_GeoLayer_Property)line.GetPropertyInstance()).图层界线是否可见 = false;
            ((C_GeoLayer_Property)polygon.GetPropertyInstance()).面填充 = true;

            Bitmap bitmap = Draw(1, line, polygon);
            // This band covers the whole line at y = 50 from x = 100 to x = 300.
            Assert.False(Any(bitmap, new Rectangle(100, 45, 200, 10), Color.Blue));
            // Alpha 120 of 255,200,0 over white gives G = (200·120 + 255·135)/255 ≈ 229 and B =
            // 255·135/255 = 135.
            Assert.True(Near(Color.FromArgb(255, 229, 135), bitmap.GetPixel(420, 170)));   // 120, 255, 200, 0 over white

            bitmap = Draw(2, point);
            // At zoom 2 the projection spans 1400×800 pixels, so 85°E, 40°N lands at 300,300.
            Assert.True(Near(Color.Green, bitmap.GetPixel(300, 300)));
        }

        [Fact]
        public void UnreadableShapefileIsLoggedAndNotDrawn()
        {
            string filename = Path.Combine(folder, "broken.shp");
            File.WriteAllText(filename, "not a shapefile");
            var layer = new GeoLayer();
            layer.ReadFile(filename);
            var log = new StringWriter();
            // The log is replaced after ReadFile, so the expected message must come from Draw.
            GlobalRes.micapsLog = log;

            Bitmap bitmap = Draw(1, layer);

            Assert.Contains("LOG_87_SHP_Plot Error:", log.ToString());
            Assert.False(Any(bitmap, new Rectangle(0, 0, 700, 400), Color.Blue) || Any(bitmap, new Rectangle(0, 0, 700, 400), Color.Red));
        }
    }
}
