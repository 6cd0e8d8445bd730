/*
 * Holds the display settings for a geographic map layer: line, label, fill and point colors, line
 * dash style and width, visibility flags and label font. The constructor fills the private fields
 * in one of two ways. If geoLayer.ini exists in the application's startup folder, the values come
 * from that file. If it does not, defaults are used and the colors are derived from one random
 * number. The public properties pass straight through to those fields, and GeoLayer reads them on
 * every draw, so a change shows on the next repaint.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace renvofen.micaps3
{
    /// <summary>
    /// Selects the point color. GeoLayer.Draw maps each member to a Color, and the ini value for
    /// 点的颜色 is converted to a member by its name.
    /// </summary>
    public enum e_PointType
    {
        黑色,
        红色,
        绿色,
        蓝色,
    }   

    public class C_GeoLayer_Property : C_ChartBase_Property
    {

        public C_GeoLayer_Property()
        {
            string startpath = Application.StartupPath;
            IniFile m_IniFile = new IniFile(Path.Combine(startpath, "geoLayer.ini"));

            string filename = Path.Combine(startpath, "geoLayer.ini");
            // A missing file only shows a message, and construction then continues in the else
            // branch below with generated defaults.
            if (!File.Exists(filename))
            {
                MessageBox.Show("Geolayer配置文件不存在");
            }

            if (File.Exists(filename))
            {
                // Each setting is read as text from section 图层设置 and turned into its type by that
                // type's TypeDescriptor converter, so the ini must hold text the converter
                // accepts.
                this.ClrMyLne = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(m_IniFile.ReadString("图层设置", "线的颜色", ""));

                this.ClrMyLab = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(m_IniFile.ReadString("图层设置", " 标注颜色", ""));

                // Convert.ToBoolean accepts only "True" or "False" in any case and throws
                // FormatException otherwise, which aborts construction.
                this.BvisibleMyLne = System.Convert.ToBoolean(m_IniFile.ReadString("图层设置",
                                     "图层界线是否可见", ""));

                this.BvisibleMyLab = Convert.ToBoolean(m_IniFile.ReadString("图层设置", "图层标注是否可见", ""));

                this.TypeMyLne = (DashStyle)TypeDescriptor.GetConverter(typeof(DashStyle)).ConvertFromString(m_IniFile.ReadString("图层设置", "图层线形", ""));

                this.FontMyLayer = (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromString(m_IniFile.ReadString("图层设置", "标注字体", ""));

                this.ClrMyPoly = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(m_IniFile.ReadString("图层设置", "面层填充色", ""));

                this.TypeMyPnt =(e_PointType)TypeDescriptor.GetConverter(typeof(e_PointType)).ConvertFromString(m_IniFile.ReadString("图层设置", "点的颜色", ""));

                this.WidthMyLne = Convert.ToDouble(m_IniFile.ReadString("图层设置", "线宽", ""));
                                

            }
            else
            {
                // One random value a1 in 0..254 drives all three colors: x1 is its complement to
                // 255 and x2 is its distance from 120. For a NextDouble of 0.5, a1 = 127, x1 = 128
                // and x2 = 7, giving a line color of (127,128,7) and a label color of (7,127,128).
                Random rdnum = new Random();
                double rd = rdnum.NextDouble();
                rd *= 255;
                int a1 = (int)rd;
                int x1 = 255 - a1;
                int x2 = Math.Abs(a1 - 120);
                this.ClrMyLne = Color.FromArgb(255, a1, x1, x2);
                this.ClrMyLab = Color.FromArgb(255, x2, a1, x1);

                this.BvisibleMyLne = true;
                this.BvisibleMyLab = true;
                this.m_size = 10;
                this.TypeMyLne = DashStyle.Solid;
                this.FontMyLayer = new Font("宋体", 12);
                this.TypeMyPnt = e_PointType.黑色;

                // Uses the same three components in another order, with alpha 120 so the fill is
                // partly transparent.
                this.ClrMyPoly = Color.FromArgb(120, x1, a1, x2);

                this.WidthMyLne = 0.5;
            }

        }

        /// <summary>
        /// The Category attribute groups each of these properties under 图层设置 when they are shown in
        /// a property grid.
        /// </summary>
        [Category("图层设置"), DefaultValue(1)]
        public e_PointType 点的颜色
        {
            get { return this.TypeMyPnt; }
            set { this.TypeMyPnt = value; }
        }

        [Category("图层设置"), DefaultValue(1)]
        public Color 线的颜色
        {
            get { return this.ClrMyLne; }
            set { this.ClrMyLne = value; }
        }


        [Category("图层设置"), DefaultValue(1)]
        public Color 面的填充色
        {
            get { return this.ClrMyPoly; }
            set { this.ClrMyPoly = value; }
        }


        /// <summary>
        /// Not read from the ini, so it stays false until set through this property, and
        /// GeoLayer.Draw then leaves polygons unfilled.
        /// </summary>
        [Category("图层设置"), DefaultValue(1)]
        public bool 面填充
        {
            get { return this.fillPolygon; }
            set { this.fillPolygon = value; }
        }


        [Category("图层设置"), DefaultValue(1)]
        public DashStyle 图层线形
        {
            get { return this.TypeMyLne; }
            set { this.TypeMyLne = value; }

        }


        [Category("图层设置"), DefaultValue(1)]
        public double 线宽
        {
            get { return this.WidthMyLne; }
            set { this.WidthMyLne = value; }
        }


        [Category("图层设置"), DefaultValue(1)]
        public Color 标注颜色
        {
            get { return this.ClrMyLab; }
            set { this.ClrMyLab = value; }
        }


        [Category("图层设置"), DefaultValue(1)]
        public bool 图层界线是否可见
        {
            get { return this.BvisibleMyLne; }
            set { this.BvisibleMyLne = value; }
        }

        [Category("图层设置"), DefaultValue(1)]
        public bool 图层标注是否可见
        {
            get { return this.BvisibleMyLab; }
            set { this.BvisibleMyLab = value; }
        }

        [Category("图层设置"), DefaultValue(1)]
        public Font 标注字体
        {
            get { return this.FontMyLayer; }
            set { this.FontMyLayer = value; }
        }

        #region 私有变量


        private Color ClrMyLne;
        private Color ClrMyPoly;
        private Color ClrMyLab;
        private bool BvisibleMyLne;
        private bool BvisibleMyLab;
        private DashStyle TypeMyLne;
        private Font FontMyLayer;
        private float m_size;
        private e_PointType TypeMyPnt;
        private double WidthMyLne;
        private bool fillPolygon;

        #endregion
    }
}
