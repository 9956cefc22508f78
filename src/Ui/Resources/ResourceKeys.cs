namespace Ui.Resources
{
    /// <summary>
    /// Lookup of the program's hidden strings by numeric key. No strings table ships with this
    /// build and nothing is decoded: every key gives its own digits as text, so the same key
    /// always gives the same text and comparisons between two lookups of one key still hold.
    /// </summary>
    public static class ResourceKeys
    {
        public static string GetString(int key)
        {
            return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The same lookup under its second name; it takes the same keys as GetString.
        /// </summary>
        public static string TrData(int key)
        {
            return GetString(key);
        }
    }

    /// <summary>
    /// Holder of the nested ResourceKeys that src/Wizard.Convert.cs and the alias in
    /// src/Wizard.ReadFolderStructure.cs name; it forwards to the one lookup above.
    /// </summary>
    public static class StringResources
    {
        public static class ResourceKeys
        {
            public static string GetString(int key)
            {
                return global::Ui.Resources.ResourceKeys.GetString(key);
            }
        }
    }
}
