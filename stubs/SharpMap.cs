// Stand-in for MICAPS3's build of SharpMap: only the members GeoLayer uses; shapefiles are read with NetTopologySuite.
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using renvofen.micaps3;
using SharpMap.Layers;

namespace SharpMap
{
    public class Map
    {
        private MicapsMap micapsMap;

        public Map(Size size)
        {
            Size = size;
            Zoom = 1;
            Layers = new List<Layer>();
        }

        public double Zoom { get; set; }
        public Size Size { get; set; }
        public List<Layer> Layers { get; private set; }

        public Layer GetLayerByName(string name)
        {
            return Layers.Find(layer => layer.LayerName == name);
        }

        public void put_MicapsMap(MicapsMap map)
        {
            micapsMap = map;
        }

        // Draws the enabled layers in order, lon/lat through the host map at Size scaled by Zoom.
        public void Draw(GLGraphics g, C_ChartBase chart, string description)
        {
            foreach (Layer layer in Layers)
                if (layer.Enabled)
                    layer.Render(g.Graphics, this);
        }

        public PointF ToPixel(Coordinate c)
        {
            return micapsMap.LonLatToPixel(c.X, c.Y, Size.Width * Zoom, Size.Height * Zoom);
        }
    }
}

namespace SharpMap.Layers
{
    public abstract class Layer
    {
        protected Layer(string layerName)
        {
            LayerName = layerName;
            Enabled = true;
        }

        public string LayerName { get; private set; }
        public bool Enabled { get; set; }
        public SharpMap.Data.Providers.ShapeFile DataSource { get; set; }

        public abstract void Render(Graphics g, Map map);
    }

    public class VectorLayer : Layer
    {
        public VectorLayer(string layerName) : base(layerName)
        {
            Style = new SharpMap.Styles.VectorStyle();
        }

        public SharpMap.Styles.VectorStyle Style { get; set; }

        public override void Render(Graphics g, Map map)
        {
            foreach (IFeature feature in DataSource.Features)
                for (int i = 0; i < feature.Geometry.NumGeometries; i++)
                {
                    Geometry part = feature.Geometry.GetGeometryN(i);
                    if (part is Polygon polygon)
                    {
                        var path = new System.Drawing.Drawing2D.GraphicsPath();
                        path.AddPolygon(ToPixels(map, polygon.ExteriorRing.Coordinates));
                        foreach (LineString hole in polygon.InteriorRings)
                            path.AddPolygon(ToPixels(map, hole.Coordinates));
                        if (Style.Fill != null)
                            g.FillPath(Style.Fill, path);
                        if (Style.EnableOutline)
                            g.DrawPath(Style.Outline, path);
                    }
                    else if (part is LineString)
                        g.DrawLines(Style.Line, ToPixels(map, part.Coordinates));
                    else
                    {
                        PointF p = map.ToPixel(part.Coordinate);
                        g.FillEllipse(new SolidBrush(Style.PointColor), p.X - 3, p.Y - 3, 6, 6);
                    }
                }
        }

        private static PointF[] ToPixels(Map map, Coordinate[] coordinates)
        {
            return System.Array.ConvertAll(coordinates, map.ToPixel);
        }
    }

    public class LabelLayer : Layer
    {
        public LabelLayer(string layerName) : base(layerName)
        {
        }

        public string LabelColumn { get; set; }
        public SharpMap.Styles.LabelStyle Style { get; set; }

        // Each feature's label, left-aligned at its inner point.
        public override void Render(Graphics g, Map map)
        {
            // CollisionDetection, CollisionBuffer and HorizontalAlignment are never read here, so
            // every label is drawn with its top-left corner at the point, whether or not it
            // overlaps another; SharpMap's own label rendering can skip labels that collide and
            // can align text around the point.
            foreach (IFeature feature in DataSource.Features)
                g.DrawString(feature.Attributes[LabelColumn].ToString(), Style.Font, new SolidBrush(Style.ForeColor),
                    map.ToPixel(feature.Geometry.InteriorPoint.Coordinate));
        }
    }
}

namespace SharpMap.Styles
{
    public class VectorStyle
    {
        public VectorStyle()
        {
            Line = new Pen(Color.Black, 1);
        }

        public Pen Line { get; set; }
        public Brush Fill { get; set; }
        public bool EnableOutline { get; set; }
        public Pen Outline { get; set; }
        public Color PointColor { get; set; }
    }

    public class LabelStyle
    {
        public enum HorizontalAlignmentEnum
        {
            Left
        }

        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public bool CollisionDetection { get; set; }
        public SizeF CollisionBuffer { get; set; }
        public HorizontalAlignmentEnum HorizontalAlignment { get; set; }
    }
}

namespace SharpMap.Data.Providers
{
    public class ShapeFile
    {
        private readonly string filename;
        private Feature[] features;

        public ShapeFile(string filename)
        {
            this.filename = filename;
        }

        public Encoding Encoding { get; set; }

        // Read when first needed, since the plug-in sets Encoding after the constructor.
        public Feature[] Features
        {
            get
            {
                return features ?? (features = NetTopologySuite.IO.Esri.Shapefile.ReadAllFeatures(filename, new ShapefileReaderOptions { Encoding = Encoding }));
            }
        }
    }
}
