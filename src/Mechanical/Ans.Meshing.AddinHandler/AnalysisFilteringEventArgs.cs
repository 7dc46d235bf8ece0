using System;
using System.Collections.Generic;

namespace Ans.Meshing.AddinHandler
{
    /// <summary>
    /// One analysis that the Simulation offers
    /// </summary>
    [Serializable]
    public class AnalysisFilter
    {
        public string AnalysisType { get; set; }
        public string PhysicsType { get; set; }
        public string SolverType { get; set; }
        public uint DSId { get; set; }
    }

    /// <summary>
    /// The analyses that the add-in lets the Simulation offer
    /// </summary>
    [Serializable]
    public class AnalysisFilteringEventArgs : EventArgs
    {
        private readonly List<AnalysisFilter> _analysisFilters = new List<AnalysisFilter>();

        public List<AnalysisFilter> AnalysisFilters
        {
            get { return _analysisFilters; }
        }
    }
}
