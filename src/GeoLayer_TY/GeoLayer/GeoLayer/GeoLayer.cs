/*
 * Shows a shapefile as a map overlay by wrapping a SharpMap map that holds a vector layer and a
 * label layer over the same data. ReadFile must run first, because it builds the map and gives the
 * two layers their names. Draw later looks those layers up by name and copies the current
 * C_GeoLayer_Property values into their styles. It then matches the map's zoom and size to the
 * host map and renders. Other overrides parse times out of file names and pick the file in a
 * directory whose time lies nearest a requested time.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections;

using SharpMap;
using SharpMap.Layers;
using SharpMap.Data;
using SharpMap.Data.Providers;
using SharpMap.Styles;

namespace renvofen.micaps3
{
    public class GeoLayer : C_ChartBase
    {

        /// <summary>
        /// The settings object is created here, so geoLayer.ini is read once for each layer
        /// instance.
        /// </summary>
        public GeoLayer()
        {
            base.DeadDateTime = DateTime.MinValue;
            property = new C_GeoLayer_Property();
        }
        /// <summary>
        /// The field is static, so setting Z_Order on any instance changes it for every GeoLayer.
        /// </summary>
        protected static int z_order = 121;
        public override int Z_Order
        {
            set { z_order = value; }
            get { return z_order; }
        }

        /// <summary>
        /// Appends a LayerZOrder entry for this instance to the caller's list with a fixed order
        /// value.
        /// </summary>
        public override void AddLayer(ArrayList list)
        {

            LayerZOrder layerZ_Order = new LayerZOrder();
            layerZ_Order.obj = this;
            layerZ_Order.zOrder = 121;
            list.Add(layerZ_Order);
        }


        ~GeoLayer()
        {
        }
        /// <summary>
        /// Built by ReadFile and null until then, so Draw needs ReadFile to have run first.
        /// </summary>
        private SharpMap.Map m_GeoLayer;
        public override void Draw(GLGraphics pDC)
        {
                // The SharpMap map takes the host map's original size and zoom on every draw, so
                // it follows the host's current view.
                System.Drawing.Size szOriginalMap = new System.Drawing.Size(map.originalMapSize.Width, map.originalMapSize.Height);
                m_GeoLayer.Zoom = map.zoomBL;
                m_GeoLayer.Size = szOriginalMap;

                // These names must match the ones given to the layers in ReadFile for the casts
                // and style updates below to work.
                VectorLayer layerUser = (VectorLayer)m_GeoLayer.GetLayerByName("user layer");

                LabelLayer labelUser = (LabelLayer)(m_GeoLayer.GetLayerByName("my label"));

                labelUser.Style.ForeColor = property.标注颜色;

                layerUser.Style.Line.Color = property.线的颜色;

                layerUser.Enabled = property.图层界线是否可见;

                layerUser.Style.Line.DashStyle = property.图层线形;

                labelUser.Enabled = property.图层标注是否可见;

                layerUser.Style.Line.Width = (float)property.线宽;

                // When fill is off, the Fill brush is cleared, so polygons are drawn as outlines
                // only.
                if (property.面填充)
                {
                    layerUser.Style.Fill = new SolidBrush(property.面的填充色);
                }
                else
                {
                    layerUser.Style.Fill = null;
                }
                layerUser.Style.EnableOutline = true;

                // A new outline pen is built on every draw from the line color, dash style and
                // width, so the outline matches the line style.
                layerUser.Style.Outline = new System.Drawing.Pen(property.线的颜色, 1);

                layerUser.Style.Outline.DashStyle = property.图层线形;

                layerUser.Style.Outline.Width = (float)property.线宽;

                // Maps each e_PointType member to a Color. The checks are independent, so a value
                // outside the four members leaves the previous PointColor in place.
                if (property.点的颜色 == e_PointType.黑色)
                {
                    layerUser.Style.PointColor = System.Drawing.Color.Black;
                }
                if (property.点的颜色 == e_PointType.红色)
                {
                    layerUser.Style.PointColor = System.Drawing.Color.Red;
                }
                if (property.点的颜色 == e_PointType.绿色)
                {
                    layerUser.Style.PointColor = System.Drawing.Color.Green;
                }
                if (property.点的颜色 == e_PointType.蓝色)
                {
                    layerUser.Style.PointColor = System.Drawing.Color.Blue;

                }

                labelUser.Style.Font = property.标注字体;

                m_GeoLayer.put_MicapsMap(map);
                // A rendering exception is caught and written to the log when one is configured,
                // so it does not reach the caller.
                try
                {
                    m_GeoLayer.Draw(pDC, this, file_description);
                }
                catch (Exception er)
                {
                    if (GlobalRes.micapsLog != null)
                        GlobalRes.micapsLog.WriteLine("LOG_87_SHP_Plot Error:" + er);
                }
        }


        private C_GeoLayer_Property property;

        private string file_description;


        /// <summary>
        /// Records the path, then builds a new 10000x10000 SharpMap map and attaches the shapefile
        /// to a vector layer and a label layer. Calling it again replaces the previous map.
        /// </summary>
        public override string ReadFile(string filename)
        {
            cb_filename = filename;
            cb_fileType = -1;
            file_description = filename;

            m_GeoLayer = new SharpMap.Map(new System.Drawing.Size(10000, 10000));

            //载入数据 
            VectorLayer layer = new VectorLayer("user layer");

            ShapeFile sf = new SharpMap.Data.Providers.ShapeFile(filename);
            // Attribute text, including the NAME labels, is decoded with code page 936.
            sf.Encoding = Encoding.GetEncoding(936);

            layer.DataSource = sf;

            // The label layer shares the vector layer's data source and labels each feature from
            // its NAME column. Collision detection is off, so overlapping labels are all drawn.
            LabelLayer labelLayer = new LabelLayer("my label");
            labelLayer.DataSource = layer.DataSource;
            labelLayer.LabelColumn = "NAME";
            labelLayer.Style = new LabelStyle();
            labelLayer.Style.CollisionDetection = false;
            labelLayer.Style.CollisionBuffer = new SizeF(5, 5);
            labelLayer.Style.HorizontalAlignment = LabelStyle.HorizontalAlignmentEnum.Left;
            m_GeoLayer.Layers.Add(layer);
            m_GeoLayer.Layers.Add(labelLayer);

            return "File Not Exist";
        }



        public override string ReadDB(object obj)
        {
            return "not implemented";
        }



        public override DateTime NextDateTime()
        {

            throw new Exception("The method or operation is not implemented.");
        }




        public override DateTime PreviousDateTime()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string ReadXmlFile(string filename)
        {

            throw new Exception("The method or operation is not implemented.");

        }

        public override string Description()
        {
            // Returns the fixed prefix followed by the path that was passed to ReadFile.
            return "地理信息:" + file_description;
        }

        public override object GetPropertyInstance()
        {
            return property;
        }

        /// <summary>
        /// Parses a 12-character file name laid out as YYMMDDHH.FFF. The year is two digits plus
        /// 2000, and month, day and hour sit at offsets 0, 2, 4 and 6. Character 8 is skipped, and
        /// a three-digit forecast hour starts at offset 9. For a forecast field of 024, fcstminutes
        /// is 1440 and the result is basetime plus 24 hours. A name of any other length, or a parse
        /// or date error, leaves the return value at DateTime.MinValue.
        /// </summary>
        public override DateTime getDateTimeFromFilename(string filename, out DateTime basetime, out int fcstminutes)
        {
            DateTime timeRet = DateTime.MinValue;
            // Only the part after the last directory separator is parsed. With no separator,
            // LastIndexOf gives -1 and the whole string is used.
            string fn = filename.Substring(filename.LastIndexOf(Path.DirectorySeparatorChar) + 1);
            basetime = DateTime.MinValue;
            fcstminutes = -1;
            if (fn.Length == 12)
            {
                try
                {

                    int year = Convert.ToInt32(fn.Substring(0, 2)) + 2000;
                    int month = Convert.ToInt32(fn.Substring(2, 2));
                    int day = Convert.ToInt32(fn.Substring(4, 2));
                    int hour = Convert.ToInt32(fn.Substring(6, 2));
                    int fhour = Convert.ToInt32(fn.Substring(9, 3));
                    fcstminutes = fhour * 60;
                    timeRet = new DateTime(year, month, day);
                    
                    timeRet = timeRet.AddHours(hour);
                    basetime = timeRet;
                    timeRet = timeRet.AddHours(fhour); 

                }
                catch (Exception)
                {
                }
            }

            return timeRet;
        }

        /// <summary>
        /// Scans every file in the same directory in name order and returns the one whose parsed
        /// time is nearest specialTime. realInterval is set to that distance in minutes.
        /// </summary>
        public override string getFilenameByTimeInterval(string fullPathFile, int prevOrNext, DateTime specialTime, out double realInterval)
        {

            // fullPathFile must contain a directory separator. Otherwise LastIndexOf returns -1
            // and Substring throws.
            string directory = fullPathFile.Substring(0, fullPathFile.LastIndexOf(Path.DirectorySeparatorChar));
            string[] filenames = Directory.GetFiles(directory, "*.*");
            Array.Sort(filenames);


            DateTime dt;
            string filenameRet = "--";
            int minIndex = 0;
            // Starts from the largest TimeSpan in minutes, so the first parsed file always becomes
            // the current nearest.
            double minMinutes = TimeSpan.MaxValue.TotalMinutes;
            double minutes;
            DateTime basetime;
            int fcstminutes;
            for (int i = 0; i < filenames.Length; i++)
            {
                dt = getDateTimeFromFilename(filenames[i], out basetime, out fcstminutes);
                // A file whose name does not parse ends the scan at once, returning "--" with the
                // smallest distance found before it.
                if (dt == DateTime.MinValue) { realInterval = minMinutes; return filenameRet; }
                minutes = (dt - specialTime).TotalMinutes;
                if (minutes < 0) minutes = -minutes;
                // The comparison is strict, so on equal distances the earlier file in sorted order
                // is kept.
                if (minMinutes > minutes) { minMinutes = minutes; minIndex = i; }
            }

            realInterval = minMinutes;
            return filenames[minIndex];
        }


    }

}
