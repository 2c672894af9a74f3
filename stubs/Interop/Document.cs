// Stand-in for the host program's object model (the host itself is not on these machines): maps
// (documents) held in memory, written to and read from an XML map file, with their selection,
// ranges, attributes, document bars and transactions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Elnerex.MindManager.Interop
{
    public class Documents : IEnumerable
    {
        private readonly Application _application;
        private readonly List<Document> _documents = new List<Document>();

        internal Documents(Application application)
        {
            _application = application;
        }

        /// <summary>
        /// The visible argument is ignored in this stub: the new map is only added and made active,
        /// with no window. In the host it decides whether the new document's window is shown.
        /// </summary>
        public Document Add(bool visible)
        {
            Document document = new Document(_application);
            _documents.Add(document);
            _application.ActiveDocument = document;
            return document;
        }

        /// <summary>Opens a map file written by SaveAs and raises the open event.</summary>
        public Document Open(string fileName, bool external = false)
        {
            Document document = new Document(_application);
            document.Load(XDocument.Load(fileName).Root);
            document.FullName = fileName;
            document.ExternalDocument.IsExternal = external;
            _documents.Add(document);
            _application.ActiveDocument = document;
            _application.Events.Raise(external ? MmEventFlag.mmEventFlagDocumentOpenExternal : MmEventFlag.mmEventFlagDocumentOpen, document);
            return document;
        }

        internal void Remove(Document document)
        {
            _documents.Remove(document);
            if (_application.ActiveDocument == document)
                _application.ActiveDocument = _documents.LastOrDefault();
        }

        public IEnumerator GetEnumerator()
        {
            return _documents.ToList().GetEnumerator();
        }
    }

    public class ExternalDocument
    {
        public bool IsExternal { get; set; }
    }

    public delegate void TransactionExecuteEventHandler(Document pDocument);

    public class Transaction
    {
        private readonly Document _document;

        internal Transaction(Document document, string caption)
        {
            _document = document;
            Caption = caption;
        }

        public string Caption { get; }

        public event TransactionExecuteEventHandler Execute;

        public void Start()
        {
            if (Execute != null) Execute(_document);
        }
    }

    public class Document
    {
        internal readonly Application _application;
        internal readonly Attributes _attributes = new Attributes();
        internal readonly List<Relationship> _relationships = new List<Relationship>();

        internal Document(Application application)
        {
            _application = application;
            Guid = System.Guid.NewGuid().ToString("B");
            FullName = string.Empty;
            Selection = new Selection();
            DocumentBars = new DocumentBars();
            ExternalDocument = new ExternalDocument();
            CentralTopic = new Topic(this, null, "Central Topic");
        }

        public string Guid { get; private set; }
        public string FullName { get; internal set; }
        public Topic CentralTopic { get; private set; }
        public Selection Selection { get; }
        public DocumentBars DocumentBars { get; }
        public ExternalDocument ExternalDocument { get; }

        public CustomAttributes GetAttributes(string namespaceUri)
        {
            return new CustomAttributes(_attributes, namespaceUri, null);
        }

        public Range Range(MmRange range, bool includeHidden)
        {
            List<object> objects = new List<object>();
            if (range == MmRange.mmRangeAllRelationships)
                objects.AddRange(_relationships);
            else
            {
                foreach (Topic topic in CentralTopic.Descendants())
                    if (range == MmRange.mmRangeAllTopics || topic != CentralTopic)
                        objects.Add(topic);
                if (range == MmRange.mmRangeAllTopics)
                    foreach (Relationship relationship in _relationships)
                        objects.AddRange(relationship._callouts);
            }
            return new Range(objects);
        }

        public Transaction NewTransaction(string caption)
        {
            return new Transaction(this, caption);
        }

        public void Activate()
        {
            _application.ActiveDocument = this;
        }

        /// <summary>The user drops dragged text on the map: a topic a non-empty line under the selected topic, selected.</summary>
        public void DropText(string text)
        {
            Topic parent = Selection.PrimaryTopic ?? CentralTopic;
            Selection.RemoveAll();
            foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                Selection.Add(parent.AddSubTopic(line));
        }

        public void Save()
        {
            SaveAs(FullName, false);
        }

        /// <summary>
        /// The overwritePrompt argument is ignored in this stub, so an existing file is overwritten
        /// without asking. In the host, true prompts the user before overwriting.
        /// </summary>
        public void SaveAs(string fileName, bool overwritePrompt)
        {
            new XDocument(Write()).Save(fileName);
            FullName = fileName;
            _application.Events.Raise(MmEventFlag.mmEventFlagDocumentSave, this);
        }

        public void Close()
        {
            _application.Events.Raise(MmEventFlag.mmEventFlagDocumentClose, this);
            _application.AllDocuments.Remove(this);
        }

        #region map file

        private XElement Write()
        {
            XElement map = new XElement("Map", new XAttribute("Guid", Guid), _attributes.Write(), CentralTopic.Write());
            foreach (Relationship relationship in _relationships)
            {
                XElement element = new XElement("Relationship", new XAttribute("From", relationship.ConnectedObject1.Guid),
                    new XAttribute("To", relationship.ConnectedObject2.Guid), new XAttribute("Name", relationship.Name ?? string.Empty),
                    relationship._attributes.Write());
                foreach (Topic callout in relationship._callouts)
                    element.Add(callout.Write());
                map.Add(element);
            }
            return map;
        }

        internal void Load(XElement map)
        {
            Guid = (string)map.Attribute("Guid");
            _attributes.Read(map.Element("Attributes"));
            CentralTopic = Topic.Read(this, null, map.Element("Topic"));
            foreach (XElement element in map.Elements("Relationship"))
            {
                Topic from = FindTopic((string)element.Attribute("From"));
                Topic to = FindTopic((string)element.Attribute("To"));
                Relationship relationship = new Relationship(this, from, to, (string)element.Attribute("Name"));
                relationship._attributes.Read(element.Element("Attributes"));
                foreach (XElement callout in element.Elements("Topic"))
                    relationship._callouts.Add(Topic.Read(this, null, callout));
                _relationships.Add(relationship);
            }
        }

        private Topic FindTopic(string guid)
        {
            return CentralTopic.Descendants().First(t => t.Guid == guid);
        }

        #endregion
    }

    /// <summary>A set of document objects; indexed from 1 like the host's collections.</summary>
    public class Range : IEnumerable
    {
        private readonly List<object> _objects;

        internal Range(List<object> objects)
        {
            _objects = objects;
        }

        public int Count { get { return _objects.Count; } }

        public object this[int index] { get { return _objects[index - 1]; } }

        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }
    }

    public class Selection : IEnumerable
    {
        private readonly List<DocumentObject> _objects = new List<DocumentObject>();

        public int Count { get { return _objects.Count; } }

        public object this[int index] { get { return _objects[index - 1]; } }

        public Topic PrimaryTopic { get { return _objects.OfType<Topic>().FirstOrDefault(); } }

        public bool HasTopic { get { return PrimaryTopic != null; } }

        public void Add(DocumentObject documentObject)
        {
            if (!_objects.Contains(documentObject)) _objects.Add(documentObject);
        }

        public void RemoveAll()
        {
            _objects.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.ToList().GetEnumerator();
        }
    }

    public class DocumentBars : IEnumerable
    {
        private readonly List<DocumentBar> _bars = new List<DocumentBar>();

        public DocumentBar Add(int handle, bool visible)
        {
            DocumentBar bar = new DocumentBar(this, handle) { IsVisible = visible };
            _bars.Add(bar);
            return bar;
        }

        internal void Remove(DocumentBar bar)
        {
            _bars.Remove(bar);
        }

        public IEnumerator GetEnumerator()
        {
            return _bars.ToList().GetEnumerator();
        }
    }

    /// <summary>A bar beside the map that shows the add-in's window, found by its handle.</summary>
    public class DocumentBar
    {
        private readonly DocumentBars _bars;

        internal DocumentBar(DocumentBars bars, int handle)
        {
            _bars = bars;
            Handle = handle;
        }

        public int Handle { get; }
        public MmBarPlacement BarPlacement { get; set; }
        public System.Drawing.Size Size { get; set; }
        public bool IsVisible { get; set; }

        public void Delete()
        {
            _bars.Remove(this);
        }
    }
}
