// The example host's window: it stands in for the host program's (not on these machines). Top: the
// ribbon group the add-in added and the task pane's tab; left: the active map's topics; right: the
// task pane and the active map's document bars; option pages open in a dialog with OK and Cancel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Mm = Elnerex.MindManager.Interop;

namespace Host
{
    internal class HostForm : Form
    {
        private readonly Mm.Application _application;
        private readonly MenuStrip _menu = new MenuStrip();
        private readonly ToolStripMenuItem _mapMenu = new ToolStripMenuItem("Map");
        private readonly ToolStripMenuItem _paneTab = new ToolStripMenuItem { Alignment = ToolStripItemAlignment.Right, Visible = false };
        private readonly ToolStrip _ribbon = new ToolStrip();
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, AllowDrop = true };
        private readonly Panel _taskPanePanel = new Panel { Dock = DockStyle.Right, Width = 400, Visible = false };
        private readonly Panel _barPanel = new Panel { Dock = DockStyle.Right, Width = 300, Visible = false };
        private readonly Timer _timer = new Timer { Interval = 1000 };
        private readonly Dictionary<ToolStripButton, Mm.Command> _buttons = new Dictionary<ToolStripButton, Mm.Command>();
        private readonly Dictionary<int, Control> _windows = new Dictionary<int, Control>();
        private string _ribbonSignature;
        private string _treeSignature;
        private TreeNode _selectedNode;
        private bool _building;
        private bool _optionPaneShown;

        public HostForm(Mm.Application application)
        {
            _application = application;
            Text = "Database Linker - example host";
            Size = new Size(1200, 760);
            _mapMenu.DropDownOpening += (sender, e) => FillMapMenu();
            FillMapMenu();
            _menu.Items.Add(_mapMenu);
            _menu.Items.Add(new ToolStripMenuItem("Options", null, (sender, e) => ShowOptions()));
            _paneTab.Click += (sender, e) => TogglePane();
            _menu.Items.Add(_paneTab);
            MainMenuStrip = _menu;
            _tree.AfterSelect += Tree_AfterSelect;
            _tree.NodeMouseClick += Tree_NodeMouseClick;
            _tree.DragEnter += (sender, e) => e.Effect = e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy : DragDropEffects.None;
            _tree.DragDrop += Tree_DragDrop;
            // Docked last to first: the menu outermost, the tree fills what is left.
            Controls.Add(_tree);
            Controls.Add(_taskPanePanel);
            Controls.Add(_barPanel);
            Controls.Add(_ribbon);
            Controls.Add(_menu);
            _timer.Tick += (sender, e) => UpdateHost();
            Shown += (sender, e) => { UpdateHost(); _timer.Start(); };
            FormClosing += (sender, e) => _timer.Stop();
        }

        /// <summary>What the host shows follows the add-in's state: buttons, panes, map, option pages.</summary>
        private void UpdateHost()
        {
            try
            {
                UpdateRibbon();
                UpdatePanes();
                UpdateTree();
                ShowOptionPanes();
            }
            catch (Exception ex)
            {
                _timer.Stop();
                Program.ShowError(ex);
            }
        }

        private void Execute(Mm.Command command)
        {
            command.Execute();
            UpdateHost();
        }


        private void UpdateRibbon()
        {
            List<Mm.Control> controls = new List<Mm.Control>();
            foreach (Mm.ribbonTab tab in _application.Ribbon.Tabs)
            {
                Mm.RibbonGroup group = tab.Groups[Mm.Ribbon.InsertTabToolsGroupUri];
                if (group != null)
                    foreach (Mm.Control added in group.Controls)
                        controls.AddRange(added.Controls.Cast<Mm.Control>());
            }
            string signature = string.Join("|", controls.Select(c => RuntimeHelpers.GetHashCode(c) + ":" + c.Controls.Count));
            if (signature != _ribbonSignature)
            {
                _ribbonSignature = signature;
                _ribbon.Items.Clear();
                _buttons.Clear();
                foreach (Mm.Control control in controls)
                {
                    if (control.Command != null)
                    {
                        Mm.Command command = control.Command;
                        ToolStripButton button = new ToolStripButton(control.Caption) { ToolTipText = command.ToolTip };
                        button.Click += (sender, e) => Execute(command);
                        _buttons[button] = command;
                        _ribbon.Items.Add(button);
                    }
                    else
                    {
                        Mm.Control popup = control;
                        ToolStripDropDownButton dropDown = new ToolStripDropDownButton(control.Caption) { DropDown = new ContextMenuStrip() };
                        FillMenu(dropDown.DropDownItems, popup.Controls);
                        dropDown.DropDownOpening += (sender, e) => FillMenu(dropDown.DropDownItems, popup.Controls);
                        _ribbon.Items.Add(dropDown);
                    }
                }
            }
            foreach (KeyValuePair<ToolStripButton, Mm.Command> button in _buttons)
            {
                bool isChecked;
                button.Key.Enabled = button.Value.QueryState(out isChecked);
                button.Key.Checked = isChecked;
            }
        }

        /// <summary>A menu of host controls: buttons run their command, popups become submenus.</summary>
        private void FillMenu(ToolStripItemCollection items, Mm.Controls controls)
        {
            items.Clear();
            foreach (Mm.Control control in controls)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(control.Caption);
                if (control.Command != null)
                {
                    Mm.Command command = control.Command;
                    bool isChecked;
                    item.Enabled = command.QueryState(out isChecked);
                    item.Checked = isChecked;
                    item.Click += (sender, e) => Execute(command);
                }
                else
                    FillMenu(item.DropDownItems, control.Controls);
                items.Add(item);
            }
        }



        /// <summary>The add-in's window behind a handle, docked into a panel of this window.</summary>
        private Control Window(int handle, Panel panel)
        {
            Control control;
            if (!_windows.TryGetValue(handle, out control) || control == null || control.IsDisposed)
                _windows[handle] = control = Control.FromHandle(new IntPtr(handle));
            if (panel != null && control != null && control.Parent != panel)
            {
                Form form = control as Form;
                if (form != null)
                {
                    form.TopLevel = false;
                    form.FormBorderStyle = FormBorderStyle.None;
                }
                control.Dock = DockStyle.Fill;
                panel.Controls.Add(control);
                control.Show();
            }
            return control;
        }

        private void UpdatePanes()
        {
            if (_application.TaskPanes.Count > 0)
            {
                Mm.TaskPane pane = _application.TaskPanes[1];
                Window(pane.Handle, _taskPanePanel);
                _taskPanePanel.Visible = pane.Visible;
                _paneTab.Text = pane.Caption;
                _paneTab.Visible = pane.TabVisible;
                _paneTab.Checked = pane.Visible;
            }

            List<Control> bars = new List<Control>();
            if (_application.ActiveDocument != null)
                foreach (Mm.DocumentBar bar in _application.ActiveDocument.DocumentBars)
                    if (bar.IsVisible)
                    {
                        bars.Add(Window(bar.Handle, _barPanel));
                        _barPanel.Width = Math.Max(200, bar.Size.Width);
                    }
            foreach (Control control in _barPanel.Controls)
                control.Visible = bars.Contains(control);
            _barPanel.Visible = bars.Count > 0;
        }

        /// <summary>The task pane's tab, shown while the add-in wants it: it opens and closes the pane.</summary>
        private void TogglePane()
        {
            Mm.TaskPane pane = _application.TaskPanes[1];
            if (pane.Visible) pane.Visible = false; else pane.Activate();
            UpdateHost();
        }

        private void ShowOptions()
        {
            foreach (Mm.OptionPane pane in _application.OptionPanes)
                pane.Show();
            UpdateHost();
        }

        private void ShowOptionPanes()
        {
            if (_optionPaneShown) return;
            _optionPaneShown = true;
            foreach (Mm.OptionPane pane in _application.OptionPanes)
                if (pane.IsShown)
                {
                    Control control = Window(pane.Handle, null);
                    if (ShowModal(pane.Caption, control, new Size(control.Width, control.Height + 40)) == DialogResult.OK)
                        pane.Accept();
                    else
                        pane.Cancel();
                }
            _optionPaneShown = false;
        }

        /// <summary>A dialog holding a control above OK and Cancel; the control is taken out again before it closes.</summary>
        private DialogResult ShowModal(string caption, Control content, Size clientSize)
        {
            using (Form form = new Form { Text = caption, ClientSize = clientSize, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel }, ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                content.Dock = DockStyle.Fill;
                form.Controls.AddRange(new Control[] { content, buttons });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                DialogResult result = form.ShowDialog(this);
                form.Controls.Remove(content);
                return result;
            }
        }



        private void FillMapMenu()
        {
            _mapMenu.DropDownItems.Clear();
            _mapMenu.DropDownItems.Add("New map", null, (sender, e) => { _application.AllDocuments.Add(true); UpdateHost(); });
            _mapMenu.DropDownItems.Add("Open...", null, (sender, e) => { string path = ChooseMap(Mm.MmFileDialogType.mmFileDialogOpen); if (path != null) _application.AllDocuments.Open(path); UpdateHost(); });
            _mapMenu.DropDownItems.Add("Save As...", null, (sender, e) => { string path = ChooseMap(Mm.MmFileDialogType.mmFileDialogSave); if (path != null) _application.ActiveDocument.SaveAs(path, false); UpdateHost(); });
            _mapMenu.DropDownItems.Add("Close", null, (sender, e) => { _application.ActiveDocument.Close(); UpdateHost(); });
            _mapMenu.DropDownItems.Add(new ToolStripSeparator());
            int number = 0;
            foreach (Mm.Document document in _application.AllDocuments)
            {
                Mm.Document map = document;
                ToolStripMenuItem item = new ToolStripMenuItem(++number + " " + (map.FullName == string.Empty ? map.CentralTopic.Text : map.FullName), null, (sender, e) => { map.Activate(); UpdateHost(); });
                item.Checked = map == _application.ActiveDocument;
                _mapMenu.DropDownItems.Add(item);
            }
        }

        private string ChooseMap(Mm.MmFileDialogType type)
        {
            Mm.FileDialog dialog = _application.GetFileDialog(type);
            dialog.Filters.Add("Maps (*.mmap)", "*.mmap");
            return dialog.Show() == 1 ? dialog.Item : null;
        }

        private void UpdateTree()
        {
            Mm.Document document = _application.ActiveDocument;
            StringBuilder signature = new StringBuilder();
            if (document != null) Signature(document.CentralTopic, signature.Append(document.Guid));
            if (signature.ToString() == _treeSignature) return;
            _treeSignature = signature.ToString();
            _building = true;
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            if (document != null)
            {
                _selectedNode = null;
                _tree.Nodes.Add(Node(document.CentralTopic, document.Selection.PrimaryTopic));
                _tree.ExpandAll();
                _tree.SelectedNode = _selectedNode;
            }
            _tree.EndUpdate();
            _building = false;
        }

        private static void Signature(Mm.Topic topic, StringBuilder signature)
        {
            signature.Append('<').Append(topic.Text).Append('|').Append(string.Join(",", topic.ControlStripTypes)).Append('|').Append(topic.BusinessTopic.BusinessTypeVariationUri);
            foreach (Mm.CustomProperty property in topic.DataContainer.CustomProperties.CustomPropertyCollection)
                signature.Append('|').Append(property.Value);
            foreach (Mm.Topic subTopic in topic.AllSubTopics)
                Signature(subTopic, signature);
            signature.Append('>');
        }

        /// <summary>A topic with its properties, control strips and variation, then its subtopics.</summary>
        private TreeNode Node(Mm.Topic topic, Mm.Topic selected)
        {
            TreeNode node = new TreeNode(topic.Text) { Tag = topic };
            List<string> details = topic.DataContainer.CustomProperties.CustomPropertyCollection.Cast<Mm.CustomProperty>().Select(p => p.CustomPropertyName + ": " + p.Value).ToList();
            details.AddRange(topic.ControlStripTypes.Select(strip => "control strip: " + strip));
            if (topic.BusinessTopic.BusinessTypeVariationUri != string.Empty)
                details.Add("variation: " + topic.BusinessTopic.BusinessTypeVariationUri);
            foreach (string detail in details)
                node.Nodes.Add(new TreeNode(detail) { Tag = topic, ForeColor = Color.Gray });
            foreach (Mm.Topic subTopic in topic.AllSubTopics)
                node.Nodes.Add(Node(subTopic, selected));
            if (topic == selected) _selectedNode = node;
            return node;
        }

        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!_building) SelectTopic((Mm.Topic)e.Node.Tag);
        }

        private static void SelectTopic(Mm.Topic topic)
        {
            topic.Document.Selection.RemoveAll();
            topic.Document.Selection.Add(topic);
        }

        /// <summary>Right click: the topic's business type menu, Refresh and Edit property.</summary>
        private void Tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            _tree.SelectedNode = e.Node;
            Mm.Topic topic = (Mm.Topic)e.Node.Tag;
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (Mm.BusinessType type in _application.BusinessTypeRegistry)
                if (type.Uri == topic.BusinessTopic.BusinessTypeUri)
                    FillMenu(menu.Items, type.ContextMenu);
            if (menu.Items.Count > 0) menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("Refresh", null, (s, a) => { topic.BusinessTopic.Refresh(); UpdateHost(); });
            ToolStripMenuItem edit = new ToolStripMenuItem("Edit property...");
            foreach (Mm.CustomProperty property in topic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                Mm.CustomProperty edited = property;
                edit.DropDownItems.Add(property.CustomPropertyName, null, (s, a) => EditProperty(topic, edited));
            }
            edit.Enabled = edit.DropDownItems.Count > 0;
            menu.Items.Add(edit);
            menu.Show(_tree, e.Location);
        }

        private void EditProperty(Mm.Topic topic, Mm.CustomProperty property)
        {
            TextBox box = new TextBox { Text = Convert.ToString(property.Value) };
            if (ShowModal(property.CustomPropertyName, box, new Size(320, 64)) == DialogResult.OK)
                topic.DataContainer.EditCustomProperties(new Dictionary<string, object> { { property.Uri, box.Text } });
            box.Dispose();
            UpdateHost();
        }

        /// <summary>Dropped text goes under the topic it is dropped on, as the host's map does.</summary>
        private void Tree_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode node = _tree.GetNodeAt(_tree.PointToClient(new Point(e.X, e.Y)));
            if (node != null) SelectTopic((Mm.Topic)node.Tag);
            _application.ActiveDocument.DropText((string)e.Data.GetData(DataFormats.Text));
            UpdateHost();
        }

    }
}
