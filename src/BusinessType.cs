/*
 * Base for the add-in's business types: each instance finds or registers a host business type by
 * uri, and only when it registered it does it add the six status variations, four context commands
 * and event handlers, then join Component.businessTypes. Static helpers build a type uri from a
 * result table's non-key columns and its connection, pick the subclass to construct from a topic's
 * type uri or a table's primary key, and check a topic's connection, marking the topic through a
 * document transaction. Subclasses define custom properties with AddAttributes, fill a topic from
 * the first row with SetAttributes and override the virtual handlers. Dispose undoes the
 * registration.
 */
namespace DatabaseLinker;

using System;
using System.Collections.Generic;
using System.Data;

using global::DatabaseLinker.Properties;
using global::Elnerex;
using global::Elnerex.MindManager.Interop;

/// <summary>BusinessType</summary>
internal abstract partial class BusinessType : IDisposable
{
    protected Application _application;
    protected Elnerex.MindManager.Interop.BusinessType _businessType;
    protected DataContainerDefinition _dataContainerDefinition;
    protected CustomPropertiesDefinition _customPropertiesDefinition;
    /// <summary>
    /// Shared by all instances: CheckConnection stores its topic here so the transaction Execute
    /// handlers, which receive only the document, know which topic to change.
    /// </summary>
    protected static Topic _topic;
    protected List<BusinessTypeVariation> _variations;
    /// <summary>
    /// True only when RegisterBusinessType added the type to the registry itself; it gates the
    /// one-time setup there and the removal in Dispose.
    /// </summary>
    protected bool _isCreated;
    /// <summary>
    /// Set by RegisterBusinessType; BusinessTypeTopic looks the connection up again by this uri
    /// each time it needs it.
    /// </summary>
    protected string _connectionUri;

    public string Uri
    {
        get { return _businessType.Uri; }
    }

    public string ConnectionUri
    {
        get { return _connectionUri; }
    }

    /// <summary>
    /// Reads the host application from Component.application; all registry and path calls in
    /// RegisterBusinessType go through this reference.
    /// </summary>
    public BusinessType()
    {
        _application = Component.application;
        _variations = new List<BusinessTypeVariation>();
    }

    /// <summary>
    /// Walks the host registry and returns the first type whose uri matches, or null when none
    /// does. Entries that do not match are released as they are passed; the match is returned
    /// unreleased and Dispose releases it later.
    /// </summary>
    private Elnerex.MindManager.Interop.BusinessType GetBusinessType(string uri)
    {
        Elnerex.MindManager.Interop.BusinessType businessType = null;
        foreach (Elnerex.MindManager.Interop.BusinessType aBusinessType in Component.application.BusinessTypeRegistry)
        {
            if (aBusinessType.Uri == uri)
            {
                businessType = aBusinessType;
                break;
            }
            Utility.Release(aBusinessType);
        }
        return businessType;
    }

    /// <summary>
    /// Finds the host's type by uri or registers it. Only a newly registered type (_isCreated)
    /// gets the variations, the context commands and the handlers, so each host type is joined
    /// once and listed once in Component.businessTypes.
    /// </summary>
    protected void RegisterBusinessType(string uri, string connectionUri, string imagePath)
    {
        _connectionUri = connectionUri;
        _businessType = GetBusinessType(uri);
        // A null lookup means the type is not registered yet, so this instance owns it and does
        // the setup below.
        _isCreated = _businessType == null;
        if (_isCreated)
        {
            _businessType = _application.BusinessTypeRegistry.Add(uri, imagePath);
        }
        // Both paths need the definitions, since AddAttribute works on _customPropertiesDefinition
        // whether the type was found or added.
        _dataContainerDefinition = _businessType.DataContainerDefinition;
        _customPropertiesDefinition = _dataContainerDefinition.CustomPropertiesDefinition;

        if (_isCreated)
        {
            // Variation image paths are relative to the host's application folder.
            string path = _application.GetPath(MmDirectory.mmDirectoryApplication);
            AddVariation(DatabaseLinker.UriBusinessTypeVariationNew, path + DatabaseLinker.ImagePathBusinessTypeVariationNew, Resources.BusinessTypeVariationNewToolTip);
            AddVariation(DatabaseLinker.UriBusinessTypeVariationRead, path + DatabaseLinker.ImagePathBusinessTypeVariationRead, Resources.BusinessTypeVariationReadToolTip);
            AddVariation(DatabaseLinker.UriBusinessTypeVariationOutOfDate, path + DatabaseLinker.ImagePathBusinessTypeVariationOutOfDate, Resources.BusinessTypeVariationOutOfDateToolTip);
            AddVariation(DatabaseLinker.UriBusinessTypeVariationOrphan, path + DatabaseLinker.ImagePathBusinessTypeVariationOrphan, Resources.BusinessTypeVariationOrphanToolTip);
            AddVariation(DatabaseLinker.UriBusinessTypeVariationDeleted, path + DatabaseLinker.ImagePathBusinessTypeVariationDeleted, Resources.BusinessTypeVariationDeletedToolTip);
            AddVariation(DatabaseLinker.UriBusinessTypeVariationNoConnection, path + DatabaseLinker.ImagePathBusinessTypeVariationNoConnection, Resources.BusinessTypeVariationNoConnectionToolTip);

            // The indices 0 to 3 give each command's position in the type's context menu.
            AddContextCommand(DatabaseLinker.UriCommandEdit, 0);
            AddContextCommand(DatabaseLinker.UriCommandInfo, 1);
            AddContextCommand(DatabaseLinker.UriCommandDisconnect, 2);
            AddContextCommand(DatabaseLinker.UriCommandConvert, 3);

            // Handlers are wired only by the instance that registered the type, so a second
            // instance for the same uri adds no second set; the virtual ones dispatch to the
            // subclass overrides.
            _businessType.BusinessTopicAdded += new BusinessTypeTopicEventHandler(_businessType_BusinessTopicAdded);
            _businessType.Refresh += new BusinessTypeTopicEventHandler(_businessType_Refresh);
            _dataContainerDefinition.StartEditor += new StartEditorEventHandler(_dataContainerDefinition_StartEditor);
            _dataContainerDefinition.SubmitEditor += new SubmitEditorEventHandler(_dataContainerDefinition_SubmitEditor);
            _customPropertiesDefinition.CanDefineProperties += new CanDefinePropertiesEventHandler(_customPropertiesDefinition_CanDefineProperties);
            _customPropertiesDefinition.CanShowBasicOrAllProperties += new CanShowBasicOrAllPropertiesEventHandler(_customPropertiesDefinition_CanShowBasicOrAllProperties);

            Component.businessTypes.Add(this);
        }
    }

    /// <summary>
    /// True when the connection the topic names is known. A topic without it is marked with the
    /// no-connection variation, and the mark is taken off again once the connection is back;
    /// showWarning also tells the user.
    /// </summary>
    public static bool CheckConnection(Topic topic, bool showWarning)
    {
        // The connection is looked up by the uri stored in the topic's add-in attributes; a null
        // result counts as no connection.
        bool hasConnection = Connection.GetConnection(Utility.GetAttributeValue(topic, DatabaseLinker.AttributeConnectionUri)) != null;
        // Stored before either transaction starts, because the Execute handlers read the topic
        // from here.
        _topic = topic;
        if (!hasConnection)
        {
            // The variation is changed inside a document transaction whose Execute handler does
            // the actual change.
            Transaction transaction = topic.Document.NewTransaction(Resources.TransactionBusinessType);
            transaction.Execute += new TransactionExecuteEventHandler(transaction_SetBusinessTypeNoConnection_Execute);
            transaction.Start();
            if (showWarning)
            {
                Utility.ShowWarning(Resources.ErrorConnectionNotFound);
            }
        }
        else if (topic.BusinessTopic.BusinessTypeVariationUri == DatabaseLinker.UriBusinessTypeVariationNoConnection)
        {
            // Only a topic that currently carries the no-connection mark is reset to no variation,
            // so any other status variation stays.
            Transaction transaction = topic.Document.NewTransaction(Resources.TransactionBusinessType);
            transaction.Execute += new TransactionExecuteEventHandler(transaction_SetBusinessTypeEmpty_Execute);
            transaction.Start();
        }
        return hasConnection;
    }

    /// <summary>
    /// Unregisters the host's type when this object registered it.
    /// </summary>
    public virtual void Dispose()
    {
        if (_isCreated)
        {
            _application.BusinessTypeRegistry.Remove(_businessType.Uri);
        }
        // The reference is released whether or not this instance registered the type.
        Utility.Release(_businessType);
    }

    /// <summary>
    /// Builds prefix.connection.hash. The prefix is Identifier when the table has a primary key,
    /// otherwise NoIdentifier; the connection part is the connection uri with UriConnection plus
    /// "." removed. E.g. non-key columns Name (basic) and Qty give the hashed string
    /// "Name/Basic/Qty/". Tables with the same column names, order and basic marks on one
    /// connection therefore give the same string to hash.
    /// </summary>
    public static string CreateBusinessTypeUri(Connection connection, DataTable results, DataColumn[] columns, bool excludeConfig)
    {
        string uri = results.PrimaryKey.Length != 0 ? DatabaseLinker.UriBusinessTypeIdentifier : DatabaseLinker.UriBusinessTypeNoIdentifier;
        string columnNames = string.Empty;

        foreach (DataColumn column in results.Columns)
        {
            // Key columns and sbyte, byte and byte[] columns are left out; AddAttributes uses the
            // same filter, so the hashed names match the columns that become custom properties.
            if (!Utility.IsPrimaryKey(column.ColumnName, results) && column.DataType != typeof(sbyte) && column.DataType != typeof(byte[]) && column.DataType != typeof(byte))
            {
                string suffix = string.Empty;
                // Configured basic columns decide only when excludeConfig is false and the
                // connection has a configuration for this table; otherwise membership in the
                // columns array decides. AddAttributes takes includeConfig with the opposite
                // sense.
                if (!excludeConfig && connection.ContainsBasicColumns(results.TableName))
                {
                    suffix = connection.IsBasicColumn(results.TableName, column.ColumnName) ? "/Basic/" : "/";
                }
                else
                {
                    suffix = Utility.CheckColumns(columns, column.ColumnName) ? "/Basic/" : "/";
                }
                columnNames += column.ColumnName + suffix;
            }
        }

        return uri + "." + connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + "." + Utility.CreateHash(columnNames);
    }

    /// <summary>
    /// Rebuilds the uri for a topic from the connection uri and serialized result table kept in its
    /// add-in attributes.
    /// </summary>
    public static string CreateBusinessTypeUri(Topic topic, DataColumn[] columns, bool excludeConfig)
    {
        Connection connection = Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
        DataTable results = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
        return CreateBusinessTypeUri(connection, results, columns, excludeConfig);
    }

    /// <summary>
    /// Constructs the subclass matching each marker found in the topic's type uri. The checks are
    /// independent, so a uri containing more than one marker constructs an object for each; the new
    /// objects are not kept here.
    /// </summary>
    public static void AddBusinessType(Topic topic)
    {
        BusinessTopic businessTopic = topic.BusinessTopic;
        if (businessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeIdentifier))
        {
            new BusinessTypeIdentifier(topic);
        }
        if (businessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeNoIdentifier))
        {
            new BusinessTypeUnkown(topic);
        }
        if (businessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeOffline))
        {
            new BusinessTypeOffline(topic);
        }
        if (businessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeRelation))
        {
            new BusinessTypeRelation(topic);
        }
        Utility.Release(businessTopic);
    }

    public static void AddBusinessType(string uri, Topic topic, DataColumn[] columns, bool includeConfig)
    {
        // Reads the connection and result table from the topic's attributes and hands them to the
        // table overload.
        Connection connection = Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
        DataTable results = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
        AddBusinessType(uri, results, connection, columns, includeConfig);
    }

    public static void AddBusinessType(string uri, DataTable results, Connection connection, DataColumn[] columns, bool includeConfig)
    {
        // Same rule as the uri prefix in CreateBusinessTypeUri: a primary key gives the identifier
        // type, none gives the unknown type.
        if (results.PrimaryKey.Length != 0)
        {
            new BusinessTypeIdentifier(uri, results, connection, columns, includeConfig);
        }
        else
        {
            new BusinessTypeUnkown(uri, results, connection, columns, includeConfig);
        }
    }

    /// <summary>
    /// Deletes every attribute in the add-in's namespace on the topic, including the connection
    /// uri, table, data and title values the other methods read.
    /// </summary>
    public static void RemoveAllInformation(Topic topic)
    {
        topic.GetAttributes(DatabaseLinker.Uri).DeleteAll();
    }

    /// <summary>
    /// No-op here; BusinessTypeTopic overrides it to rebuild its relation menus.
    /// </summary>
    public virtual void UpdateRelationCommands()
    {
    }

    protected void AddVariation(string uri, string imagePath, string toolTip)
    {
        BusinessTypeVariation businessTypeVariation = _businessType.Variations.AddVariation(uri, imagePath);
        businessTypeVariation.ToolTip = toolTip;
        _variations.Add(businessTypeVariation);
    }

    /// <summary>
    /// The local command reference is released once the button is on the menu.
    /// </summary>
    protected void AddContextCommand(string uri, int index)
    {
        Command command = Commands.GetCommand(uri);
        _businessType.ContextMenu.AddButton(command, index);
        Utility.Release(command);
    }

    /// <summary>
    /// Needs at least one row, since the title loop reads Rows[0] outside any try. The title
    /// template from the topic's attributes has each [PropertyName] replaced by the first row's
    /// value; e.g. "[Name] - [City]" with Name=Widget and City=Oslo becomes "Widget - Oslo".
    /// </summary>
    protected void SetAttributes(Topic topic, DataTable results)
    {
        string title = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTitle);
        foreach (CustomProperty cp in topic.DataContainer.CustomProperties.CustomPropertyCollection)
        {
            if (title.Contains("[" + cp.CustomPropertyName + "]"))
            {
                title = title.Replace("[" + cp.CustomPropertyName + "]", results.Rows[0][cp.CustomPropertyName].ToString());
            }
        }
        topic.Text = title;

        // Values are read from the first row by the property's uri, which AddAttributes(DataTable)
        // sets to the column name, and converted to the property's format.
        foreach (CustomProperty cp in topic.DataContainer.CustomProperties.CustomPropertyCollection)
        {
            // A property whose column is missing or whose value fails to convert throws here and
            // is skipped; the loop goes on with the next property.
            try
            {
                switch (cp.CustomPropertyFormat.FormatType)
                {
                    case MmCustomPropertyFormatType.mmCustomPropertyFormatPlainText:
                        topic.DataContainer.CustomProperties.SetCustomPropertyValue(cp.Uri, results.Rows[0][cp.Uri].ToString());
                        break;
                    case MmCustomPropertyFormatType.mmCustomPropertyFormatInteger:
                        topic.DataContainer.CustomProperties.SetCustomPropertyValue(cp.Uri, Convert.ToInt32(results.Rows[0][cp.Uri]));
                        break;
                    case MmCustomPropertyFormatType.mmCustomPropertyFormatDecimal:
                        topic.DataContainer.CustomProperties.SetCustomPropertyValue(cp.Uri, Convert.ToDouble(results.Rows[0][cp.Uri].ToString()));
                        break;
                    case MmCustomPropertyFormatType.mmCustomPropertyFormatYesNo:
                        topic.DataContainer.CustomProperties.SetCustomPropertyValue(cp.Uri, Convert.ToBoolean(results.Rows[0][cp.Uri]));
                        break;
                    case MmCustomPropertyFormatType.mmCustomPropertyFormatDuration:
                        topic.DataContainer.CustomProperties.SetCustomPropertyValue(cp.Uri, Convert.ToDateTime(results.Rows[0][cp.Uri].ToString()));
                        break;
                    case MmCustomPropertyFormatType.mmCustomPropertyFormatDate:
                        topic.DataContainer.CustomProperties.SetCustomPropertyValue(cp.Uri, Convert.ToDateTime(results.Rows[0][cp.Uri]));
                        break;
                    default:
                        topic.DataContainer.CustomProperties.SetCustomPropertyValue(cp.Uri, results.Rows[0][cp.Uri].ToString());
                        break;
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Maps a .NET type full name, as given by DataType.ToString(), to a property format. A name
    /// containing mmCustomPropertyFormat is parsed as an enum member name, which is what
    /// AddAttributes(Topic) passes, so formats copied from an existing topic keep their type. Any
    /// other name, e.g. System.Char, becomes user-defined.
    /// </summary>
    protected void AddAttribute(string uri, string name, bool basic, string type)
    {
        CustomPropertyDefinition customProperty = _customPropertiesDefinition.CustomPropertyDefinitionCollection.AddCustomPropertyDefinition(uri, name);
        CustomPropertyFormatDefinition customPropertyFormat = customProperty.Format;
        customProperty.Basic = basic;

        if (type == "System.String" || type == "System.Guid")
        {
            customPropertyFormat.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatPlainText;
        }
        else if (type == "System.Decimal" || type == "System.Single" || type == "System.Double")
        {
            customPropertyFormat.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatDecimal;
        }
        else if (type == "System.Int64" || type == "System.Int32" || type == "System.Int16" || type == "System.UInt64" || type == "System.UInt32" || type == "System.UInt16")
        {
            customPropertyFormat.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatInteger;
        }
        else if (type == "System.Boolean")
        {
            customPropertyFormat.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatYesNo;
        }
        else if (type == "System.TimeSpan")
        {
            customPropertyFormat.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatDuration;
        }
        else if (type == "System.DateTime")
        {
            customPropertyFormat.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatDate;
        }
        else if (type.Contains("mmCustomPropertyFormat"))
        {
            customPropertyFormat.FormatType = (MmCustomPropertyFormatType)Enum.Parse(typeof(MmCustomPropertyFormatType), type);
        }
        else
        {
            customPropertyFormat.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatUserDefined;
        }
    }

    /// <summary>
    /// Defines one property per custom property already on the topic, using its uri as both uri and
    /// name and its format's enum name as the type.
    /// </summary>
    protected void AddAttributes(Topic topic)
    {
        foreach (CustomProperty cp in topic.DataContainer.CustomProperties.CustomPropertyCollection)
        {
            AddAttribute(cp.Uri, cp.Uri, cp.Basic, cp.CustomPropertyFormat.FormatType.ToString());
        }
    }

    /// <summary>
    /// Same column filter and basic-flag rule as CreateBusinessTypeUri, but includeConfig has the
    /// direct sense here; each property's uri and name are both the column name.
    /// </summary>
    protected void AddAttributes(DataTable results, DataColumn[] columms, Connection connection, bool includeConfig)
    {
        if (connection.ContainsBasicColumns(results.TableName) && includeConfig)
        {
            foreach (DataColumn column in results.Columns)
            {
                if (!Utility.IsPrimaryKey(column.ColumnName, results) && column.DataType != typeof(sbyte) && column.DataType != typeof(byte[]) && column.DataType != typeof(byte))
                {
                    AddAttribute(column.ColumnName, column.ColumnName, connection.IsBasicColumn(results.TableName, column.ColumnName), column.DataType.ToString());
                }
            }
        }
        else
        {
            foreach (DataColumn column in results.Columns)
            {
                if (!Utility.IsPrimaryKey(column.ColumnName, results) && column.DataType != typeof(sbyte) && column.DataType != typeof(byte[]) && column.DataType != typeof(byte))
                {
                    AddAttribute(column.ColumnName, column.ColumnName, Utility.CheckColumns(columms, column.ColumnName), column.DataType.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Default no-op hooks; subclasses override the ones they need.
    /// </summary>
    protected virtual void _businessType_BusinessTopicAdded(Document pDocument, Topic pTopic)
    {
    }

    protected virtual void _businessType_Refresh(Document pDocument, Topic pTopic)
    {
    }

    protected virtual void _dataContainerDefinition_SubmitEditor(Topic pTopic)
    {
    }

    protected virtual void _customPropertiesDefinition_CanShowBasicOrAllProperties(out bool pCanShowBasicOrAllProperties)
    {
        pCanShowBasicOrAllProperties = true;
    }

    /// <summary>
    /// Cancels editing when the topic's connection is missing, which also marks the topic; never
    /// cancels for relation types once connected; otherwise allows it only when the AllowEditMbo
    /// registry setting and allowEdit are both true. Later checks override earlier ones: an
    /// identifier marker allows editing, while no-identifier and offline markers forbid it.
    /// </summary>
    private void _dataContainerDefinition_StartEditor(Topic pTopic, out bool pCancel)
    {
        bool allowEdit = true;

        allowEdit = pTopic.BusinessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeIdentifier) ? true : allowEdit;
        allowEdit = pTopic.BusinessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeNoIdentifier) ? false : allowEdit;
        allowEdit = pTopic.BusinessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeOffline) ? false : allowEdit;

        if (!CheckConnection(pTopic, false))
        {
            pCancel = true;
        }
        else if (pTopic.BusinessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeRelation))
        {
            pCancel = false;
        }
        else
        {
            // The non-short-circuit & evaluates both operands; editing needs both the registry
            // switch and allowEdit to be true.
            pCancel = !(Utility.GetKey(DatabaseLinker.RegistryAllowEditMbo) & allowEdit);
        }
    }

    /// <summary>
    /// Always false, so users cannot define extra properties on these types.
    /// </summary>
    private void _customPropertiesDefinition_CanDefineProperties(out bool pCanDefineProperties)
    {
        pCanDefineProperties = false;
    }

    /// <summary>
    /// Execute handlers of the transactions CheckConnection starts; they act on the static _topic
    /// and release the document they are given.
    /// </summary>
    private static void transaction_SetBusinessTypeNoConnection_Execute(Document pDocument)
    {
        _topic.BusinessTopic.BusinessTypeVariationUri = DatabaseLinker.UriBusinessTypeVariationNoConnection;
        Utility.Release(pDocument);
    }

    private static void transaction_SetBusinessTypeEmpty_Execute(Document pDocument)
    {
        _topic.BusinessTopic.BusinessTypeVariationUri = string.Empty;
        Utility.Release(pDocument);
    }
}
