/*
 * Bundles what a database query on one connection needs. That covers the connection and its schema
 * type, a connection string and provider name derived from them, and credentials stored per
 * connection. It also holds paging values, a search pattern, and three DataTables for current,
 * modified and parent rows. The main constructor loads username and password keyed by the
 * connection uri without its prefix. It then fills the server and database placeholders of the
 * schema type's connection string template. The other constructors chain to it and then set a
 * schema type name or supply the current table.
 */
using System;
using System.Data;

namespace DatabaseLinker
{
    class DataObject
    {
        int _limit;
        int _start;

        Connection _connection;
        SchemaType _schemaType;
        Relation _relation;

        DataTable _current;
        DataTable _modified;
        DataTable _parent;

        string _connectionString;
        string _providerName;
        string _searchTerm;
        string _schemaTypeName;

        public int maxResults;
        public string username;
        public string password;

        public Relation Relation
        {
            get
            { return _relation; }
            set
            { _relation = value; }
        }

        public Connection Connection
        {
            get
            { return _connection; }
        }

        public SchemaType SchemaType
        {
            get
            { return _schemaType; }
        }

        public string SchemaTypeName
        {
            get
            { return _schemaTypeName; }
            set
            { _schemaTypeName = value; }
        }

        public string TableName
        {
            get
            { return _current.TableName; }
            set
            { _current.TableName = value; }
        }

        public DataTable CurrentTable
        {
            get
            { return _current; }
            set
            { _current = value; }
        }

        public DataTable ParentTable
        {
            get
            { return _parent; }
            set
            { _parent = value; }
        }

        public DataTable ModifiedTable
        {
            get
            { return _modified; }
            set
            { _modified = value; }
        }

        public string ProviderName
        {
            get
            { return _providerName; }
        }

        public string ConnectionString
        {
            get
            { return _connectionString; }
        }

        public string SearchTerm
        {
            get
            { return _searchTerm; }
            set
            {
                // A non-empty term is wrapped in % wildcards for pattern matching, so "smith" is
                // stored as "%smith%"; an empty term stays empty.
                if (value != string.Empty)
                    _searchTerm = string.Concat("%", value, "%");
                else
                    _searchTerm = value;
            }
        }

        public int Limit
        {
            get
            { return _limit; }
            set
            {
                _limit = value;
            }
        }

        public int Start
        {
            get
            { return _start; }
            set
            {
                _start = value;
            }
        }

        /// <summary>
        /// Starts with empty tables so the table properties, including TableName, work before any
        /// data is loaded.
        /// </summary>
        public DataObject()
        {
            _current = new DataTable();
            _modified = new DataTable();
            _parent = new DataTable();

            _searchTerm = string.Empty;
            _start = 0;
            _limit = 0;
        }

        public DataObject(Connection connection, SchemaType schemaType) : this()
        {
            _connection = connection;
            _schemaType = schemaType;

            // An empty uri skips the lookup and leaves username and password null.
            if (connection.uri != string.Empty)
            {
                username = Elnerex.Utility.LoadFromReg(connection.uri.Replace(string.Concat(DatabaseLinker.UriConnection, "."), string.Empty), "Username");
                password = Elnerex.Utility.LoadFromReg(connection.uri.Replace(string.Concat(DatabaseLinker.UriConnection, "."), string.Empty), "Password");
            }

            _connectionString = _schemaType.connectionString;

            // A placeholder is replaced only when the connection has a value for it. An empty
            // server or database leaves "[Server]" or "[Database]" in the string. For example, the
            // template "Data Source=[Server];Initial Catalog=[Database]" with server "srv1" and an
            // empty database becomes "Data Source=srv1;Initial Catalog=[Database]".
            _connectionString = _connection.server != string.Empty ?
                _connectionString.Replace("[Server]", _connection.server)
                :
                _connectionString;

            _connectionString = _connection.database != string.Empty ?
                _connectionString.Replace("[Database]", _connection.database)
                :
                _connectionString;

            _providerName = _schemaType.providerName;
        }

        public DataObject(Connection connection, SchemaType schemaType, string schemaTypeName) : this(connection, schemaType)
        {
            this.SchemaTypeName = schemaTypeName;
        }

        /// <summary>
        /// Replaces the empty table from the default constructor with the caller's table, which is
        /// then shared rather than copied.
        /// </summary>
        public DataObject(Connection connection, SchemaType schemaType, DataTable currentData) : this(connection, schemaType)
        {
            _current = currentData;
        }
    }
}
