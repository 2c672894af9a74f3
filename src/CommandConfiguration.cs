/*
 * Registers a host command under the add-in name and the given uri, sets its caption, and hooks
 * its two events. The command is enabled from the boolean that Utility.GetKey returns for the
 * edit-connections key, and a click constructs a ConfigurationMap for the same uri. The
 * constructor does the registration at once, and Dispose deletes the command and releases it.
 */
using System;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    partial class CommandConfiguration : IDisposable
    {
        readonly Application _application;
        Command _command;

        string _uri;
        string _caption;

        public Command Command
        {
            get
            { return _command; }
        }

        public CommandConfiguration(string uri, string caption)
        {
            _application = Component.application;
            _uri = uri;
            _caption = caption;

            Initialize();
        }

        void Initialize()
        {
            _command = _application.Commands.Add(DatabaseLinker.AddInName, _uri);
            _command.Caption = _caption;
            _command.UpdateState += new UpdateStateEventHandler(_command_UpdateState);
            _command.Click += new ClickEventHandler(_command_Click);
        }

        void _command_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = Elnerex.Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
        }

        void _command_Click()
        {
            // The new object is not stored; constructing it is the whole click action.
            new ConfigurationMap(_uri);
        }

        public void Dispose()
        {
            _command.Delete();
            Elnerex.Utility.Release(_command);
            GC.SuppressFinalize(this);
        }
    }
}
