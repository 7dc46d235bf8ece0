/*
 * Holds the settings of one legacy system as a record with get-only properties. The constructor
 * takes every value positionally and assigns each to its property, and nothing in the class reads
 * or changes them afterwards. Because the class is marked serializable, writing an instance also
 * writes its lists and the CreateParameterArgs inside them.
 */
using System;
using System.Collections.Generic;

namespace Ans.Meshing.RemoteItf
{
    /// <summary>
    /// The data of one system of a legacy Simulation database
    /// </summary>
    [Serializable]
    public class LegacyDSDBData
    {
        /// <summary>
        /// Creates the data of one system
        /// </summary>
        public LegacyDSDBData(string modelPlugInName, string userPath, string runProgram, string runArgument,
            string inputFileName, string inputFormat, string outputFileName, string outputFormat,
            string materialFileName, string materialFormat, string activeScriptFileName,
            string activeArgumentFileName, string dxImportType, string dxImportFormat, List<string> loadContexts,
            List<string> contactRegions, string contactRegionsFileName, string contactRegionsFormat,
            bool enclosureStructure, string bodyInteractionScope, string residualVectorFileName,
            string residualVectorsFormat, bool residualVectorsEnabled, List<string> modelPlugInPaths,
            List<CreateParameterArgs> parameterList, List<CreateParameterArgs> overideParameters,
            List<CreateParameterArgs> residualVectorParameters, List<object> parameterValues,
            List<string> enclosureRegionsList)
        {
            // The 29 parameters are positional and many adjacent ones are strings, so swapping two
            // arguments still compiles. Each value is stored as passed, without checks, so a null
            // string or list stays null for every reader.
            ModelPlugInName = modelPlugInName;
            UserPath = userPath;
            RunProgram = runProgram;
            RunArgument = runArgument;
            InputFileName = inputFileName;
            InputFormat = inputFormat;
            OutputFileName = outputFileName;
            OutputFormat = outputFormat;
            MaterialFileName = materialFileName;
            MaterialFormat = materialFormat;
            ActiveScriptFileName = activeScriptFileName;
            ActiveArgumentFileName = activeArgumentFileName;
            DXImportType = dxImportType;
            DXImportFormat = dxImportFormat;
            // Lists are stored by reference, not copied, so the caller and this object share them,
            // and later changes to the caller's list show through LoadContexts and the other list
            // properties.
            LoadContexts = loadContexts;
            ContactRegions = contactRegions;
            ContactRegionsFileName = contactRegionsFileName;
            ContactRegionsFormat = contactRegionsFormat;
            EnclosureStructure = enclosureStructure;
            BodyInteractionScope = bodyInteractionScope;
            ResidualVectorFileName = residualVectorFileName;
            ResidualVectorsFormat = residualVectorsFormat;
            ResidualVectorsEnabled = residualVectorsEnabled;
            ModelPlugInPaths = modelPlugInPaths;
            ParameterList = parameterList;
            OverideParameters = overideParameters;
            ResidualVectorParameters = residualVectorParameters;
            ParameterValues = parameterValues;
            EnclosureRegionsList = enclosureRegionsList;
        }

        /// <summary>
        /// Get-only auto-properties can be assigned only in the constructor, so each property keeps
        /// the reference it received, though the lists themselves stay mutable.
        /// </summary>
        public string ModelPlugInName { get; }
        public string UserPath { get; }
        public string RunProgram { get; }
        public string RunArgument { get; }
        public string InputFileName { get; }
        public string InputFormat { get; }
        public string OutputFileName { get; }
        public string OutputFormat { get; }
        public string MaterialFileName { get; }
        public string MaterialFormat { get; }
        public string ActiveScriptFileName { get; }
        public string ActiveArgumentFileName { get; }
        public string DXImportType { get; }
        public string DXImportFormat { get; }
        public List<string> LoadContexts { get; }
        public List<string> ContactRegions { get; }
        public string ContactRegionsFileName { get; }
        public string ContactRegionsFormat { get; }
        public bool EnclosureStructure { get; }
        public string BodyInteractionScope { get; }
        public string ResidualVectorFileName { get; }
        public string ResidualVectorsFormat { get; }
        public bool ResidualVectorsEnabled { get; }
        public List<string> ModelPlugInPaths { get; }
        /// <summary>
        /// CreateParameterArgs has public writable fields, so entries of these three lists can be
        /// changed in place.
        /// </summary>
        public List<CreateParameterArgs> ParameterList { get; }
        public List<CreateParameterArgs> OverideParameters { get; }
        public List<CreateParameterArgs> ResidualVectorParameters { get; }
        /// <summary>
        /// Values are typed as object, so serializing this instance fails unless the type of every
        /// stored value is itself serializable.
        /// </summary>
        public List<object> ParameterValues { get; }
        public List<string> EnclosureRegionsList { get; }
    }
}
