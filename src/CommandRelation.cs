/*
 * Registers a host command with a caption and an image. When clicked, it runs a document
 * transaction that adds a subtopic under the selected topic and links that subtopic to the same
 * database data as its parent. The click handler only creates and starts the transaction. The
 * edits happen in transaction_Execute, which the transaction calls with the document. The subtopic
 * takes the caption as its title and copies the parent's connection, server, database, table and
 * data attributes. It also records this command's uri as its relation uri. The command is enabled
 * while the host trial has not expired, and Dispose deletes and releases it.
 */
using System;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    partial class CommandRelation : IDisposable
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

        public CommandRelation(string uri, string caption)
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
            // Plain concatenation joins the application directory and the relative constant, so
            // any path separator must come from one of the two parts.
            _command.ImagePath = _application.GetPath(MmDirectory.mmDirectoryApplication) + DatabaseLinker.ImagePathCommandRelation;
            _command.UpdateState += new UpdateStateEventHandler(_command_UpdateState);
            _command.Click += new ClickEventHandler(_command_Click);
        }

        void _command_Click()
        {
            Transaction transaction = _application.ActiveDocument.NewTransaction(Properties.Resources.TransactionRelation);
            transaction.Execute += new TransactionExecuteEventHandler(transaction_Execute);
            transaction.Start();
        }

        void _command_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = !_application.GetTrialExpired();
        }

        void transaction_Execute(Elnerex.MindManager.Interop.Document pDocument)
        {
            // A primary topic must be selected; the new topic becomes its child and carries the
            // caption as its title.
            Topic parent = pDocument.Selection.PrimaryTopic;
            Topic topic = parent.AddSubTopic(_caption);

            string connectionUri = parent.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri);
            string server = parent.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeServer);
            string database = parent.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeDatabase);
            string table = parent.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);
            string data = parent.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData);

            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeConnectionUri, connectionUri);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeServer, server);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeDatabase, database);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeTable, table);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeData, data);
            // This is the only attribute not copied from the parent; it records which relation
            // command created the topic.
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeRelationUri, _uri);

            // The selection is replaced by the new topic alone before its business type and view
            // are set.
            pDocument.Selection.RemoveAll();
            pDocument.Selection.Add(topic);

            // Constructed only for its side effect with the parent's connection uri; the object is
            // not kept.
            new BusinessTypeRelation(DatabaseLinker.UriBusinessTypeRelation, connectionUri);

            topic.BusinessTopic.BusinessTypeUri = DatabaseLinker.UriBusinessTypeRelation;
            topic.DataContainer.Visible = false;
            topic.Title.ReadOnly = true;
            topic.CenterInView();
        }

        public void Dispose()
        {
            _command.Delete();
            Elnerex.Utility.Release(_command);
            GC.SuppressFinalize(this);
        }
    }
}
