// Stand-in for the host program's object model (the host itself is not on these machines): the task
// panes and option panes that show an add-in's windows, found by their handles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Elnerex.MindManager.Interop
{
    public delegate void OptionPaneEventHandler(OptionPane pOptionPane);

    /// <summary>Task panes; indexed from 1 like the host's collections.</summary>
    public class TaskPanes : IEnumerable
    {
        private readonly List<TaskPane> _panes = new List<TaskPane>();

        public int Count { get { return _panes.Count; } }

        public TaskPane this[int index] { get { return _panes[index - 1]; } }

        public TaskPane Add(int handle, string imagePath, string caption, string toolTip)
        {
            TaskPane pane = new TaskPane(this, handle, imagePath, caption, toolTip);
            _panes.Add(pane);
            return pane;
        }

        internal void Remove(TaskPane pane)
        {
            _panes.Remove(pane);
        }

        public IEnumerator GetEnumerator()
        {
            return _panes.ToList().GetEnumerator();
        }
    }

    public class TaskPane
    {
        private readonly TaskPanes _panes;

        internal TaskPane(TaskPanes panes, int handle, string imagePath, string caption, string toolTip)
        {
            _panes = panes;
            Handle = handle;
            ImagePath = imagePath;
            Caption = caption;
            ToolTip = toolTip;
            TabVisible = true;
        }

        public int Handle { get; }
        public string ImagePath { get; }
        public string Caption { get; }
        public string ToolTip { get; }
        public bool Visible { get; set; }
        public bool TabVisible { get; set; }

        public void Activate()
        {
            Visible = true;
        }

        public void Delete()
        {
            _panes.Remove(this);
        }
    }

    public class OptionPanes : IEnumerable
    {
        private readonly List<OptionPane> _panes = new List<OptionPane>();

        public int Count { get { return _panes.Count; } }

        public OptionPane Add(int handle, string caption)
        {
            OptionPane pane = new OptionPane(this, handle, caption);
            _panes.Add(pane);
            return pane;
        }

        internal void Remove(OptionPane pane)
        {
            _panes.Remove(pane);
        }

        public IEnumerator GetEnumerator()
        {
            return _panes.ToList().GetEnumerator();
        }
    }

    /// <summary>An option page: Show fills it (InitializeData), the user's OK submits it (Submit).</summary>
    public class OptionPane
    {
        private readonly OptionPanes _panes;

        internal OptionPane(OptionPanes panes, int handle, string caption)
        {
            _panes = panes;
            Handle = handle;
            Caption = caption;
        }

        public int Handle { get; }
        public string Caption { get; }
        public bool IsShown { get; private set; }

        public event OptionPaneEventHandler InitializeData;
        public event OptionPaneEventHandler Submit;

        public void Show()
        {
            IsShown = true;
            if (InitializeData != null) InitializeData(this);
        }

        public void Accept()
        {
            if (Submit != null) Submit(this);
            IsShown = false;
        }

        /// <summary>The user cancels the option page: it closes without Submit.</summary>
        public void Cancel()
        {
            IsShown = false;
        }

        public void Delete()
        {
            _panes.Remove(this);
        }
    }
}
