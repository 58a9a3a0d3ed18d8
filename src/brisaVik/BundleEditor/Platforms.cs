/*
 * Combinable bit flags naming build platforms.
 */
#region Imports

using System;
using UnityEngine;

#endregion

namespace brisaVik.BundleEditor
{
    [Flags]
    [Serializable]
    public enum Platforms
    {
        /// <summary>
        /// Any is its own bit, not the union of the others; for example, Web | Android equals 18.
        /// </summary>
        Any = 1,
        Web = 1 << 1,
        Standalone = 1 << 2,
        iPhone = 1 << 3,
        Android = 1 << 4,
        WP8 = 1 << 5,
    }
}
