// Stand-in for the host program's object model (the host itself is not on these machines): commands,
// the controls (buttons, popup menus, groups) that show them, and the ribbon with its tabs and groups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Elnerex.MindManager.Interop
{
    public delegate void UpdateStateEventHandler(ref bool pEnabled, ref bool pChecked);
    public delegate void ClickEventHandler();

    public class Commands : IEnumerable
    {
        private readonly List<Command> _commands = new List<Command>();

        public int Count { get { return _commands.Count; } }

        public Command Add(string addInName, string name)
        {
            Command command = new Command(this, addInName, name);
            _commands.Add(command);
            return command;
        }

        internal void Remove(Command command)
        {
            _commands.Remove(command);
        }

        public IEnumerator GetEnumerator()
        {
            return _commands.ToList().GetEnumerator();
        }
    }

    public class Command
    {
        private readonly Commands _commands;

        internal Command(Commands commands, string addInName, string name)
        {
            _commands = commands;
            RegisteredAddInName = addInName;
            RegisteredName = name;
        }

        public string RegisteredAddInName { get; }
        public string RegisteredName { get; }
        public string Caption { get; set; }
        public string ToolTip { get; set; }
        public string ImagePath { get; set; }

        public event UpdateStateEventHandler UpdateState;
        public event ClickEventHandler Click;

        /// <summary>Asks the command's state, as the host does before it shows or runs it.</summary>
        public bool QueryState(out bool isChecked)
        {
            bool enabled = true;
            isChecked = false;
            if (UpdateState != null) UpdateState(ref enabled, ref isChecked);
            return enabled;
        }

        /// <summary>The user clicks the command: it runs only when its state says it is enabled.</summary>
        public bool Execute()
        {
            bool isChecked;
            if (!QueryState(out isChecked)) return false;
            if (Click != null) Click();
            return true;
        }

        public void Delete()
        {
            _commands.Remove(this);
        }
    }

    /// <summary>Controls of a menu, ribbon group or popup; an index is a 0-based slot.</summary>
    public class Controls : IEnumerable
    {
        private readonly List<Control> _controls = new List<Control>();

        public int Count { get { return _controls.Count; } }

        public Control this[int index] { get { return _controls[index]; } }

        public Control AddButton(Command command, int index)
        {
            return Insert(new Control(this, command, command.Caption), index);
        }

        public Control AddPopupMenu(string caption, int index)
        {
            return Insert(new Control(this, null, caption), index);
        }

        public Control AddGroup(string caption, int index)
        {
            return Insert(new Control(this, null, caption), index);
        }

        private Control Insert(Control control, int index)
        {
            _controls.Insert(Math.Max(0, Math.Min(index, _controls.Count)), control);
            return control;
        }

        internal void Remove(Control control)
        {
            _controls.Remove(control);
        }

        internal void Clear()
        {
            _controls.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _controls.ToList().GetEnumerator();
        }
    }

    public class Control
    {
        private readonly Controls _parent;

        internal Control(Controls parent, Command command, string caption)
        {
            _parent = parent;
            Command = command;
            Caption = caption;
            Controls = new Controls();
        }

        public Command Command { get; }
        public string Caption { get; set; }
        public Controls Controls { get; }

        public void RemoveAllItems()
        {
            Controls.Clear();
        }

        public void Delete()
        {
            _parent.Remove(this);
        }
    }

    public class Ribbon
    {
        public const string InsertTabToolsGroupUri = "http://www.elnerex.com/MindManager/Ribbon/2007/ToolsGroup";

        internal Ribbon()
        {
            Tabs = new RibbonTabs();
            Tabs.Add("Insert").Groups.Add(InsertTabToolsGroupUri, "Tools");
        }

        public RibbonTabs Tabs { get; }
    }

    public class RibbonTabs : IEnumerable
    {
        private readonly List<ribbonTab> _tabs = new List<ribbonTab>();

        public ribbonTab Add(string caption)
        {
            ribbonTab tab = new ribbonTab(caption);
            _tabs.Add(tab);
            return tab;
        }

        public IEnumerator GetEnumerator()
        {
            return _tabs.GetEnumerator();
        }
    }

    public class ribbonTab
    {
        internal ribbonTab(string caption)
        {
            Caption = caption;
            Groups = new RibbonGroups();
        }

        public string Caption { get; }
        public RibbonGroups Groups { get; }
    }

    public class RibbonGroups : IEnumerable
    {
        private readonly List<RibbonGroup> _groups = new List<RibbonGroup>();

        public RibbonGroup this[string uri] { get { return _groups.FirstOrDefault(g => g.Uri == uri); } }

        public RibbonGroup Add(string uri, string caption)
        {
            RibbonGroup group = new RibbonGroup(uri, caption);
            _groups.Add(group);
            return group;
        }

        public IEnumerator GetEnumerator()
        {
            return _groups.GetEnumerator();
        }
    }

    public class RibbonGroup
    {
        internal RibbonGroup(string uri, string caption)
        {
            Uri = uri;
            Caption = caption;
            Controls = new Controls();
        }

        public string Uri { get; }
        public string Caption { get; }
        public Controls Controls { get; }
    }
}
