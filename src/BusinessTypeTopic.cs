/*
 * Extends BusinessType with database relation commands. AddRealtions registers a control strip
 * type under the business type uri and, when the connection has relations for _tableName, adds a
 * popup menu holding one CommandRelation per relation whose primary table is that table.
 * AddRelationControlStrip and UpdateRelationCommands put the strip on a topic only while the
 * connection still reports relations for the table. UpdateRelationCommands first tears down the
 * commands, menu and strip type, then rebuilds them and re-checks every topic of this type in
 * every open document. SetRelation marks a topic as strongly or potentially related to its parent
 * topic from a data-layer check.
 */
namespace DatabaseLinker;

using System;
using System.Collections.Generic;
using System.Data;

using global::DatabaseLinker.Properties;
using global::Elnerex;
using global::Elnerex.MindManager.Interop;

/// <summary>BusinessTypeTopic</summary>
internal abstract class BusinessTypeTopic : BusinessType, IDisposable
{
    /// <summary>
    /// Registered lazily under Uri by AddRealtions or AddRelationControlStrip; null until then and
    /// briefly during UpdateRelationCommands.
    /// </summary>
    protected ControlStripType _controlStripType;
    /// <summary>
    /// Popup menu for relation commands; stays null when the connection has no relations for the
    /// table.
    /// </summary>
    protected global::Elnerex.MindManager.Interop.Control _control;
    protected List<CommandRelation> _commands;
    /// <summary>
    /// Relations whose primary table equals this name get commands, and strips depend on relations
    /// for it.
    /// </summary>
    protected string _tableName;

    public BusinessTypeTopic()
    {
        _commands = new List<CommandRelation>();
    }

    /// <summary>
    /// Requires _controlStripType to be registered, since its uri is unregistered before
    /// rebuilding. The fields are nulled so AddRealtions registers a fresh strip type and popup.
    /// </summary>
    public override void UpdateRelationCommands()
    {
        foreach (CommandRelation commandRelation in _commands)
        {
            commandRelation.Dispose();
        }

        if (_control != null)
        {
            _control.RemoveAllItems();
            _control.Delete();
        }

        if (_commands != null)
        {
            _commands.Clear();
        }

        ControlStrips.UnregisterControlStrip(_controlStripType.Uri);
        Utility.Release(_control);
        Utility.Release(_controlStripType);

        _controlStripType = null;
        _control = null;

        AddRealtions();

        // Each topic of this type loses its strip and regains it only if the table still has
        // relations; with no connection, topics are left unchanged.
        Connection connection = Connection.GetConnection(_connectionUri);
        if (connection != null)
        {
            foreach (Document aDocument in _application.AllDocuments)
            {
                foreach (Topic aTopic in aDocument.Range(MmRange.mmRangeAllTopics, true))
                {
                    if (aTopic.BusinessTopic.BusinessTypeUri == Uri)
                    {
                        ControlStrips.RemoveControlStrip(aTopic, Uri);
                        if (connection.ContainsRelation(_tableName))
                        {
                            ControlStrips.AddControlStrip(aTopic, Uri);
                        }
                    }
                }
            }
        }
    }

    protected void AddRelationControlStrip(Topic topic)
    {
        if (_controlStripType == null)
        {
            _controlStripType = ControlStrips.RegisterControlStrip(Uri);
        }

        Connection connection = Connection.GetConnection(_connectionUri);
        if (connection != null)
        {
            ControlStrips.RemoveControlStrip(topic, Uri);
            if (connection.ContainsRelation(_tableName))
            {
                ControlStrips.AddControlStrip(topic, Uri);
            }
        }
    }

    /// <summary>
    /// Relation command uris are UriCommandRelation, the connection uri without its UriConnection
    /// prefix, and the relation uri, joined by dots. Buttons go in at index 0 in both the popup and
    /// the strip's context menu.
    /// </summary>
    protected void AddRealtions()
    {
        if (_controlStripType == null)
        {
            _controlStripType = ControlStrips.RegisterControlStrip(Uri);
        }

        Connection connection = Connection.GetConnection(_connectionUri);
        if (connection != null && connection.ContainsRelation(_tableName))
        {
            _control = _businessType.ContextMenu.AddPopupMenu(Resources.ControlRelationsCaption, 2);

            CommandRelation commandRelation;
            foreach (Relation aRelationship in connection.Relations)
            {
                if (aRelationship.primaryTable == _tableName)
                {
                    commandRelation = new CommandRelation(DatabaseLinker.UriCommandRelation + "." + _connectionUri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + "." + aRelationship.uri, aRelationship.relationName);
                    _control.Controls.AddButton(commandRelation.Command, 0);
                    _commands.Add(commandRelation);
                }
            }

            foreach (CommandRelation commandRelation2 in _commands)
            {
                _controlStripType.ContextMenu.AddButton(commandRelation2.Command, 0);
            }
        }
    }

    /// <summary>
    /// All strips are removed first, so a topic with no connection, no relations both ways or no
    /// add-in parent ends with none. Only a first result cell of "0" gives the potential strip; any
    /// other value, or no rows at all, gives the strong one.
    /// </summary>
    protected void SetRelation(Topic topic)
    {
        Connection connection = Connection.GetConnection(_connectionUri);
        ControlStrips.RemoveAllControlStrips(topic);
        if (connection != null && connection.ContainsRelationBothWays(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable)))
        {
            SchemaType schemaType = SchemaType.GetSchemaType(connection.type);
            if (topic.ParentTopic != null && topic.ParentTopic.ContainsAttributesNamespace(DatabaseLinker.Uri))
            {
                DataObject dataObject = new DataObject(connection, schemaType);
                dataObject.CurrentTable = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
                dataObject.ParentTable = Utility.GetTable(topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
                dataObject.Relation = connection.GetRelation(dataObject.ParentTable.TableName, dataObject.CurrentTable.TableName);
                if (dataObject.Relation != null)
                {
                    DataTable results = DataLayer.CheckRelation(dataObject);
                    if (results.Rows.Count > 0 && results.Rows[0][0].ToString() == "0")
                    {
                        topic.AddControlStripType(DatabaseLinker.UriControlStripRelationPotential);
                    }
                    else
                    {
                        topic.AddControlStripType(DatabaseLinker.UriControlStripRelationStrong);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The relation commands and the relation control strip type go with the business type.
    /// </summary>
    public override void Dispose()
    {
        foreach (CommandRelation commandRelation in _commands)
        {
            commandRelation.Dispose();
        }
        if (_controlStripType != null)
        {
            ControlStrips.UnregisterControlStrip(_controlStripType.Uri);
        }
        base.Dispose();
    }

    protected override void _businessType_Refresh(Document pDocument, Topic pTopic)
    {
    }

    protected override void _dataContainerDefinition_SubmitEditor(Topic pTopic)
    {
    }

    protected override void _customPropertiesDefinition_CanShowBasicOrAllProperties(out bool pCanShowBasicOrAllProperties)
    {
        pCanShowBasicOrAllProperties = true;
    }
}
