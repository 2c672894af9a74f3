// Stand-in for the host program's object model (the host itself is not on these machines): topics,
// relationships and callouts of a map, with custom attributes, control strips, business topics and
// custom properties, kept in memory and raising the host's events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Elnerex.MindManager.Interop
{
    public abstract class DocumentObject
    {
        internal readonly Attributes _attributes = new Attributes();

        internal DocumentObject(Document document)
        {
            Document = document;
            Guid = System.Guid.NewGuid().ToString("B");
        }

        public Document Document { get; }
        public string Guid { get; internal set; }
        public abstract MmDocumentObjectType Type { get; }

        public CustomAttributes GetAttributes(string namespaceUri)
        {
            return new CustomAttributes(_attributes, namespaceUri, this);
        }

        public CustomAttributes get_Attributes(string namespaceUri)
        {
            return GetAttributes(namespaceUri);
        }

        public bool ContainsAttributesNamespace(string namespaceUri)
        {
            return _attributes.Values.ContainsKey(namespaceUri) && _attributes.Values[namespaceUri].Count > 0;
        }

        internal void Modified()
        {
            Document._application.Events.Raise(MmEventFlag.mmEventFlagObjectModified, this);
        }
    }

    /// <summary>Attribute values of one object, by namespace and name.</summary>
    internal class Attributes
    {
        internal readonly Dictionary<string, Dictionary<string, string>> Values = new Dictionary<string, Dictionary<string, string>>();

        internal XElement Write()
        {
            return new XElement("Attributes", Values.SelectMany(ns => ns.Value.Select(a =>
                new XElement("Attribute", new XAttribute("Namespace", ns.Key), new XAttribute("Name", a.Key), new XAttribute("Value", a.Value)))));
        }

        internal void Read(XElement element)
        {
            foreach (XElement attribute in element.Elements("Attribute"))
                new CustomAttributes(this, (string)attribute.Attribute("Namespace"), null).SetAttributeValue((string)attribute.Attribute("Name"), (string)attribute.Attribute("Value"));
        }
    }

    public class CustomAttributes
    {
        private readonly Attributes _attributes;
        private readonly string _namespace;
        private readonly DocumentObject _owner;

        internal CustomAttributes(Attributes attributes, string namespaceUri, DocumentObject owner)
        {
            _attributes = attributes;
            _namespace = namespaceUri;
            _owner = owner;
        }

        private Dictionary<string, string> Values
        {
            get
            {
                if (!_attributes.Values.ContainsKey(_namespace)) _attributes.Values[_namespace] = new Dictionary<string, string>();
                return _attributes.Values[_namespace];
            }
        }

        /// <summary>An attribute that is not set reads as the empty string.</summary>
        public string GetAttributeValue(string name)
        {
            string value;
            return Values.TryGetValue(name, out value) ? value : string.Empty;
        }

        public void SetAttributeValue(string name, string value)
        {
            Values[name] = value ?? string.Empty;
            Changed();
        }

        public bool HasAttribute(string name)
        {
            return Values.ContainsKey(name);
        }

        public void DeleteAttribute(string name)
        {
            if (Values.Remove(name)) Changed();
        }

        public void DeleteAll()
        {
            Values.Clear();
            Changed();
        }

        private void Changed()
        {
            if (_owner != null && _owner.Document._application.IsModifyingNamespace(_namespace)) _owner.Modified();
        }
    }

    public class Title
    {
        private readonly Topic _topic;

        internal Title(Topic topic)
        {
            _topic = topic;
        }

        public string Text { get { return _topic.Text; } set { _topic.Text = value; } }
        public bool ReadOnly { get; set; }
    }

    public class Topic : DocumentObject
    {
        private string _text;
        internal readonly List<Topic> _subTopics = new List<Topic>();
        internal readonly List<string> _controlStrips = new List<string>();
        internal string _businessTypeUri = string.Empty;
        internal string _variationUri = string.Empty;
        internal readonly Dictionary<string, object> _propertyValues = new Dictionary<string, object>();
        internal readonly List<CustomPropertyDefinition> _propertyDefinitions = new List<CustomPropertyDefinition>();

        internal Topic(Document document, Topic parent, string text) : base(document)
        {
            ParentTopic = parent;
            _text = text;
            Title = new Title(this);
            BusinessTopic = new BusinessTopic(this);
            DataContainer = new DataContainer(this);
        }

        public override MmDocumentObjectType Type { get { return MmDocumentObjectType.mmDocumentObjectTopic; } }
        public Topic ParentTopic { get; }
        public Title Title { get; }
        public BusinessTopic BusinessTopic { get; }
        public DataContainer DataContainer { get; }

        public string Text
        {
            get { return _text; }
            set
            {
                if (_text == value) return;
                _text = value;
                Modified();
            }
        }

        public Topics AllSubTopics { get { return new Topics(_subTopics); } }

        public Relationships AllRelationships { get { return new Relationships(this); } }

        public IEnumerable<string> ControlStripTypes { get { return _controlStrips.ToList(); } }

        public Topic AddSubTopic(string text)
        {
            Topic topic = new Topic(Document, this, text);
            _subTopics.Add(topic);
            Document._application.Events.Raise(MmEventFlag.mmEventFlagObjectAdded, topic);
            return topic;
        }

        /// <summary>The user pastes a copy of a topic, with its attributes, business type and properties, as a subtopic.</summary>
        public Topic Paste(Topic source)
        {
            Topic topic = Read(Document, this, source.Write());
            foreach (Topic copy in topic.Descendants())
                copy.Guid = System.Guid.NewGuid().ToString("B");
            _subTopics.Add(topic);
            Document._application.Events.Raise(MmEventFlag.mmEventFlagObjectAdded, topic);
            return topic;
        }

        /// <summary>The stand-in draws no map, so there is no view to move.</summary>
        public void CenterInView()
        {
        }

        public bool ContainsControlStripType(string uri)
        {
            return _controlStrips.Contains(uri);
        }

        /// <summary>Only a registered control strip type can be put on a topic.</summary>
        public void AddControlStripType(string uri)
        {
            if (!Document._application.ControlStripTypeRegistry.IsRegistered(uri))
                throw new ArgumentException("Control strip type is not registered: " + uri);
            if (!_controlStrips.Contains(uri)) _controlStrips.Add(uri);
        }

        public void RemoveControlStripType(string uri)
        {
            if (!_controlStrips.Remove(uri)) throw new ArgumentException("Topic has no control strip " + uri);
        }

        internal IEnumerable<Topic> Descendants()
        {
            yield return this;
            foreach (Topic topic in _subTopics.ToList())
                foreach (Topic descendant in topic.Descendants())
                    yield return descendant;
        }

        internal XElement Write()
        {
            XElement element = new XElement("Topic", new XAttribute("Guid", Guid), new XAttribute("Text", _text ?? string.Empty),
                new XAttribute("ReadOnly", Title.ReadOnly), new XAttribute("BusinessType", _businessTypeUri), new XAttribute("Variation", _variationUri),
                new XAttribute("DataContainerVisible", DataContainer.Visible), _attributes.Write());
            foreach (string strip in _controlStrips)
                element.Add(new XElement("ControlStrip", strip));
            foreach (CustomPropertyDefinition definition in _propertyDefinitions)
            {
                object value = DataContainer.CustomProperties.GetCustomPropertyValue(definition.Uri);
                element.Add(new XElement("Property", new XAttribute("Uri", definition.Uri), new XAttribute("Name", definition.Name), new XAttribute("Basic", definition.Basic),
                    new XAttribute("Format", definition.Format.FormatType), new XAttribute("Type", value.GetType().FullName), value.ToString()));
            }
            foreach (Topic topic in _subTopics)
                element.Add(topic.Write());
            return element;
        }

        internal static Topic Read(Document document, Topic parent, XElement element)
        {
            Topic topic = new Topic(document, parent, (string)element.Attribute("Text")) { Guid = (string)element.Attribute("Guid") };
            topic.Title.ReadOnly = (bool)element.Attribute("ReadOnly");
            topic._businessTypeUri = (string)element.Attribute("BusinessType");
            topic._variationUri = (string)element.Attribute("Variation");
            topic.DataContainer.Visible = (bool)element.Attribute("DataContainerVisible");
            topic._attributes.Read(element.Element("Attributes"));
            topic._controlStrips.AddRange(element.Elements("ControlStrip").Select(e => e.Value));
            foreach (XElement value in element.Elements("Property"))
            {
                CustomPropertyDefinition definition = new CustomPropertyDefinition((string)value.Attribute("Uri"), (string)value.Attribute("Name")) { Basic = (bool)value.Attribute("Basic") };
                definition.Format.FormatType = (MmCustomPropertyFormatType)Enum.Parse(typeof(MmCustomPropertyFormatType), (string)value.Attribute("Format"));
                topic._propertyDefinitions.Add(definition);
                topic._propertyValues[definition.Uri] = Convert.ChangeType(value.Value, System.Type.GetType((string)value.Attribute("Type")));
            }
            foreach (XElement sub in element.Elements("Topic"))
                topic._subTopics.Add(Read(document, topic, sub));
            return topic;
        }
    }

    /// <summary>Subtopics of a topic; indexed from 1 like the host's collections.</summary>
    public class Topics : IEnumerable
    {
        private readonly List<Topic> _topics;

        internal Topics(List<Topic> topics)
        {
            _topics = topics.ToList();
        }

        public int Count { get { return _topics.Count; } }

        public Topic this[int index] { get { return _topics[index - 1]; } }

        public IEnumerator GetEnumerator()
        {
            return _topics.GetEnumerator();
        }
    }

    /// <summary>
    /// The business side of a topic. Setting its type to a registered one gives the topic that
    /// type's custom properties (keeping the values it has) and raises the type's
    /// BusinessTopicAdded; setting no type takes them away. Refresh raises the type's Refresh.
    /// </summary>
    public class BusinessTopic
    {
        private readonly Topic _topic;

        internal BusinessTopic(Topic topic)
        {
            _topic = topic;
        }

        public string BusinessTypeUri
        {
            get { return _topic._businessTypeUri; }
            set
            {
                _topic._businessTypeUri = value ?? string.Empty;
                BusinessType type = _topic.Document._application.BusinessTypeRegistry.Find(_topic._businessTypeUri);
                if (type != null || _topic._businessTypeUri == string.Empty)
                {
                    _topic._propertyDefinitions.Clear();
                    if (type == null) _topic._propertyValues.Clear();
                }
                if (type == null) return;
                foreach (CustomPropertyDefinition definition in type.DataContainerDefinition.CustomPropertiesDefinition.CustomPropertyDefinitionCollection)
                {
                    CustomPropertyDefinition copy = new CustomPropertyDefinition(definition.Uri, definition.Name) { Basic = definition.Basic };
                    copy.Format.FormatType = definition.Format.FormatType;
                    _topic._propertyDefinitions.Add(copy);
                }
                type.RaiseBusinessTopicAdded(_topic.Document, _topic);
            }
        }

        public string BusinessTypeVariationUri
        {
            get { return _topic._variationUri; }
            set { _topic._variationUri = value ?? string.Empty; }
        }

        public void Refresh()
        {
            BusinessType type = _topic.Document._application.BusinessTypeRegistry.Find(_topic._businessTypeUri);
            if (type != null) type.RaiseRefresh(_topic.Document, _topic);
        }
    }

    public class DataContainer
    {
        private readonly Topic _topic;

        internal DataContainer(Topic topic)
        {
            _topic = topic;
            Visible = true;
            CustomProperties = new CustomProperties(topic);
        }

        public bool Visible { get; set; }
        public CustomProperties CustomProperties { get; }

        /// <summary>
        /// The user edits the topic's custom properties: the type's StartEditor may cancel the edit;
        /// otherwise the new values are set and SubmitEditor is raised. Returns whether it was made.
        /// </summary>
        public bool EditCustomProperties(IDictionary<string, object> values)
        {
            BusinessType type = _topic.Document._application.BusinessTypeRegistry.Find(_topic._businessTypeUri);
            DataContainerDefinition definition = type == null ? null : type.DataContainerDefinition;
            if (definition != null && definition.RaiseStartEditor(_topic)) return false;
            foreach (KeyValuePair<string, object> value in values)
                _topic._propertyValues[value.Key] = value.Value;
            _topic.Modified();
            if (definition != null) definition.RaiseSubmitEditor(_topic);
            return true;
        }
    }

    /// <summary>The topic's custom properties, as its business type gave them, and their values.</summary>
    public class CustomProperties
    {
        private readonly Topic _topic;

        internal CustomProperties(Topic topic)
        {
            _topic = topic;
        }

        public CustomPropertyCollection CustomPropertyCollection
        {
            get
            {
                return new CustomPropertyCollection(_topic._propertyDefinitions.Select(definition => new CustomProperty(_topic, definition)).ToList());
            }
        }

        public void SetCustomPropertyValue(string uri, object value)
        {
            _topic._propertyValues[uri] = value;
        }

        public object GetCustomPropertyValue(string uri)
        {
            object value;
            return _topic._propertyValues.TryGetValue(uri, out value) ? value : string.Empty;
        }
    }

    public class CustomPropertyCollection : IEnumerable
    {
        private readonly List<CustomProperty> _properties;

        internal CustomPropertyCollection(List<CustomProperty> properties)
        {
            _properties = properties;
        }

        public int Count { get { return _properties.Count; } }

        public IEnumerator GetEnumerator()
        {
            return _properties.GetEnumerator();
        }
    }

    public class CustomProperty
    {
        private readonly Topic _topic;
        private readonly CustomPropertyDefinition _definition;

        internal CustomProperty(Topic topic, CustomPropertyDefinition definition)
        {
            _topic = topic;
            _definition = definition;
        }

        public string Uri { get { return _definition.Uri; } }
        public string CustomPropertyName { get { return _definition.Name; } }
        public bool Basic { get { return _definition.Basic; } }
        public CustomPropertyFormatDefinition CustomPropertyFormat { get { return _definition.Format; } }
        public object Value { get { return _topic.DataContainer.CustomProperties.GetCustomPropertyValue(Uri); } }
    }

    public class Relationships : IEnumerable
    {
        private readonly Topic _topic;

        internal Relationships(Topic topic)
        {
            _topic = topic;
        }

        public Relationship AddToTopic(Topic topic, string name)
        {
            Relationship relationship = new Relationship(_topic.Document, _topic, topic, name);
            _topic.Document._relationships.Add(relationship);
            _topic.Document._application.Events.Raise(MmEventFlag.mmEventFlagObjectAdded, relationship);
            return relationship;
        }

        public IEnumerator GetEnumerator()
        {
            return _topic.Document._relationships.Where(r => r.ConnectedObject1 == _topic || r.ConnectedObject2 == _topic).ToList().GetEnumerator();
        }
    }

    public class Relationship : DocumentObject
    {
        internal readonly List<Topic> _callouts = new List<Topic>();

        internal Relationship(Document document, Topic from, Topic to, string name) : base(document)
        {
            ConnectedObject1 = from;
            ConnectedObject2 = to;
            Name = name;
        }

        public override MmDocumentObjectType Type { get { return MmDocumentObjectType.mmDocumentObjectRelationship; } }
        public DocumentObject ConnectedObject1 { get; }
        public DocumentObject ConnectedObject2 { get; }
        public string Name { get; }
        public CalloutTopics AllCalloutTopics { get { return new CalloutTopics(this); } }

    }

    /// <summary>Callout topics of a relationship; indexed from 1 like the host's collections.</summary>
    public class CalloutTopics : IEnumerable
    {
        private readonly Relationship _relationship;

        internal CalloutTopics(Relationship relationship)
        {
            _relationship = relationship;
        }

        public int Count { get { return _relationship._callouts.Count; } }

        public Topic this[int index] { get { return _relationship._callouts[index - 1]; } }

        public Topic Add(string text)
        {
            Topic topic = new Topic(_relationship.Document, null, text);
            _relationship._callouts.Add(topic);
            return topic;
        }

        public IEnumerator GetEnumerator()
        {
            return _relationship._callouts.ToList().GetEnumerator();
        }
    }
}
