#region Imports

using System;

#endregion

namespace brisaVik.BundleEditor
{
    /// <summary>
    /// A value set in the editor for the bundle, read as a string.
    /// </summary>
    [Serializable]
    public class BundleProperty
    {
        public string stringValue = string.Empty;
    }
}
