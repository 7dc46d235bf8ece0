using System;
using System.Collections.Generic;

namespace Ans.Meshing.AddinHandler
{
    /// <summary>
    /// The preferences that the add-in hands to the Simulation, by name
    /// </summary>
    [Serializable]
    public class GlobalPreferencesUpdateEventArgs : EventArgs
    {
        private readonly Dictionary<string, object> _preferences;

        /// <summary>
        /// Creates the arguments over the given preferences
        /// </summary>
        public GlobalPreferencesUpdateEventArgs(Dictionary<string, object> preferences)
        {
            _preferences = preferences;
        }

        public IDictionary<string, object> Preferences
        {
            get { return _preferences; }
        }
    }
}
