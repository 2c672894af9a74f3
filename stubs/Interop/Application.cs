// Stand-in for the host program's object model (the host itself is not on these machines): the
// root object an add-in is handed, kept in memory. The host program that creates it sets its
// folders; the trial answers expired until the caller's own SetTrialExpired says otherwise.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Elnerex.MindManager.Interop
{
    public interface IApplication
    {
        string MindManagerLanguage { get; }
    }

    public class Application : IApplication
    {
        private readonly Dictionary<MmDirectory, string> _paths = new Dictionary<MmDirectory, string>();
        private readonly HashSet<string> _notModifyingNamespaces = new HashSet<string>();
        private bool _trialExpired = true;

        public Application(string applicationPath, string userPath)
        {
            _paths[MmDirectory.mmDirectoryApplication] = applicationPath;
            _paths[MmDirectory.mmDirectoryInstalled] = applicationPath;
            _paths[MmDirectory.mmDirectoryBusinessTypeImages] = applicationPath;
            _paths[MmDirectory.mmDirectoryUser] = userPath;
            Events = new Events();
            AllDocuments = new Documents(this);
            Commands = new Commands();
            BusinessTypeRegistry = new BusinessTypeRegistry();
            ControlStripTypeRegistry = new ControlStripTypeRegistry();
            TaskPanes = new TaskPanes();
            OptionPanes = new OptionPanes();
            Utilities = new Utilities();
            Ribbon = new Ribbon();
        }

        public string MindManagerLanguage { get; set; } = "en-US";
        public Events Events { get; }
        public Documents AllDocuments { get; }
        public Document ActiveDocument { get; internal set; }
        public Commands Commands { get; }
        public BusinessTypeRegistry BusinessTypeRegistry { get; }
        public ControlStripTypeRegistry ControlStripTypeRegistry { get; }
        public TaskPanes TaskPanes { get; }
        public OptionPanes OptionPanes { get; }
        public Utilities Utilities { get; }
        public Ribbon Ribbon { get; }

        public string GetPath(MmDirectory directory)
        {
            return _paths[directory];
        }

        public bool GetTrialExpired()
        {
            return _trialExpired;
        }

        public void SetTrialExpired(bool expired)
        {
            _trialExpired = expired;
        }

        public void SetCustomAttributeIsModifyingDocument(string namespaceUri, bool modifying)
        {
            if (modifying) _notModifyingNamespaces.Remove(namespaceUri); else _notModifyingNamespaces.Add(namespaceUri);
        }

        public void SetCustomAttributeEmitsUndoHistory(string namespaceUri, bool emits)
        {
        }

        internal bool IsModifyingNamespace(string namespaceUri)
        {
            return !_notModifyingNamespaces.Contains(namespaceUri);
        }

        /// <summary>No help file comes with the stand-in.</summary>
        public void ShowHelp(int helpId)
        {
        }

        public FileDialog GetFileDialog(MmFileDialogType type)
        {
            return new FileDialog(type);
        }
    }

    public class Utilities
    {
        public int GetSystemColor(MmSystemColor color)
        {
            switch (color)
            {
                case MmSystemColor.mmColor3DShadow:
                case MmSystemColor.mmSystemColorDialogDivider:
                case MmSystemColor.mmClusterDividerLine:
                    return ColorTranslator.ToWin32(SystemColors.ControlDark);
                case MmSystemColor.mmTaskPaneBackgroundColor:
                    return ColorTranslator.ToWin32(SystemColors.Window);
                default:
                    return ColorTranslator.ToWin32(SystemColors.Control);
            }
        }
    }

    /// <summary>
    /// The host's file dialog. What the user picks comes from Chooser, which the host program sets
    /// (a Windows Forms dialog in the example host, a path in a test); without one the dialog is
    /// cancelled.
    /// </summary>
    public class FileDialog
    {
        public static Func<FileDialog, string> Chooser;

        internal FileDialog(MmFileDialogType type)
        {
            Type = type;
            Filters = new FileDialogFilters();
        }

        public MmFileDialogType Type { get; }
        public FileDialogFilters Filters { get; private set; }
        public string ButtonName { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool PreviewPane { get; set; }
        public string Title { get; set; }
        public string InitialFileName { get; set; }
        public string Item { get; private set; }

        public void Reset()
        {
            Filters = new FileDialogFilters();
            Item = null;
        }

        public int Show()
        {
            Item = Chooser == null ? null : Chooser(this);
            return string.IsNullOrEmpty(Item) ? 0 : 1;
        }
    }

    public class FileDialogFilters
    {
        private readonly List<KeyValuePair<string, string>> _filters = new List<KeyValuePair<string, string>>();

        public int Count { get { return _filters.Count; } }

        public KeyValuePair<string, string> this[int index] { get { return _filters[index - 1]; } }

        public void Add(string description, string pattern)
        {
            _filters.Add(new KeyValuePair<string, string>(description, pattern));
        }

        public void Delete(int index)
        {
            _filters.RemoveAt(index - 1);
        }
    }
}
