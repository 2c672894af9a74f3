/*
 * Registers four add-in commands with the host's command collection: edit, info, disconnect and
 * convert. Each command gets an enable-state handler and a click handler, and all four are removed
 * again on dispose. Every enable handler turns its command off once the trial has expired. Info,
 * disconnect and convert act on the primary selected topic of the active document. Convert makes
 * its changes inside a document transaction. The constructor calls Initialize, which fills the
 * four command fields that Dispose later deletes.
 */
using System;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    partial class Commands : IDisposable
    {
        #region private fields -------------------------------------------------------------------
        private readonly Application _application;
        /// <summary>
        /// The host's command collection is kept so that Dispose can release it after deleting the
        /// commands.
        /// </summary>
        private Elnerex.MindManager.Interop.Commands _commands;
        private Command _edit;
        private Command _info;
        private Command _disconnect;
        private Command _convert;
        /// <summary>
        /// Set by Dispose(bool), so a second call releases nothing.
        /// </summary>
        private bool disposed = false;
        #endregion -------------------------------------------------------------------------------

        #region constructors ---------------------------------------------------------------------
        public Commands(Application application)
        {
            _application = application;
            _commands = _application.Commands;
            Initialize();
        }
        #endregion -------------------------------------------------------------------------------

        #region public methods -------------------------------------------------------------------
        /// <summary>
        /// Walks the host's commands and returns the first one whose add-in name is this add-in and
        /// whose registered name equals name, or null. Each non-matching command is released as it
        /// is passed. The returned one is not released, so the caller holds it.
        /// </summary>
        public static Command GetCommand(String name)
        {
            Command command = null;

            foreach (Command c in Component.application.Commands)
            {
                if (c.RegisteredAddInName == DatabaseLinker.AddInName && c.RegisteredName == name)
                {
                    command = c;
                    break;
                }
                else
                {
                    Utility.Release(c);
                }
            }
            return command;
        }

        #endregion -------------------------------------------------------------------------------

        #region callback methods for Edit -------------------------------------------------------- 
        void _edit_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = !_application.GetTrialExpired();
        }

        void _edit_Click()
        {
            DialogBusinessTypes dlg = new DialogBusinessTypes();
            // The dialog is shown only when IsEnabled is true after construction.
            if (dlg.IsEnabled)
            {
                dlg.ShowDialog();
            }
        }

        #endregion 

        #region callback methods for Info -------------------------------------------------------- 
        void _info_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = !_application.GetTrialExpired();
        }

        /// <summary>
        /// Builds one line each for server, database and table under a heading. An empty attribute
        /// value prints the "no information available" caption in place of the value. For example,
        /// a server of "db01" with an empty database gives the server caption followed by ": db01",
        /// then the database caption followed by ": " and the no-information caption.
        /// </summary>
        void _info_Click()
        {
            Topic topic = _application.ActiveDocument.Selection.PrimaryTopic;
            String server = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeServer);
            String database = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeDatabase);
            String table = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);

            String information = Properties.Resources.CaptionTopicInformation + Environment.NewLine + Environment.NewLine ;
            information += server == String.Empty ? Properties.Resources.CaptionServerAdress + ": " + Properties.Resources.CaptionNoInformationAvailable + Environment.NewLine : Properties.Resources.CaptionServerAdress + ": " + server + Environment.NewLine;
            information += database == String.Empty ? Properties.Resources.CaptionDatabaseName + ": " + Properties.Resources.CaptionNoInformationAvailable + Environment.NewLine : Properties.Resources.CaptionDatabaseName + ": " + database + Environment.NewLine;
            information += table == String.Empty ? Properties.Resources.CaptionTableName + ": " + Properties.Resources.CaptionNoInformationAvailable + Environment.NewLine : Properties.Resources.CaptionTableName + ": " + table + Environment.NewLine;
            Utility.ShowInformation(information);
        }

        #endregion

        #region callback methods for Disconnect -------------------------------------------------- 
        void _disconnect_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = !_application.GetTrialExpired();
        }

        /// <summary>
        /// Replaces the topic's current business type with an offline one. It removes the topic's
        /// control strips, then points both the topic's business type URI and the stored attribute
        /// at the new type.
        /// </summary>
        void _disconnect_Click()
        {
            Topic topic = _application.ActiveDocument.Selection.PrimaryTopic;
            BusinessType businessType = new BusinessTypeOffline(topic);
            
            ControlStrips.RemoveControlStrip(topic, topic.BusinessTopic.BusinessTypeUri);
            ControlStrips.RemoveAllControlStrips(topic);

            topic.BusinessTopic.BusinessTypeUri = businessType.Uri;
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri, businessType.Uri);
        }
        #endregion

        #region callback methods for Convert ----------------------------------------------------- 
        void _convert_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = !_application.GetTrialExpired();
        }

        /// <summary>
        /// Runs as the convert transaction's body. Each custom property becomes a subtopic named
        /// after the property, with one child holding its value as text. Then the business type
        /// link, the stored information and the control strips are removed, leaving plain topics.
        /// </summary>
        void _transaction_Execute(Elnerex.MindManager.Interop.Document pDocument)
        {
            Topic topic = pDocument.Selection.PrimaryTopic;
            foreach (CustomProperty customProperty in topic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                Topic nameTopic = topic.AddSubTopic(customProperty.CustomPropertyName);
                nameTopic.AddSubTopic(customProperty.Value.ToString());
            }

            // Strip removal needs the current URI, so it must come before the next line clears it.
            ControlStrips.RemoveControlStrip(topic, topic.BusinessTopic.BusinessTypeUri);
            topic.BusinessTopic.BusinessTypeUri = string.Empty;
            BusinessType.RemoveAllInformation(topic);
            ControlStrips.RemoveAllControlStrips(topic);
        }
#endregion

        #region private methods ------------------------------------------------------------------
        private void Initialize()
        {
            _edit = AddCommand(DatabaseLinker.UriCommandEdit, Properties.Resources.CommandEdit, _edit_UpdateState, _edit_Click);
            _info = AddCommand(DatabaseLinker.UriCommandInfo, Properties.Resources.CommandInfo, _info_UpdateState, _info_Click);
            _disconnect = AddCommand(DatabaseLinker.UriCommandDisconnect, Properties.Resources.CommandDisconnect, _disconnect_UpdateState, _disconnect_Click);
            _convert = AddCommand(DatabaseLinker.UriCommandConvert, Properties.Resources.CommandConvert, _convert_UpdateState, _convert_Click);
        }

        /// <summary>
        /// Adds a command under this add-in's name and attaches the handlers. The returned Command
        /// must be kept so Dispose can delete it.
        /// </summary>
        private Command AddCommand(String uri, String caption, UpdateStateEventHandler updateState, ClickEventHandler click)
        {
            Command command = _commands.Add(DatabaseLinker.AddInName, uri);
            command.Caption = caption;
            command.UpdateState += updateState;
            command.Click += click;
            return command;
        }

        /// <summary>
        /// Converts the selected topic inside a transaction on the active document.
        /// </summary>
        void _convert_Click()
        {
            Transaction transaction = _application.ActiveDocument.NewTransaction(Properties.Resources.TransactionConvert);
            // The Execute handler is attached before Start is called, so it is in place when the
            // transaction runs.
            transaction.Execute += new TransactionExecuteEventHandler(_transaction_Execute);
            transaction.Start();
        }

        /// <summary>
        /// Deletes and releases each of the four commands, then releases the collection. The
        /// disposed flag is set on every call, so later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed && disposing)
            {
                foreach (Command command in new Command[] { _edit, _info, _disconnect, _convert })
                {
                    command.Delete();
                    Utility.Release(command);
                }
                Utility.Release(_commands);
            }
            disposed = true;
        }
        #endregion -------------------------------------------------------------------------------

        #region interface System.IDisposable methods --------------------------------------------- 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion ------------------------------------------------------------------------------- 
    }
}
