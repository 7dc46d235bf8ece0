using System;
using System.Collections.Generic;

namespace Ans.Meshing.RemoteItf
{
    /// <summary>
    /// Arguments of a database export
    /// </summary>
    [Serializable]
    public class WB2ExportDBArgs
    {
        public string FilePath { get; set; }
        public string ModelDirectory { get; set; }
        public string ProjectDirectory { get; set; }
        public int EnvironmentIdToKeep { get; set; }
        public bool CleanImportedLoads { get; set; }
    }

    /// <summary>
    /// Result of a database export: the parameters of the kept environment
    /// </summary>
    [Serializable]
    public class WB2ExportDBResult
    {
        private readonly List<CreateParameterArgs> _listCreateParameterArgs = new List<CreateParameterArgs>();

        public List<CreateParameterArgs> ListCreateParameterArgs
        {
            get { return _listCreateParameterArgs; }
        }
    }
}
