// Example host: does MICAPS3's part for GeoLayer, and no more. Usage: GeoLayerViewer.exe file.shp [file.shp ...]
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace renvofen.micaps3
{
    /// <summary>
    /// Without the window's size ever being set, OrderBy below is stable, so layers with equal
    /// zOrder keep the order of the file names on the command line.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // GeoLayer writes its errors through GlobalRes.micapsLog, so pointing it at the
            // console shows drawing failures in the terminal.
            GlobalRes.micapsLog = Console.Out;
            var list = new ArrayList();
            foreach (string filename in args)
            {
                var layer = new GeoLayer();
                layer.ReadFile(filename);
                // AddLayer appends a LayerZOrder entry that wraps the layer; the sort below uses
                // its zOrder.
                layer.AddLayer(list);
            }
            // Ascending zOrder means lower values are drawn first and later layers paint over
            // them.
            C_ChartBase[] layers = list.Cast<LayerZOrder>().OrderBy(entry => entry.zOrder).Select(entry => (C_ChartBase)entry.obj).ToArray();

            var map = new MicapsMap { west = 70, east = 140, south = 15, north = 55 };
            var form = new Form { Text = "GeoLayer", Width = 1100, Height = 600 };
            var panel = new Panel { Dock = DockStyle.Fill, BackColor = System.Drawing.Color.White };
            var grid = new PropertyGrid { Dock = DockStyle.Right, Width = 300 };
            var descriptions = new ListBox { Dock = DockStyle.Left, Width = 200 };
            descriptions.Items.AddRange(layers.Select(layer => layer.Description()).ToArray());

            panel.Paint += (sender, e) =>
            {
                // This is refreshed on every paint so the projection always uses the panel's
                // current client size.
                map.originalMapSize = panel.ClientSize;
                var pDC = new GLGraphics(e.Graphics);
                foreach (C_ChartBase layer in layers)
                {
                    layer.map = map;
                    layer.Draw(pDC);
                }
            };
            // The list box items were added in the same order as layers, so the selected index
            // picks the matching layer, and its property object goes into the grid for editing.
            descriptions.SelectedIndexChanged += (sender, e) => grid.SelectedObject = layers[descriptions.SelectedIndex].GetPropertyInstance();
            // Edits change the property instance in place, and the repaint picks them up on the
            // next Draw.
            grid.PropertyValueChanged += (sender, e) => panel.Invalidate();

            // The Fill panel comes first in the collection, so it is docked last and takes only
            // the space the side controls leave.
            form.Controls.AddRange(new Control[] { panel, grid, descriptions });
            Application.Run(form);
        }
    }
}
