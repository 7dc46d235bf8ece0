using System;
using System.Runtime.InteropServices;

using AnsCore = Ansys.Common.Interop.AnsCoreObjects;
using DSWBUtils = Ansys.Common.Interop.WBUtils;
using DssSim = Ansys.Common.Interop.SimulationUIHandlers;
using Ansys.Common.Interop.ModelAssembly;

namespace Ans.ModelConverter.RemoteLib
{
    /// <summary>
    /// The outcome of a model assembly
    /// </summary>
    [Serializable]
    public class ModelAssemblyOutput
    {
        /// <summary>
        /// Creates the outcome
        /// </summary>
        /// <param name="succeeded">Whether the assembly succeeded</param>
        /// <param name="errorMessage">Mechanical's last error when it did not</param>
        public ModelAssemblyOutput(bool succeeded, string errorMessage)
        {
            Succeeded = succeeded;
            ErrorMessage = errorMessage;
        }

        public bool Succeeded { get; }

        public string ErrorMessage { get; }
    }

    /// <summary>
    /// Assembles the databases of a model assembly in Mechanical
    /// </summary>
    public class ModelConverterHelper
    {
        /// <summary>
        /// Mechanical's API
        /// </summary>
        private DssSim.ISimulationWB2API _simulationWB2API;

        /// <summary>
        /// The constructor of ModelConverterHelper
        /// </summary>
        /// <param name="stringTable">String table of the Mechanical applet</param>
        /// <param name="simulationWB2API">Mechanical's API</param>
        public ModelConverterHelper(DSWBUtils.IWBStringTable stringTable, DssSim.ISimulationWB2API simulationWB2API)
        {
            _simulationWB2API = simulationWB2API;
        }

        /// <summary>
        /// Prepares each database of the file options and assembles them
        /// </summary>
        /// <param name="modelAssemblyFileOptions">The databases to assemble</param>
        /// <param name="assemblyOptions">Assembly options</param>
        /// <returns>Whether it succeeded and, if not, Mechanical's last error</returns>
        public ModelAssemblyOutput Assemble(ModelAssemblyFileOptions modelAssemblyFileOptions, AssemblyOptions assemblyOptions)
        {
            try
            {
                bool succeeded = modelAssemblyFileOptions.DatabaseFiles.TrueForAll(_simulationWB2API.PrepareDatabaseForModelAssembly) &&
                    _simulationWB2API.AssembleDatabases(new ModelAssemblyFileOptionsWrapper(modelAssemblyFileOptions),
                        new AssemblyOptionsWrapper(assemblyOptions));
                if (succeeded)
                {
                    return new ModelAssemblyOutput(true, null);
                }
            }
            catch (COMException)
            {
            }
            return new ModelAssemblyOutput(false, ((AnsCore.IWBErrorInfo)_simulationWB2API).LastError);
        }
    }
}
