using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace DatabaseLinker
{
	#region Serializable class

	/// <summary>
	/// One collection read through the provider's GetSchema and the column whose values are taken
	/// from it. The three names are written as XML attributes and the restrictions as child
	/// elements.
	/// </summary>
	[Serializable]
	public class SchemaInfo
	{
		[System.Xml.Serialization.XmlAttribute]
		public string name;
		[System.Xml.Serialization.XmlAttribute]
		public string collectionName;
		[System.Xml.Serialization.XmlAttribute]
		public string columnMapping;
		public List<Restriction> Restrictions;

		public SchemaInfo()
		{
			// Restrictions starts empty, so a collection with no restrictions gives an empty row
			// filter and DataTable.Select keeps every row.
			Restrictions = new List<Restriction>();
		}
	}

	#endregion Serializable class

	#region DataLayer

	/// <summary>
	/// Reads and writes the data of a connection through the ADO.NET provider of its schema type.
	/// A DbException, or a failure to get the provider or to open the connection, is shown to the
	/// user and the caller gets its failure value.
	/// </summary>
	internal static class DataLayer
	{
		#region Public methods

		public static DataTable GetSchema(DataObject dataObject)
		{
			string collectionName = dataObject.SchemaType[dataObject.SchemaTypeName].collectionName;
			// A collection that cannot be read gives an empty table, so callers never get null
			// here.
			return Open(dataObject, connection => connection.GetSchema(collectionName)) ?? new DataTable();
		}

		/// <summary>
		/// The columnMapping values of the collection rows that pass the restrictions, without the
		/// hidden databases or tables; null when the collection cannot be read.
		/// </summary>
		public static object[] GetSchemaWithRestrictions(DataObject dataObject)
		{
			SchemaInfo schemaInfo = dataObject.SchemaType[dataObject.SchemaTypeName];
			DataTable schema = Open(dataObject, connection => connection.GetSchema(schemaInfo.collectionName));
			if (schema == null)
				return null;

			List<object> values = new List<object>();
			// The restrictions are applied on the client by DataTable.Select; they are never sent
			// to the database.
			foreach (DataRow row in schema.Select(GetRowFilter(dataObject, schemaInfo)))
			{
				// The value is compared as text, so hidden names must match the string form of the
				// column.
				string value = row[schemaInfo.columnMapping].ToString();
				if (!IsHidden(dataObject, value))
					values.Add(value);
			}
			return values.ToArray();
		}

		/// <summary>
		/// The columns of the current table with their types and no rows.
		/// </summary>
		public static DataTable GetColumns(DataObject dataObject)
		{
			// WHERE 1 = 0 returns the column names and types without reading any row.
			string sql = "SELECT * FROM " + Enclose(dataObject, dataObject.TableName) + " WHERE 1 = 0";
			return Fill(dataObject, dataObject.TableName, sql, 0, 0, new List<object>()) ?? new DataTable(dataObject.TableName);
		}

		/// <summary>
		/// Page Start (1-based) of Limit rows where any text column matches the search term; sets
		/// maxResults to the number of matching rows.
		/// </summary>
		public static DataTable Search(DataObject dataObject)
		{
			List<object> values = new List<object>();
			string from = " FROM " + Enclose(dataObject, dataObject.TableName);
			// This empty read supplies the column types, which decide which columns the search
			// covers.
			DataTable columns = Fill(dataObject, dataObject.TableName, "SELECT *" + from + " WHERE 1 = 0", 0, 0, values);
			if (columns == null)
				return new DataTable();

			// With an empty search term no condition is added, and every row is counted and paged.
			if (dataObject.SearchTerm != string.Empty)
			{
				// 1 = 0 starts the chain so that each text column can append " OR ...". A table
				// without text columns therefore matches no rows.
				from += " WHERE 1 = 0";
				foreach (DataColumn column in columns.Columns)
					if (column.DataType == typeof(string))
						from += " OR " + Enclose(dataObject, column.ColumnName) + " LIKE " + Parameter(dataObject, values, dataObject.SearchTerm);
			}

			// The count runs before the page. FillPage may append LIMIT and OFFSET values to
			// values, and the count must not bind them.
			DataTable count = Fill(dataObject, dataObject.TableName, "SELECT COUNT(*)" + from, 0, 0, values);
			if (count == null)
				return new DataTable();
			dataObject.maxResults = Convert.ToInt32(count.Rows[0][0]);

			// Start counts pages here. Start 3 with Limit 20 skips (3 - 1) * 20 = 40 rows.
			return FillPage(dataObject, dataObject.TableName, "SELECT *" + from, (dataObject.Start - 1) * dataObject.Limit, values) ?? new DataTable();
		}

		/// <summary>
		/// The current row read again by its primary key; on failure an empty table in the error
		/// namespace.
		/// </summary>
		public static DataTable Select(DataObject dataObject)
		{
			List<object> values = new List<object>();
			// Requires a primary key on CurrentTable and a first row. Each key column adds one
			// parameter with that row's value.
			string sql = "SELECT * FROM " + Enclose(dataObject, dataObject.TableName) +
				" WHERE " + Join(dataObject, " AND ", string.Empty, dataObject.CurrentTable.PrimaryKey, dataObject.CurrentTable.Rows[0], values);
			DataTable results = Fill(dataObject, dataObject.TableName, sql, 0, 0, values);
			if (results == null)
			{
				results = new DataTable();
				// The namespace marks a failed read, so it can be told apart from an empty result
				// of a read that succeeded.
				results.Namespace = "uri:elnerex.dblinker.error";
			}
			return results;
		}

		/// <summary>
		/// Writes the columns of the modified row to the row with the current row's primary key.
		/// </summary>
		public static void Update(DataObject dataObject)
		{
			List<object> values = new List<object>();
			// C# evaluates the SET part first, so its parameters get the lower numbers and the
			// WHERE parameters follow in text order.
			string sql = "UPDATE " + Enclose(dataObject, dataObject.TableName) +
				" SET " + Join(dataObject, ", ", string.Empty, dataObject.ModifiedTable.Columns, dataObject.ModifiedTable.Rows[0], values) +
				" WHERE " + Join(dataObject, " AND ", string.Empty, dataObject.CurrentTable.PrimaryKey, dataObject.CurrentTable.Rows[0], values);
			Open(dataObject, connection =>
			{
				// Any failure is shown by Open, and the caller is not told whether the update ran.
				CreateCommand(dataObject, connection, sql, values).ExecuteNonQuery();
				return null;
			});
		}

		/// <summary>
		/// One cell counting the rows that join the parent row (primary table) and the current row
		/// (foreign table, found by its primary key or else by its foreign key) through the relation.
		/// </summary>
		public static DataTable CheckRelation(DataObject dataObject)
		{
			Relation relation = dataObject.Relation;
			List<object> values = new List<object>();
			string primary = Enclose(dataObject, "p") + ".";
			string foreign = Enclose(dataObject, "f") + ".";
			// Without a primary key, the current row is matched by its foreign key column alone.
			DataColumn[] keys = dataObject.CurrentTable.PrimaryKey.Length > 0 ? dataObject.CurrentTable.PrimaryKey : new DataColumn[] { dataObject.CurrentTable.Columns[relation.foreignKey] };

			// The p and f aliases let the primary and foreign table be one and the same table.
			string sql = "SELECT COUNT(*) FROM " + Enclose(dataObject, relation.primaryTable) + " AS " + Enclose(dataObject, "p") +
				", " + Enclose(dataObject, relation.foreignTable) + " AS " + Enclose(dataObject, "f") +
				" WHERE " + primary + Enclose(dataObject, relation.primaryKey) + " = " + foreign + Enclose(dataObject, relation.foreignKey) +
				" AND " + Join(dataObject, " AND ", primary, new DataColumn[] { dataObject.ParentTable.Columns[relation.primaryKey] }, dataObject.ParentTable.Rows[0], values) +
				" AND " + Join(dataObject, " AND ", foreign, keys, dataObject.CurrentTable.Rows[0], values);
			return Fill(dataObject, relation.foreignTable, sql, 0, 0, values) ?? new DataTable();
		}

		/// <summary>
		/// The rows of the relation's foreign table whose foreign key equals the primary key value of
		/// the parent row: Limit rows from row Start (1-based).
		/// </summary>
		public static DataTable SelectRelation(DataObject dataObject)
		{
			Relation relation = dataObject.Relation;
			List<object> values = new List<object>();
			string sql = "SELECT * FROM " + Enclose(dataObject, relation.foreignTable) +
				" WHERE " + Enclose(dataObject, relation.foreignKey) + " = " + Parameter(dataObject, values, dataObject.ParentTable.Rows[0][relation.primaryKey]);
			// Start counts rows here, not pages. Start 21 skips 20 rows.
			return FillPage(dataObject, relation.foreignTable, sql, dataObject.Start - 1, values) ?? new DataTable(relation.foreignTable);
		}

		#endregion Public methods

		#region Private methods

		/// <summary>
		/// Opens a connection and runs execute on it; a DbException, or any failure to get the
		/// provider or to open the connection, is shown and gives null.
		/// </summary>
		private static DataTable Open(DataObject dataObject, Func<DbConnection, DataTable> execute)
		{
			string message = Properties.Resources.ErrorDatabaseConnection;
			try
			{
				// The provider is looked up by name on every call. An unknown name throws before
				// the connection opens and is shown as a connection error.
				using (DbConnection connection = DbProviderFactories.GetFactory(dataObject.ProviderName).CreateConnection())
				{
					// A [Database] left in the template (no database chosen yet) connects without one.
					connection.ConnectionString = dataObject.ConnectionString
						.Replace(DatabaseLinker.WildcardUsername, dataObject.username ?? string.Empty)
						.Replace(DatabaseLinker.WildcardPassword, dataObject.password ?? string.Empty)
						.Replace(DatabaseLinker.WildcardDatabase, string.Empty);
					connection.Open();
					// From here on a failure is a query error. The message value also decides
					// whether the second catch applies.
					message = Properties.Resources.ErrorDatabaseQuery;
					return execute(connection);
				}
			}
			catch (DbException dbe)
			{
				Elnerex.Utility.HandleError(message, dbe);
				return null;
			}
			catch (Exception ex) when (message == Properties.Resources.ErrorDatabaseConnection)
			{
				// This catch only handles failures before the connection is open. Any other
				// exception from execute reaches the caller.
				Elnerex.Utility.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Fills a table named tableName with the rows of sql from startRecord on, at most maxRecords
		/// of them (0: all).
		/// </summary>
		private static DataTable Fill(DataObject dataObject, string tableName, string sql, int startRecord, int maxRecords, List<object> values)
		{
			return Open(dataObject, connection =>
			{
				DataTable table = new DataTable(tableName);
				DbDataAdapter adapter = DbProviderFactories.GetFactory(dataObject.ProviderName).CreateDataAdapter();
				adapter.SelectCommand = CreateCommand(dataObject, connection, sql, values);
				// Rows before startRecord are still read from the database and then discarded.
				adapter.Fill(startRecord, maxRecords, table);
				return table;
			});
		}

		/// <summary>
		/// Limit rows from row offset (0-based): by LIMIT/OFFSET when the database has it, else by
		/// skipping rows while reading.
		/// </summary>
		private static DataTable FillPage(DataObject dataObject, string tableName, string sql, int offset, List<object> values)
		{
			// Without LIMIT support, the adapter skips offset rows while reading.
			if (!dataObject.SchemaType.Options.limit)
				return Fill(dataObject, tableName, sql, offset, dataObject.Limit, values);

			// LIMIT and OFFSET are appended last, so their parameter numbers follow every
			// parameter already in sql.
			sql += " LIMIT " + Parameter(dataObject, values, dataObject.Limit) + " OFFSET " + Parameter(dataObject, values, offset);
			return Fill(dataObject, tableName, sql, 0, 0, values);
		}

		private static DbCommand CreateCommand(DataObject dataObject, DbConnection connection, string sql, List<object> values)
		{
			DbCommand command = connection.CreateCommand();
			command.CommandText = sql;
			for (int i = 0; i < values.Count; i++)
			{
				DbParameter parameter = command.CreateParameter();
				// Names follow the pattern used by Parameter, prefix + "p" + index. The values
				// must be in the order they were added.
				parameter.ParameterName = dataObject.SchemaType.Options.parameter + "p" + i;
				// A null value is sent as DBNull.Value, which is the ADO.NET form of SQL NULL.
				parameter.Value = values[i] ?? DBNull.Value;
				command.Parameters.Add(parameter);
			}
			return command;
		}

		/// <summary>
		/// Adds value to the values of a command and returns the name of its parameter.
		/// </summary>
		private static string Parameter(DataObject dataObject, List<object> values, object value)
		{
			values.Add(value);
			// The name points to the value just added. For example, the third value gives prefix +
			// "p2".
			return dataObject.SchemaType.Options.parameter + "p" + (values.Count - 1);
		}

		/// <summary>
		/// "column = parameter" for each column with the row's value, joined by separator.
		/// </summary>
		private static string Join(DataObject dataObject, string separator, string prefix, IEnumerable columns, DataRow row, List<object> values)
		{
			List<string> parts = new List<string>();
			// Each row value is read by column name, one parameter per column in column order.
			// With no columns the result is an empty string.
			foreach (DataColumn column in columns)
				parts.Add(prefix + Enclose(dataObject, column.ColumnName) + " = " + Parameter(dataObject, values, row[column.ColumnName]));
			return string.Join(separator, parts.ToArray());
		}

		private static string Enclose(DataObject dataObject, string name)
		{
			// With [ and ] as the quote characters, Orders becomes [Orders].
			return dataObject.SchemaType.Options.encloseStart + name + dataObject.SchemaType.Options.encloseEnd;
		}

		/// <summary>
		/// Row filter of the restrictions: restrictions on one column are joined by OR, columns by
		/// AND; [Server], [Database] and [Table] are replaced by the connection's values.
		/// </summary>
		private static string GetRowFilter(DataObject dataObject, SchemaInfo schemaInfo)
		{
			List<string> filters = new List<string>();
			// For example, two restrictions on TABLE_NAME and one on TABLE_SCHEMA give (TABLE_NAME
			// = 'a' OR TABLE_NAME = 'b') AND (TABLE_SCHEMA = 'c').
			foreach (IGrouping<string, Restriction> group in schemaInfo.Restrictions.GroupBy(restriction => restriction.columnName))
			{
				List<string> conditions = new List<string>();
				foreach (Restriction restriction in group)
				{
					// Quotes are doubled after the wildcards are replaced, so quotes in the
					// server, database or table name are escaped as well.
					string value = restriction.columnValue
						.Replace(DatabaseLinker.WildcardServer, dataObject.Connection.server)
						.Replace(DatabaseLinker.WildcardDatabase, dataObject.Connection.database)
						.Replace(DatabaseLinker.WildcardTable, dataObject.TableName)
						.Replace("'", "''");
					conditions.Add(restriction.columnName + (restriction.like ? " LIKE '" : " = '") + value + "'");
				}
				filters.Add("(" + string.Join(" OR ", conditions.ToArray()) + ")");
			}
			return string.Join(" AND ", filters.ToArray());
		}

		private static bool IsHidden(DataObject dataObject, string value)
		{
			// For the database list only the hidden databases apply. A hidden table with no
			// database set applies in every database.
			if (dataObject.SchemaTypeName == DatabaseLinker.SchemaTypeDatabases)
				return dataObject.SchemaType.HideData.Databases.Contains(value);

			foreach (Table table in dataObject.SchemaType.HideData.Tables)
				if (table.name == value && (string.IsNullOrEmpty(table.database) || table.database == dataObject.Connection.database))
					return true;
			return false;
		}

		#endregion Private methods
	}

	#endregion DataLayer

	#region Structs

	public struct TopicInformation
	{
		public string businessTypeUri;
		public string connectionUri;
		public string schemaTypeUri;
		public string server;
		public string database;
		public string table;
		public string title;
		public string xmlDataSet;
	}

	#endregion Structs

	#region Enums

	public enum ServerType
	{
		/// <summary>
		/// Server is 0, so a default ServerType value is Server.
		/// </summary>
		Server = 0,
		File,
		Folder,
		DataSource
	}

	#endregion Enums
}
