// A window to drag text or a file from onto the Collector's "Drop Here" (a test helper for the
// runs under Xvfb). Build: mcs -r:System.Windows.Forms -r:System.Drawing DragSource.cs
// Run: mono DragSource.exe text "some words"   or   mono DragSource.exe file /path/to/file
using System;
using System.Drawing;
using System.Windows.Forms;

class DragSource : Form
{
    DataObject data = new DataObject();

    DragSource(string kind, string value)
    {
        Text = "Drag Source";
        StartPosition = FormStartPosition.Manual;
        Location = new Point(100, 100);
        ClientSize = new Size(200, 60);
        if (kind == "file")
            data.SetData(DataFormats.FileDrop, new[] { value });
        else
            data.SetData(DataFormats.Text, value);
        Label source = new Label();
        source.Text = "Drag me: " + value;
        source.Dock = DockStyle.Fill;
        source.MouseDown += delegate { source.DoDragDrop(data, DragDropEffects.Copy); };
        Controls.Add(source);
    }

    [STAThread]
    static void Main(string[] args)
    {
        Application.Run(new DragSource(args[0], args[1]));
    }
}
