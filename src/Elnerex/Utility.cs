using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Reflection;
using DatabaseLinker;
using DatabaseLinker.Properties;

namespace Elnerex
{
		/// <summary>
		/// Shared helpers for registry settings, files, message boxes, COM release and schema
		/// lookups.
		/// </summary>
		internal static class Utility
		{
				#region Constants

				private const string __schemaUri = "uri:elnerex.mindmanager.databaselinker.schemas.access.97-2003";
				private const string __connectionUri = "B59541CF-F635-4b8e-B272-ACF8EEE3EDF5";
				private const string __dialogTitle = "Elnerex MindManager";
				private const string __encryptionKey = "<encryption-key>";
				/// <summary>
				/// Base key under HKEY_CURRENT_USER. Connection entries live below it in the subkey
				/// named by FolderConnection.
				/// </summary>
				private const string __registryKey = @"Software\Elnerex\MindManager\9\AddIns\Elnerex.DatabaseLinker.AddIn.2";

				#endregion Constants

				#region Properties

				public static string AssemblyTitle
				{
						get
						{
								object[] customAttributes = typeof(Utility).Assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true);
								// Requires an AssemblyTitle attribute on this assembly; without
								// one, indexing [0] throws.
								AssemblyTitleAttribute attribute = (AssemblyTitleAttribute)customAttributes[0];
								return attribute.Title;
						}
				}

				public static string UserDir
				{
						get
						{
								// The path ends with a backslash, so file names can be appended
								// directly.
								return DatabaseLinker.Component.application.GetPath(Elnerex.MindManager.Interop.MmDirectory.mmDirectoryUser) + @"\Database Linker\";
						}
				}

				#endregion Properties

			#region Methods

				#region Registry and File Operations

				public static void RemoveKey(string name)
				{
						try
						{
								// DeleteSubKey throws ArgumentException when the subkey does not
								// exist. That case is ignored, and other failures are shown as a
								// warning.
								Registry.CurrentUser.DeleteSubKey(__registryKey + @"\" + DatabaseLinker.DatabaseLinker.FolderConnection + @"\" + name);
						}
						catch (ArgumentException)
						{ }
						catch
						{
								Utility.ShowWarning(Resources.ErrorDeleteRegistryKey);
						}
				}
				public static void SetKey(string name, Object value, bool overwrite)
				{
						try
						{
								// Any failure, including a missing base key, is ignored and
								// nothing is written.
								Object currentValue = Registry.CurrentUser.OpenSubKey(__registryKey, false).GetValue(name);
								// Without overwrite an existing value is kept. The value is always
								// stored as a DWORD.
								if (currentValue == null || overwrite)
								{
										Registry.CurrentUser.OpenSubKey(__registryKey, true).SetValue(name, value, RegistryValueKind.DWord);
								}
						}
						catch
						{ }
				}
				public static bool GetKey(string name)
				{
						try
						{
								Object value = Registry.CurrentUser.OpenSubKey(__registryKey, false).GetValue(name);
								// Only a stored 1 counts as true. A missing value or a non-integer
								// value makes the cast throw, which gives false.
								if ((int)value == 1)
								{
										return true;
								}
						}
						catch
						{ }
						return false;
				}
				public static void DeleteFile(string name)
				{
						try
						{
								// File.Delete does not throw for a missing file. A malformed name
								// throws ArgumentException, which is ignored.
								File.Delete(name);
						}
						catch (ArgumentException)
						{ }
						catch
						{
								Utility.ShowWarning(Resources.ErrorDeleteFile);
						}
				}
				public static void CreateFolder(string name)
				{
						try
						{
								if (!Directory.Exists(name))
								{
										Directory.CreateDirectory(name);
								}
						}
						catch
						{
								Utility.ShowWarning(Resources.ErrorFolderCreation);
						}
				}
				public static void HandleError(Exception exception)
				{
						string message = string.Format("{0}\n{1}", exception.Message, exception.StackTrace);
						// Shows the message followed by the stack trace, with the assembly title
						// as caption.
						MessageBox.Show(null, message, AssemblyTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				public static void HandleError(string message, DbException dbe)
				{
						string[] titles = { "Message", "ErrorCode", "StackTrace" };
						string[] details = { dbe.Message, dbe.ErrorCode.ToString(), dbe.StackTrace };
						DatabaseLinker.DialogError dialogError = new DatabaseLinker.DialogError(message, titles, details);
						dialogError.ShowDialog();
				}

				/// <summary>
				/// Releases the COM reference associated with the specified object.
				/// </summary>
				/// <param name="reference">Object to be released</param>
				public static int Release(this object reference)
				{
						// Null and non-COM objects give 0 without a call. For a COM object the
						// result is its remaining reference count.
						if ((reference != null) && (reference.GetType().IsCOMObject))
								return Marshal.ReleaseComObject(reference);
						return 0;
				}
				public static string CreateHash(string value)
				{
						MD5CryptoServiceProvider cryptoService = new MD5CryptoServiceProvider();
						// The text is hashed in Encoding.Default, so the same text can hash
						// differently where the default encoding differs.
						Byte[] cryptoBytes = cryptoService.ComputeHash(Encoding.Default.GetBytes(value));
						string cryptoData = string.Empty;

						foreach (Byte b in cryptoBytes)
						{
								// Bytes below 16 get a leading zero so that each byte gives two
								// digits (10 becomes "0a"). The result is always 32 characters.
								if (b < 16)
								{
										cryptoData += "0" + b.ToString("x");
								}
								else
								{
										cryptoData += b.ToString("x");
								}
						}
						return cryptoData;
				}

				#endregion Registry and File Operations

				#region Display Messages

				public static DialogResult ShowWarning(this string message)
				{
						return MessageBox.Show(message, __dialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				public static DialogResult ShowError(string message)
				{
						return MessageBox.Show(message, __dialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				public static DialogResult ShowQuestion(string message)
				{
						// Cancel is the default button, so pressing Enter does not confirm.
						return MessageBox.Show(message, __dialogTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				}
				public static DialogResult ShowInformation(string message)
				{
						return MessageBox.Show(message, __dialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				#endregion Display Messages

				#region Security Registry and Windows Registry

				/// <summary>
				/// Save a string to the registry in a secure way, the strings are
				/// encrypted with Rijndael using a key derived with MD5.
				/// </summary>
				/// <param name="keyName">A path to the key in registry.</param>
				/// <param name="valueName">The name of the value's entry to be saved.</param>
				/// <param name="value">A string to be save in the registry.</param>
				public static void SaveInReg(string keyName, string valueName, string value)
				{

						// Try to open the registry key for write operation.        
						RegistryKey key = Registry.CurrentUser.CreateSubKey(
							@"Software\Elnerex\MindManager\9\AddIns\Elnerex.DatabaseLinker.AddIn.2\" + DatabaseLinker.DatabaseLinker.FolderConnection + @"\" + keyName
							);

						// Create a symmetric algorythm object to encrypt the input string.
						// This algorytm will used the key to encrypt. 
						RijndaelManaged rijndaelContainer = new RijndaelManaged();

						// Create an empty array of bytes, use the encrypt key.
						byte[] encryptionKey = new byte[0];

						// Create a MD5CryptoService object to hash the encryption key.
						MD5CryptoServiceProvider cryptoService = new MD5CryptoServiceProvider();
						// The key is the 16-byte MD5 hash of the key text. LoadFromReg derives it
						// the same way, and both must change together.
						encryptionKey = cryptoService.ComputeHash(
							System.Text.Encoding.UTF8.GetBytes(__encryptionKey)
							);

						// Create a empty byte array to store the input string to be saved
						// in the registry.
						byte[] valueToSave = { };

						// Get the bytes of the input string.
						valueToSave = System.Text.Encoding.UTF8.GetBytes(value);

						// Clear the content of MD5CryptoService object
						cryptoService.Clear();

						// Assign the encrypt key to the rijndael object. The rijndael object
						// will be used for encrypt the input string.
						rijndaelContainer.Key = encryptionKey;
						// A new random IV is made on every save. It is stored in front of the
						// ciphertext because decryption needs it.
						rijndaelContainer.GenerateIV();

						// Store the initialization vector in a variable
						byte[] rgbIV = rijndaelContainer.IV;

						// Create a memory stream to store the initialization vector and the encrypted bytes
						MemoryStream cryptoMemory = new MemoryStream();

						// Write the initialization vector at the start of the stream
						cryptoMemory.Write(rgbIV, 0, rgbIV.Length);

						// To start encryption, CryptoStream object will be used.
						// This object receives the generated memory stream where
						// will store the key.  
						CryptoStream cryptoStream = new CryptoStream(
							cryptoMemory,
							rijndaelContainer.CreateEncryptor(),
							CryptoStreamMode.Write);

						// Encrypt the string
						cryptoStream.Write(valueToSave, 0, valueToSave.Length);
						// FlushFinalBlock writes the last padded block. The memory stream is
						// complete only after this call.
						cryptoStream.FlushFinalBlock();

						// Create a byte array and get the encrypted string
						byte[] encryptedKey = new byte[0];
						// The layout is the 16-byte IV followed by the ciphertext. For example, 5
						// bytes of UTF-8 give 16 + 16 = 32 bytes, which is 44 Base64 characters.
						encryptedKey = cryptoMemory.ToArray();

						// Store the binary data in registry like Base64 format
						key.SetValue(valueName, Convert.ToBase64String(encryptedKey), RegistryValueKind.String);

						// Close the main crypto stream
						cryptoStream.Close();

						// Clear the rijndaelContainer object
						rijndaelContainer.Clear();
				}

				/// <summary>
				/// Load a encrypted string from the registry.
				/// </summary>
				/// <param name="keyName">A path to the key in registry.</param>
				/// <param name="valueName">The name of the value's entry.</param>
				/// <returns>A string loaded from registry.</returns>
				public static string LoadFromReg(string keyName, string valueName)
				{
						// Try to open the registry key for read operation.        
						RegistryKey key = Registry.CurrentUser.OpenSubKey(
							@"Software\Elnerex\MindManager\9\AddIns\Elnerex.DatabaseLinker.AddIn.2\" + DatabaseLinker.DatabaseLinker.FolderConnection + @"\" + keyName
							);

						// If can't find the value return null.
						if (key == null || key.GetValue(valueName) == null)
								return null;

						// Create a symmetric algorithm and create an array of bytes 
						// to store the decryption key.
						RijndaelManaged rijndaelContainer = new RijndaelManaged();
						byte[] decryptionKey = new byte[0];

						// Create a MD5CryptoService container and hash the key the same
						// way as when saving. The hash will be the key to decrypt the string saved. 
						MD5CryptoServiceProvider cryptoService = new MD5CryptoServiceProvider();
						// A value that is not valid Base64, or that was not written by SaveInReg,
						// throws, and nothing here catches it.
						decryptionKey = cryptoService.ComputeHash(
							System.Text.Encoding.UTF8.GetBytes(__encryptionKey)
							);

						// Create an array of bytes with the string registry converted.
						byte[] downloadedBuffer = Convert.FromBase64String(key.GetValue(valueName).ToString());

						// Create an array of bytes to store the initialization vector
						// created by the encrypt function.
						byte[] iniVector = new byte[16];

						// Clear the memory used.
						cryptoService.Clear();

						// Set the input strings in a MemoryStrem object.
						MemoryStream cryptoMemoryStream = new MemoryStream(downloadedBuffer);

						// Get the initialization vector.
						cryptoMemoryStream.Read(iniVector, 0, 16);

						// Set the initialization vector and the decryption key.
						rijndaelContainer.IV = iniVector;
						// The IV came from the first 16 bytes, so the decryptor reads only the
						// ciphertext. A buffer of Length - 16 bytes is enough, since padding only
						// makes the ciphertext longer.
						rijndaelContainer.Key = decryptionKey;

						// Create main decrypt stream for string
						CryptoStream cryptoStream = new CryptoStream(
							cryptoMemoryStream,
							rijndaelContainer.CreateDecryptor(),
							CryptoStreamMode.Read);

						// The rest of the registry string stored is encrypted string.
						byte[] buffer = new byte[cryptoMemoryStream.Length - 16];

						// Create a string object (will be the final result).
						string sourceString = Encoding.UTF8.GetString(buffer, 0, cryptoStream.Read(buffer, 0, buffer.Length));

						// Close the main crypto stream and clear the rijndaelContainer object
						cryptoStream.Close();
						rijndaelContainer.Clear();

						// Return the decrypted value
						return sourceString;
				}

				#endregion Security Registry and Windows Registry

				#region Database Linker Utilities

				/// <summary>
				/// Verify if a column in a DataTable is a foreign key (Primary Key table) or is defined in the Relations mapping.
				/// </summary>
				public static bool IsForeignKey(string columnName, DataTable results, Connection connection)
				{
						// True for either end of any relation: the primary key column in the
						// primary table, or the foreign key column in the foreign table.
						foreach (Relation r in connection.Relations)
						{
								if ((r.primaryTable == results.TableName) && (columnName == r.primaryKey))
								{
										return true;
								}
								if ((r.foreignTable == results.TableName) && (columnName == r.foreignKey))
								{
										return true;
								}
						}
						return false;
				}

				/// <summary>
				/// Verify if a column is a Primary key
				/// </summary>
				public static bool IsPrimaryKey(this string columnName, DataTable results)
				{
						foreach (DataColumn c in results.PrimaryKey)
						{
								if (c.ColumnName == columnName)
								{
										return true;
								}
						}
						return false;
				}

				public static void SetPrimaryKeys(this DataTable results, Connection connection, DatabaseLinker.SchemaType schemaType)
				{
						DatabaseLinker.DataObject dataObject = new DatabaseLinker.DataObject(connection, schemaType, DatabaseLinker.DatabaseLinker.SchemaTypeIndexes);
						DataTable schemaInfo = DataLayer.GetSchema(dataObject);
						string rowFilter = string.Empty;
						// The table name has its quotes doubled before it replaces the table
						// wildcard in the filter.
						string tableName = results.TableName.Replace("'", "''");

						// The first, middle and last flags depend on the order, so the list is
						// sorted first. The sort changes the stored list itself.
						schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].Restrictions.Sort();
						for (int i = 0; i < schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].Restrictions.Count; i++)
						{
								bool isMultiple = false;
								bool isFirst = false;
								bool isLast = false;

								Restriction.CheckRestriction(schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].Restrictions, i, out isMultiple, out isFirst, out isLast);
								Restriction restriction = schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].Restrictions[i];
								string likeString = schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].Restrictions[i].like ? " LIKE " : " = ";

								// A run of several restrictions becomes "( a OR b ) AND ", and a
								// single restriction becomes "c AND ".
								if (isFirst)
								{
										if (isMultiple)
										{
												rowFilter = rowFilter + "( " + restriction.columnName + likeString + "'" + restriction.columnValue + "' OR ";
										}
								}

								if (!isFirst && !isLast)
								{
										if (isMultiple)
										{
												rowFilter = rowFilter + restriction.columnName + likeString + "'" + restriction.columnValue + "' OR ";
										}
								}

								if (isLast)
								{
										if (isMultiple)
										{
												rowFilter = rowFilter + restriction.columnName + likeString + "'" + restriction.columnValue + "' ) AND ";
										}
								}

								if (!isMultiple)
								{
										rowFilter = rowFilter + restriction.columnName + likeString + "'" + restriction.columnValue + "' AND ";
								}

								rowFilter = rowFilter.Replace(DatabaseLinker.DatabaseLinker.WildcardServer, connection.server);
								rowFilter = rowFilter.Replace(DatabaseLinker.DatabaseLinker.WildcardDatabase, connection.database);
								rowFilter = rowFilter.Replace(DatabaseLinker.DatabaseLinker.WildcardTable, tableName);
						}

						// Every part ends in " AND ", and those 5 characters are cut from the end.
						// For example, "x = '1' AND " becomes "x = '1'".
						rowFilter = (rowFilter.Length > 0) ? rowFilter.Remove(rowFilter.Length - 5) : rowFilter;
						schemaInfo.DefaultView.RowFilter = rowFilter;

						DataColumn[] primaryKeys = new DataColumn[schemaInfo.DefaultView.Count];

						for (int i = 0; i < schemaInfo.DefaultView.Count; i++)
						{
								// columnMapping names the results column of each matching index
								// row, and the key columns keep the view's order.
								primaryKeys[i] = results.Columns[schemaInfo.DefaultView[i].Row[schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].columnMapping].ToString()];
						}

						results.PrimaryKey = primaryKeys;
				}

				public static bool CheckColumns(DataColumn[] columns, string columnName)
				{
						foreach (DataColumn column in columns)
						{
								if (column.ColumnName == columnName)
								{
										return true;
								}
						}
						return false;
				}

				public static DataTable GetTable(string dataSetXml)
				{
						DataSet dataSet = new DataSet();
						dataSet.ReadXml(new StringReader(dataSetXml));

						// Only the first table of the XML is returned. XML without any table makes
						// Tables[0] throw.
						return dataSet.Tables[0];
				}

				#endregion Database Linker Utilities

				#region Custom Attributes Utilities

				public static string[] GetFiles(string path, string searchPattern)
				{
						try
						{
								// Any failure, such as a missing folder, gives an empty list
								// instead of an exception.
								return Directory.GetFiles(path, searchPattern);
						}
						catch
						{
								return new string[0];
						}
				}
				public static string GetAttributeValue(MindManager.Interop.Topic topic, string localName)
				{
						MindManager.Interop.CustomAttributes customAttributes = topic.get_Attributes(DatabaseLinker.DatabaseLinker.Uri);
						string attributeValue = customAttributes.GetAttributeValue(localName);
						// The COM wrapper is released right after the read, so it is not held
						// until garbage collection.
						Release(customAttributes);
						return attributeValue;
				}
				public static bool HasAttribute(MindManager.Interop.Topic topic, string localName)
				{
						MindManager.Interop.CustomAttributes customAttributes = topic.get_Attributes(DatabaseLinker.DatabaseLinker.Uri);
						bool hasAttribute = customAttributes.HasAttribute(localName);
						Release(customAttributes);
						return hasAttribute;
				}
				public static bool CompareBusinessTopicUri(MindManager.Interop.Topic topic, string uri)
				{
						MindManager.Interop.BusinessTopic businessTopic = topic.BusinessTopic;
						bool isSameUri = businessTopic.BusinessTypeUri == uri;
						Release(businessTopic);
						return isSameUri;
				}

				#endregion Custom Attributes Utilities

				#region Create Database and Connection

				/// <summary>
				/// Create a default database by copying the original database file.
				/// </summary>
				public static void CopyDefaultDatabase(string sourceFileName, string destinationFileName)
				{
						FileInfo fileInfo = new FileInfo(destinationFileName);
						// An existing file is left unchanged, so the sample database is copied
						// only once.
						if (!fileInfo.Exists)
						{
								try
								{
										File.Copy(sourceFileName, destinationFileName);
										// Setting Normal clears a read-only flag carried over from
										// the source file.
										File.SetAttributes(destinationFileName, FileAttributes.Normal);
								}
								catch (FileNotFoundException)
								{ Utility.ShowWarning(Resources.ErrorFindOriginalDatabase); }
								catch
								{ Utility.ShowWarning(Resources.ErrorCreateDefaultDatabase); }
						}
				}

				/// <summary>
				/// Create a default connection with the parameter values
				/// </summary>
				public static void CreateConnection(string fileName)
				{
						// Connection
						Connection conn = new Connection();
						// The URI comes from a hash of a fixed identifier, so the sample
						// connection gets the same URI on every run.
						string uri = DatabaseLinker.DatabaseLinker.UriConnection + "." + CreateHash(__connectionUri);
						string name = Resources.StringsDefaultSampleDatabaseName;

						// Get connection by URI
						Connection oldConnection = Connection.GetConnection(uri);

						// Create new values for connection properties
						conn.name = Connection.CheckConnectionName(name) ? Connection.GetConnectionName(name) : name;
						conn.enabled = true;
						conn.server = fileName;
						conn.type = __schemaUri;
						// The connection file is named after the URI without the connection
						// prefix, plus the connection extension.
						conn.uri = uri;

						// Update DatabaseLinker.Component.connections
						DatabaseLinker.Component.connections.Add(conn);

						// Write in connection file
						Connection.SaveConnection(conn, UserDir + DatabaseLinker.DatabaseLinker.FolderConnection + @"\" + conn.uri.Replace(DatabaseLinker.DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.DatabaseLinker.ExtensionConnection);
				}
				#endregion Create Database and Connection

			#endregion Methods         
		}
}
