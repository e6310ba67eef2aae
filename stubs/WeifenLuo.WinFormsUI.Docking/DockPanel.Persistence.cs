// Stand-in for WeifenLuo.WinFormsUI.Docking, written for Telvanor from its callers:
// SaveAsXml writes the layout (the edge portions, every content's persist string, place, hidden
// flag and order, and each pane with its contents in tab order, floating panes with their window
// bounds); LoadFromXml reads it back, asks the DeserializeDockContent callback for each content
// and puts it back where it was. The stream given to SaveAsXml is left open.
//
// <DockPanel FormatVersion="1" DockLeftPortion=".." DockRightPortion=".." DockTopPortion=".."
//            DockBottomPortion=".." ActiveContent="i" ActiveDocument="i">
//   <Contents><Content ID="i" PersistString=".." DockState=".." IsHidden=".." AutoHidePortion=".." Pane="j"/></Contents>
//   <Panes><Pane ID="j" DockState=".." ActiveContent="i" [Bounds="x,y,w,h"]><Content RefID="i"/></Pane></Panes>
// </DockPanel>
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace WeifenLuo.WinFormsUI.Docking
{
    public partial class DockPanel
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public void SaveAsXml(string fileName) => SaveAsXml(fileName, Encoding.Unicode);

        public void SaveAsXml(string fileName, Encoding encoding)
        {
            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                SaveAsXml(fs, encoding);
        }

        public void SaveAsXml(Stream stream, Encoding encoding)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            var contents = _contents.OfType<DockContent>().ToList();
            var panes = _panes.Where(p => p.Contents.Count > 0).ToList();
            var settings = new XmlWriterSettings { Encoding = encoding ?? Encoding.Unicode, Indent = true, CloseOutput = false };
            using (var w = XmlWriter.Create(stream, settings))
            {
                w.WriteStartDocument();
                w.WriteStartElement("DockPanel");
                w.WriteAttributeString("FormatVersion", "1");
                w.WriteAttributeString("DockLeftPortion", _left.ToString("R", Inv));
                w.WriteAttributeString("DockRightPortion", _right.ToString("R", Inv));
                w.WriteAttributeString("DockTopPortion", _top.ToString("R", Inv));
                w.WriteAttributeString("DockBottomPortion", _bottom.ToString("R", Inv));
                w.WriteAttributeString("ActiveContent", contents.IndexOf(_activeContent).ToString(Inv));
                w.WriteAttributeString("ActiveDocument", contents.IndexOf(_activeDocument).ToString(Inv));

                w.WriteStartElement("Contents");
                for (int i = 0; i < contents.Count; i++)
                {
                    var c = contents[i];
                    w.WriteStartElement("Content");
                    w.WriteAttributeString("ID", i.ToString(Inv));
                    w.WriteAttributeString("PersistString", c.PersistString ?? "");
                    w.WriteAttributeString("DockState", c.VisibleState.ToString());
                    w.WriteAttributeString("IsHidden", c.IsHidden ? "True" : "False");
                    w.WriteAttributeString("AutoHidePortion", c.AutoHidePortion.ToString("R", Inv));
                    w.WriteAttributeString("Pane", panes.IndexOf(c.Pane).ToString(Inv));
                    w.WriteEndElement();
                }
                w.WriteEndElement();

                w.WriteStartElement("Panes");
                for (int j = 0; j < panes.Count; j++)
                {
                    var p = panes[j];
                    w.WriteStartElement("Pane");
                    w.WriteAttributeString("ID", j.ToString(Inv));
                    w.WriteAttributeString("DockState", p.DockState.ToString());
                    w.WriteAttributeString("ActiveContent", contents.IndexOf(p.ActiveContent as DockContent).ToString(Inv));
                    if (p.FloatWindow != null)
                    {
                        var b = p.FloatWindow.Bounds;
                        w.WriteAttributeString("Bounds", string.Join(",", new[] { b.X, b.Y, b.Width, b.Height }.Select(v => v.ToString(Inv))));
                    }
                    foreach (var c in p.Contents.OfType<DockContent>())
                    {
                        w.WriteStartElement("Content");
                        w.WriteAttributeString("RefID", contents.IndexOf(c).ToString(Inv));
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();

                w.WriteEndElement();
                w.WriteEndDocument();
            }
            stream.Flush();
        }

        public void LoadFromXml(string fileName, DeserializeDockContent deserializeContent)
        {
            using (var fs = File.OpenRead(fileName))
                LoadFromXml(fs, deserializeContent);
        }

        /// <summary>
        /// Reads a layout written by SaveAsXml from the stream's current position (left open).
        /// No stream or an empty one is no layout: nothing changes. Anything else that is not a
        /// layout throws (XmlException, InvalidDataException) before anything changes.
        /// </summary>
        public void LoadFromXml(Stream stream, DeserializeDockContent deserializeContent)
        {
            if (stream == null || (stream.CanSeek && stream.Length == 0)) return;
            XElement root;
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = false }))
                root = XDocument.Load(reader).Root;
            if (root == null || root.Name != "DockPanel")
                throw new InvalidDataException("The stream does not hold a DockPanel layout.");

            // read everything first, so a damaged layout changes nothing
            double Portion(string name, double current) =>
                double.TryParse((string)root.Attribute(name), NumberStyles.Float, Inv, out var v) && v > 0 ? v : current;
            int Int(XElement e, string name) =>
                int.TryParse((string)e.Attribute(name), NumberStyles.Integer, Inv, out var v) ? v : -1;
            DockState State(XElement e) =>
                Enum.TryParse((string)e.Attribute("DockState"), out DockState s) ? s : DockState.Unknown;

            var contentEntries = (root.Element("Contents")?.Elements("Content") ?? Enumerable.Empty<XElement>())
                .Select(e => new
                {
                    Id = Int(e, "ID"),
                    Persist = (string)e.Attribute("PersistString") ?? "",
                    Hidden = string.Equals((string)e.Attribute("IsHidden"), "True", StringComparison.OrdinalIgnoreCase),
                    AutoHide = double.TryParse((string)e.Attribute("AutoHidePortion"), NumberStyles.Float, Inv, out var a) ? a : 0,
                }).ToList();
            var paneEntries = (root.Element("Panes")?.Elements("Pane") ?? Enumerable.Empty<XElement>())
                .Select(e => new
                {
                    State = State(e),
                    Active = Int(e, "ActiveContent"),
                    Bounds = ParseBounds((string)e.Attribute("Bounds")),
                    Refs = e.Elements("Content").Select(x => Int(x, "RefID")).ToList(),
                }).ToList();
            double left = Portion("DockLeftPortion", _left), right = Portion("DockRightPortion", _right),
                   top = Portion("DockTopPortion", _top), bottom = Portion("DockBottomPortion", _bottom);
            int activeContent = Int(root, "ActiveContent"), activeDocument = Int(root, "ActiveDocument");

            SuspendLayout();
            var resolved = new Dictionary<int, DockContent>();
            try
            {
                _left = left; _right = right; _top = top; _bottom = bottom;
                var seen = new HashSet<DockContent>();
                foreach (var entry in contentEntries)
                {
                    IDockContent found = null;
                    // The callback is handed a Guid, and only when the persist string parses as
                    // one; DockPanel Suite's DeserializeDockContent is given every persist string
                    // as a string.
                    if (deserializeContent != null && Guid.TryParse(entry.Persist, out var id))
                        found = deserializeContent(id);
                    if (found == null)
                        found = _contents.FirstOrDefault(x => x.DockHandler.PersistString == entry.Persist);
                    if (!(found is DockContent c) || c.IsDisposed || !seen.Add(c)) continue;
                    c.DockPanel = null;   // leave the old place, then join again in the saved order
                    c.DockPanel = this;
                    if (entry.AutoHide > 0) c.AutoHidePortion = entry.AutoHide;
                    resolved[entry.Id] = c;
                }
                var hidden = contentEntries.Where(e => resolved.ContainsKey(e.Id)).ToDictionary(e => e.Id, e => e.Hidden);
                foreach (var entry in paneEntries)
                {
                    var members = entry.Refs.Where(resolved.ContainsKey).ToList();
                    if (members.Count == 0 || !DockStates.IsPlace(entry.State)) continue;
                    var pane = CreatePane(entry.State, entry.Bounds, null, false);
                    foreach (var r in members) resolved[r].Restore(pane, entry.State, hidden[r]);
                    if (resolved.TryGetValue(entry.Active, out var act)) pane.ActiveContent = act;
                    pane.Refresh(false);
                }
            }
            finally
            {
                ResumeLayout(false);
            }
            PerformLayout();
            if (resolved.TryGetValue(activeDocument, out var doc) && doc.DockState == DockState.Document && _activeDocument != doc)
            {
                _activeDocument = doc;
                doc.Pane.ActiveContent = doc;
                ActiveDocumentChanged?.Invoke(this, EventArgs.Empty);
            }
            if (resolved.TryGetValue(activeContent, out var active) && !active.IsHidden && !DockStates.IsAutoHide(active.DockState))
                ActivateContent(active, false);
        }

        static Rectangle? ParseBounds(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            var parts = text.Split(',');
            if (parts.Length != 4) return null;
            var v = new int[4];
            for (int i = 0; i < 4; i++)
                if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, Inv, out v[i])) return null;
            return new Rectangle(v[0], v[1], v[2], v[3]);
        }
    }
}
