// Stand-in for the host program's object model (the host itself is not on these machines): the
// registries of business types and control strip types, with their definitions, variations and
// context menus, raising the events a business type's owner joins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Elnerex.MindManager.Interop
{
    public delegate void BusinessTypeTopicEventHandler(Document pDocument, Topic pTopic);
    public delegate void StartEditorEventHandler(Topic pTopic, out bool pCancel);
    public delegate void SubmitEditorEventHandler(Topic pTopic);
    public delegate void CanDefinePropertiesEventHandler(out bool pCanDefineProperties);
    public delegate void CanShowBasicOrAllPropertiesEventHandler(out bool pCanShowBasicOrAllProperties);

    public class BusinessTypeRegistry : IEnumerable
    {
        private readonly List<BusinessType> _types = new List<BusinessType>();

        public int Count { get { return _types.Count; } }

        public BusinessType Add(string uri, string imagePath)
        {
            if (Find(uri) != null) throw new ArgumentException("Business type is registered already: " + uri);
            BusinessType type = new BusinessType(uri, imagePath);
            _types.Add(type);
            return type;
        }

        public void Remove(string uri)
        {
            _types.RemoveAll(t => t.Uri == uri);
        }

        internal BusinessType Find(string uri)
        {
            return _types.FirstOrDefault(t => t.Uri == uri);
        }

        public IEnumerator GetEnumerator()
        {
            return _types.ToList().GetEnumerator();
        }
    }

    public class BusinessType
    {
        internal BusinessType(string uri, string imagePath)
        {
            Uri = uri;
            ImagePath = imagePath;
            Variations = new BusinessTypeVariations();
            ContextMenu = new Controls();
            DataContainerDefinition = new DataContainerDefinition();
        }

        public string Uri { get; }
        public string ImagePath { get; }
        public string ToolTip { get; set; }
        public int DisableUiMask { get; set; }
        public BusinessTypeVariations Variations { get; }
        public Controls ContextMenu { get; }
        public DataContainerDefinition DataContainerDefinition { get; }

        public event BusinessTypeTopicEventHandler BusinessTopicAdded;
        public event BusinessTypeTopicEventHandler Refresh;

        internal void RaiseBusinessTopicAdded(Document document, Topic topic)
        {
            if (BusinessTopicAdded != null) BusinessTopicAdded(document, topic);
        }

        internal void RaiseRefresh(Document document, Topic topic)
        {
            if (Refresh != null) Refresh(document, topic);
        }
    }

    public class BusinessTypeVariations : IEnumerable
    {
        private readonly List<BusinessTypeVariation> _variations = new List<BusinessTypeVariation>();

        public BusinessTypeVariation AddVariation(string uri, string imagePath)
        {
            BusinessTypeVariation variation = new BusinessTypeVariation(uri, imagePath);
            _variations.Add(variation);
            return variation;
        }

        public IEnumerator GetEnumerator()
        {
            return _variations.GetEnumerator();
        }
    }

    public class BusinessTypeVariation
    {
        internal BusinessTypeVariation(string uri, string imagePath)
        {
            Uri = uri;
            ImagePath = imagePath;
        }

        public string Uri { get; }
        public string ImagePath { get; }
        public string ToolTip { get; set; }
    }

    public class DataContainerDefinition
    {
        internal DataContainerDefinition()
        {
            CustomPropertiesDefinition = new CustomPropertiesDefinition();
        }

        public CustomPropertiesDefinition CustomPropertiesDefinition { get; }

        public event StartEditorEventHandler StartEditor;
        public event SubmitEditorEventHandler SubmitEditor;

        /// <summary>Returns true when a handler cancels the edit.</summary>
        internal bool RaiseStartEditor(Topic topic)
        {
            bool cancel = false;
            if (StartEditor != null)
                foreach (StartEditorEventHandler handler in StartEditor.GetInvocationList())
                {
                    bool handlerCancel;
                    handler(topic, out handlerCancel);
                    cancel |= handlerCancel;
                }
            return cancel;
        }

        internal void RaiseSubmitEditor(Topic topic)
        {
            if (SubmitEditor != null) SubmitEditor(topic);
        }
    }

    public class CustomPropertiesDefinition
    {
        internal CustomPropertiesDefinition()
        {
            CustomPropertyDefinitionCollection = new CustomPropertyDefinitionCollection();
        }

        public CustomPropertyDefinitionCollection CustomPropertyDefinitionCollection { get; }

        public event CanDefinePropertiesEventHandler CanDefineProperties;
        public event CanShowBasicOrAllPropertiesEventHandler CanShowBasicOrAllProperties;

    }

    public class CustomPropertyDefinitionCollection : IEnumerable
    {
        private readonly List<CustomPropertyDefinition> _definitions = new List<CustomPropertyDefinition>();

        public int Count { get { return _definitions.Count; } }

        public CustomPropertyDefinition AddCustomPropertyDefinition(string uri, string name)
        {
            CustomPropertyDefinition definition = new CustomPropertyDefinition(uri, name);
            _definitions.Add(definition);
            return definition;
        }

        public IEnumerator GetEnumerator()
        {
            return _definitions.ToList().GetEnumerator();
        }
    }

    public class CustomPropertyDefinition
    {
        internal CustomPropertyDefinition(string uri, string name)
        {
            Uri = uri;
            Name = name;
            Format = new CustomPropertyFormatDefinition();
        }

        public string Uri { get; }
        public string Name { get; }
        public bool Basic { get; set; }
        public CustomPropertyFormatDefinition Format { get; }
    }

    public class CustomPropertyFormatDefinition
    {
        public MmCustomPropertyFormatType FormatType { get; set; }
    }

    public class ControlStripTypeRegistry
    {
        private readonly List<ControlStripType> _types = new List<ControlStripType>();

        public ControlStripType RegisterControlStripType(string uri, string imagePath, bool showInMenu)
        {
            if (IsRegistered(uri)) throw new ArgumentException("Control strip type is registered already: " + uri);
            ControlStripType type = new ControlStripType(uri, imagePath);
            _types.Add(type);
            return type;
        }

        public void UnRegisterControlStripType(string uri)
        {
            if (_types.RemoveAll(t => t.Uri == uri) == 0) throw new ArgumentException("Control strip type is not registered: " + uri);
        }

        public bool IsRegistered(string uri)
        {
            return _types.Any(t => t.Uri == uri);
        }

    }

    public class ControlStripType
    {
        internal ControlStripType(string uri, string imagePath)
        {
            Uri = uri;
            ImagePath = imagePath;
            ContextMenu = new Controls();
        }

        public string Uri { get; }
        public string ImagePath { get; }
        public string FriendlyName { get; set; }
        public bool ShowContextMenuOnClick { get; set; }
        public Controls ContextMenu { get; }
    }
}
