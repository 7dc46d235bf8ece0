using System;

namespace Ans.Meshing.RemoteItf
{
    /// <summary>
    /// Thrown when the Simulation aborted the operation
    /// </summary>
    [Serializable]
    public class SimulationCancelException : Exception
    {
        /// <summary>
        /// Creates the exception
        /// </summary>
        public SimulationCancelException()
            : base("The operation was cancelled.")
        {
        }
    }
}
