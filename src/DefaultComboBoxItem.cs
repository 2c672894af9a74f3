namespace DatabaseLinker
{
    // - ComboBoxItem - DefaultComboBoxItem
    // - Default item for ComboBox, used to display a Text if no item is selected
    // - An example is EntitiySetup, Connection ComboBox

    internal class DefaultComboBoxItem
    {
        private string _name;

        /// <summary>
        /// The constructor
        /// </summary>
        public DefaultComboBoxItem(string name)
        {
            // A combo box displays ToString(), so this item shows the placeholder text while
            // carrying no real value.
            _name = name;
        }

        /// <summary>
        /// Overrided returns the name of the item
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
    }
}
