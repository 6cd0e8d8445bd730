/*
 * These tests check GeoLayer's answers to host calls that need no drawing. They cover the default
 * property values, how AddLayer registers the layer and what Description reports, and how MICAPS
 * file names of the form yymmddhh.fff are read and searched by time.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Xunit;

namespace renvofen.micaps3.Tests
{
    public class HostCallTests
    {
        [Fact]
        public void SettingsComeFromGeoLayerIni()
        {
            var property = (C_GeoLayer_Property)new GeoLayer().GetPropertyInstance();

            Assert.Equal(Color.Blue, property.线的颜色);
            Assert.Equal(Color.Red, property.标注颜色);
            Assert.True(property.图层界线是否可见);
            Assert.True(property.图层标注是否可见);
            Assert.Equal(DashStyle.Solid, property.图层线形);
            Assert.Equal(12, property.标注字体.SizeInPoints);
            Assert.Equal(Color.FromArgb(120, 255, 200, 0), property.面的填充色);
            Assert.Equal(e_PointType.绿色, property.点的颜色);
            Assert.Equal(2.0, property.线宽);
        }

        [Fact]
        public void AddLayerRegistersWithZOrderAndDescriptionNamesTheFile()
        {
            var layer = new GeoLayer();
            var list = new ArrayList();

            // AddLayer may come before ReadFile, and ReadFile on a path that does not exist still
            // records the name that Description reports.
            layer.AddLayer(list);
            layer.ReadFile("/data/china.shp");

            var entry = Assert.IsType<LayerZOrder>(Assert.Single(list));
            Assert.Same(layer, entry.obj);
            Assert.Equal(121, entry.zOrder);
            Assert.Equal("地理信息:/data/china.shp", layer.Description());
        }

        [Fact]
        public void DateTimeFromMicapsFilename()
        {
            var layer = new GeoLayer();

            // In 26121108.024 the name gives a base time of 2026-12-11 08:00 and the three-digit
            // extension gives a 24-hour lead, which is 1440 minutes; the valid time is the base
            // plus the lead.
            DateTime valid = layer.getDateTimeFromFilename(Path.Combine("data", "surface", "26121108.024"), out DateTime basetime, out int fcstminutes);
            Assert.Equal(new DateTime(2026, 12, 12, 8, 0, 0), valid);
            Assert.Equal(new DateTime(2026, 12, 11, 8, 0, 0), basetime);
            Assert.Equal(1440, fcstminutes);

            // A two-digit extension is not accepted: the result is new DateTime(1, 1, 1) and
            // fcstminutes is -1.
            valid = layer.getDateTimeFromFilename(Path.Combine("data", "26121108.24"), out basetime, out fcstminutes);
            Assert.Equal(new DateTime(1, 1, 1), valid);
            Assert.Equal(-1, fcstminutes);
        }

        [Fact]
        public void FilenameNearestToTime()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            foreach (string name in new[] { "26121100.000", "26121112.000", "26121200.000" })
                File.WriteAllText(Path.Combine(folder, name), "");
            var layer = new GeoLayer();

            // The files sit at 00:00, 12:00 and the next day's 00:00. Searching with prevOrNext 1
            // from 10:00 picks the 12:00 file, 120 minutes away.
            string nearest = layer.getFilenameByTimeInterval(Path.Combine(folder, "26121100.000"), 1, new DateTime(2026, 12, 11, 10, 0, 0), out double minutes);
            Assert.Equal(Path.Combine(folder, "26121112.000"), nearest);
            Assert.Equal(120, minutes);

            // Once the folder holds a file whose name does not fit the pattern, the same search
            // returns "--".
            File.WriteAllText(Path.Combine(folder, "readme.txt"), "");
            Assert.Equal("--", layer.getFilenameByTimeInterval(Path.Combine(folder, "26121100.000"), 1, new DateTime(2026, 12, 11, 10, 0, 0), out minutes));
        }
    }
}
