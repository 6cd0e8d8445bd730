// Stand-in for MICAPS3, the host program that loads GeoLayer: only the members the plug-in uses.
using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace renvofen.micaps3
{
    // The base of every layer the host loads.
    public abstract class C_ChartBase
    {
        public DateTime DeadDateTime;
        public string cb_filename;
        public int cb_fileType;
        public MicapsMap map;   // set by the host before Draw

        public abstract int Z_Order { get; set; }
        public abstract void AddLayer(ArrayList list);
        public abstract void Draw(GLGraphics pDC);
        public abstract string ReadFile(string filename);
        public abstract string ReadDB(object obj);
        public abstract string ReadXmlFile(string filename);
        public abstract DateTime NextDateTime();
        public abstract DateTime PreviousDateTime();
        public abstract string Description();
        public abstract object GetPropertyInstance();
        public abstract DateTime getDateTimeFromFilename(string filename, out DateTime basetime, out int fcstminutes);
        public abstract string getFilenameByTimeInterval(string fullPathFile, int prevOrNext, DateTime specialTime, out double realInterval);
    }

    public class C_ChartBase_Property
    {
    }

    // An entry of the host's z-ordered layer list.
    public class LayerZOrder
    {
        public object obj;
        public int zOrder;
    }

    public static class GlobalRes
    {
        public static TextWriter micapsLog;
    }

    // The host draws with OpenGL; here its surface wraps a System.Drawing.Graphics.
    public class GLGraphics
    {
        public readonly Graphics Graphics;

        public GLGraphics(Graphics graphics)
        {
            Graphics = graphics;
        }
    }

    // The host's map: its pixel size at zoom 1, the zoom ratio and the lon/lat window it shows.
    public class MicapsMap
    {
        public Size originalMapSize;
        public double zoomBL = 1;
        public double west, east, south, north;

        // Plain linear lon/lat projection onto a map of the given pixel size.
        public PointF LonLatToPixel(double lon, double lat, double width, double height)
        {
            return new PointF((float)((lon - west) / (east - west) * width), (float)((north - lat) / (north - south) * height));
        }
    }

    // A managed reader of Windows INI files; names compare with surrounding blanks trimmed, as the profile API does.
    public class IniFile
    {
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            if (!File.Exists(path))
                return defaultValue;
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (current == section.Trim() && equals > 0 && line.Substring(0, equals).Trim() == key.Trim())
                    return line.Substring(equals + 1).Trim();
            }
            return defaultValue;
        }
    }
}
