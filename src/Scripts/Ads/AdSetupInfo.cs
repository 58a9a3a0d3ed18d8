#region Imports

using System;

#endregion

namespace Scripts.Ads
{
    /// <summary>
    /// The setup handed to IAdHandler.Initialize.
    /// </summary>
    [Serializable]
    public class AdSetupInfo
    {
    }
}
