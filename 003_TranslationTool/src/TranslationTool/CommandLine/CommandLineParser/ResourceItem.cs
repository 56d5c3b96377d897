namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Class representing a resource item such as a string or a combo box 
    /// </summary>
    public class ResourceItem
    {
        /// <summary>
        /// The type of the resource
        /// </summary>
        public ResourceType Type { get; set; }

        /// <summary>
        /// Name of the resource (e.g. RC_DATASET)
        /// </summary>
        public string ResourceName { get; set; }

        /// <summary>
        /// Id of the resource item inside a resource (e.g. ID_ONL)
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Value of the resource item, this may be a string or a number for example
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Flag signaling if this item is related to a dialog caption and to determine when exporting XML
        /// if the language should be changed
        /// </summary>
        public bool IsDlgCaption { get; set; }

        /// <summary>
        /// Check if the resource item id is non numeric, this occurs when not all ids are set in the resource.
        /// </summary>
        /// <returns>True if the id is not a number</returns>
        public bool IsNamedId()
        {
            // Any Id that int.TryParse rejects counts as named, including null, empty and numbers
            // outside the Int32 range; for example, "ID_ONL" is named and "1042" is not.
            int num;
            return !int.TryParse(Id, out num);
        }

        /// <summary>
        /// Create a new instance of ResourceItem.
        /// </summary>
        /// <param name="type">The type of the resource</param>
        /// <param name="name">Name of the resource</param>
        /// <param name="id">Id of the resource item</param>
        /// <param name="val">Value of the resource item</param>
        public ResourceItem(ResourceType type, string name, string id, string val)
        {
            // IsDlgCaption is not set here and stays false until assigned.
            Type = type;
            ResourceName = name;
            Id = id;
            Value = val;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ResourceItem()
        {
        }
    }
    
}
