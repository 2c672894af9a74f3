using System;
using System.Collections.Generic;

namespace DatabaseLinker
{
	#region Serializable class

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
			Restrictions = new List<Restriction>();
		}
	}

	#endregion Serializable class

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
		Server = 0,
		File,
		Folder,
		DataSource
	}

	#endregion Enums
}
