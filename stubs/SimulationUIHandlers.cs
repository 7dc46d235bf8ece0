// Stand-in for the ANSYS Mechanical COM interop (the host, not rebuilt):
// the contract of Mechanical's SimulationWB2API and the arguments that cross it.
using System;
using System.Collections.Generic;
using Ansys.Common.Interop.AnsCoreObjects;
using Ansys.Common.Interop.AnsStdObjects;
using Ansys.Common.Interop.DSPartMgr;
using Ansys.Common.Interop.ModelAssembly;
using Ansys.Common.Interop.SimulationFilters;

namespace Ansys.Common.Interop.SimulationUIHandlers
{
    /// <summary>
    /// Mechanical's UI manager, kept in the session as "SimulationUIHandler"
    /// </summary>
    public interface ISimulationUIMgr
    {
        ISimulationWB2API SimulationWB2APIHandler { get; }
        void Terminate();
    }

    public class SimulationUIMgr : ISimulationUIMgr
    {
        private readonly SimulationWB2API _mechanical;

        public SimulationUIMgr(SimulationWB2API mechanical)
        {
            _mechanical = mechanical;
        }

        public ISimulationWB2API SimulationWB2APIHandler
        {
            get { return _mechanical; }
        }

        public void Terminate()
        {
            // This stub only writes the call to the journal and keeps running, whereas
            // Mechanical's UI manager shuts itself down here.
            _mechanical.Log("Terminate");
        }
    }

    /// <summary>
    /// The API through which Workbench drives Mechanical
    /// </summary>
    public interface ISimulationWB2API
    {
        void VerifyLicensingState(int envId);
        void ViewGeometry(int modelId);
        int AttachGeometry(string piName, string fileName, int prototypeId, bool allowMeshing, bool refresh,
            ModelAssemblyFileOptionsWrapper modelAssemblyFileOptions, ref bool breakAssoc);
        int AttachMesh(string fileName, int prototypeId, bool validForMeshing);
        int AttachPartManager(string piName, IPmPartMgr partMgr, int prototypeId);
        int AttachAssemblyMesh(IAssemblyMesh assemblyMesh, int prototypeId, bool validForMeshing);
        void DeleteImportedLoadsById(string bsId, int envId);
        int GetCellState(int cellType, int idSystem);
        int GetModelID(int prototypeId);
        int GetMeshID(int modelId);
        void ResetModelParameters(int modelId);
        void UpdateModel(int modelId);
        bool GetAssemblyMesh();
        int GetMeshingSolverSetting();
        bool IsDSDBOpen(string fileName);
        void GenerateModelAssemblyOutput(string geometryFile, string meshFile);
        bool PrepareDatabaseForModelAssembly(string databaseFile);
        bool AssembleDatabases(ModelAssemblyFileOptionsWrapper modelAssemblyFileOptions, AssemblyOptionsWrapper options);
        void UpdateModelAssemblyDataCellIds(IAnsBSTRColl componentIds, IAnsBSTRColl displayTexts,
            IAnsBSTRColl containerIds, IAnsBSTRColl referenceLocations, int nameType);
        void SaveDSDB(string fileName, string projectDirectory, string projectName);
        void OpenDSDB(string projectDirectory, string projectName, string fileName, string caption);
        void ActivateWB(bool activate);
        bool ChangeParameterValues(int modelId, IAnsBSTRColl paramIds, IAnsVARIANTColl paramValues);
        void UpdateGeometryUsingSimulationParameters(int modelId, bool refreshFromDisk, string geometryFileName);
        void ExtractParameters(int modelId);
        void RunScript(string fileName);
        void RunPythonScript(string command, string fileName);
        void UpdateGlobalPreferences(IAnsVARIANTColl preferences);
        void UpdateGeometryPreferences(IAnsVARIANTColl preferences);
        void UpdateCADFilePath(string filePath, string plugInName);
        string WriteMeshFile(string workingDirectory, string type, string fileName, int id);
        string GetMeshGenerationErrorString(string entityType);
        void SaveDSDBAs(string fileName);
        IAnsVARIANTColl SplitDatabase(string workingDirectory, string filePath, bool keepOriginal, string systemName);
        void FilterAnalysis(SimulationFilterCollection filters);
        void ChangeObjectCellID(int objectId, string newCellId);
        void CleanModel(int modelId);
        int GetSimulationParametersCount();
        void UpdateCADParametersFromCAD(int modelId);
        void SetModelDirectory(int modelId, string directory);
        void SetScratchSolutionDirectory(int modelId, string directory);
        void StopProcessing();
        void SetSystemCaptionInModel(int modelId, string caption);
        IAnsBSTRColl GetParameterUnits(int modelId, IAnsBSTRColl paramIds);
        void SetProjectSaved();
        void ExportGeometryASM(string pmdbFileName);
        void ExportMeshASM(string acmoFileName);
        void ExportJournalASM(string wbjnFileName);
        bool HasCADParameter(int modelId, IAnsBSTRColl paramIds);
        ExportDBResult ExportDB(ExportDBArgs args);
        IAnsVARIANTColl FilterParameterSet(int envId, bool includeModelParameters);
        void CheckIfAcleIsAvailable();
        void ChangeEditorEnabledState(bool enabled);
        void CheckoutDefaultLicense(string licenseCapabilityList, string context, string description);
        void ReleaseLicense();
        void CloseDSDB();
        void HideApplicationWindow();
        void LoadPreferences();
        void SetParameterVisibility(bool isVisible);
        void SetDesignpointUpdate(int modelId, bool isDesignpointUpdate);
        void InitializeAddins();
        void CleanAddins();
    }

    /// <summary>
    /// The settings of Mechanical's API
    /// </summary>
    public interface ISimulationWB2APIQuery
    {
        bool AreAllStateEventsSynchronous { set; }
    }

    /// <summary>
    /// Arguments of a database export
    /// </summary>
    public class ExportDBArgs
    {
        public string FilePath { get; set; }
        public string ModelDirectory { get; set; }
        public string ProjectDirectory { get; set; }
        public int EnvironmentIdToKeep { get; set; }
        public bool CleanSetup { get; set; }
    }

    /// <summary>
    /// Result of a database export
    /// </summary>
    public class ExportDBResult
    {
        public object CreateParameterArgsCollection { get; set; }
    }
}

namespace Ansys.Common.Interop.SimulationFilters
{
    /// <summary>
    /// An analysis that Mechanical offers
    /// </summary>
    public interface ISimulationFilter
    {
        string AnalysisType { get; set; }
        string PhysicsType { get; set; }
        string SolverName { get; set; }
        int Location { get; set; }
    }

    public class SimulationFilter : ISimulationFilter
    {
        public string AnalysisType { get; set; }
        public string PhysicsType { get; set; }
        public string SolverName { get; set; }
        public int Location { get; set; }

        public override string ToString()
        {
            return AnalysisType + "/" + PhysicsType + "/" + SolverName + "/" + Location;
        }
    }

    /// <summary>
    /// The analyses that Mechanical offers
    /// </summary>
    public class SimulationFilterCollection : AnsColl<ISimulationFilter>
    {
        public object AddSimulationFilter()
        {
            var filter = new SimulationFilter();
            Add(filter);
            return filter;
        }
    }
}

namespace Ansys.Common.Interop.ModelAssembly
{
    /// <summary>
    /// The files of a model assembly
    /// </summary>
    [Serializable]
    public class ModelAssemblyFileOptions
    {
        private readonly List<string> _databaseFiles = new List<string>();

        public List<string> DatabaseFiles
        {
            get { return _databaseFiles; }
        }
    }

    /// <summary>
    /// The options of a model assembly
    /// </summary>
    [Serializable]
    public class AssemblyOptions
    {
    }

    /// <summary>
    /// File options as they cross to Mechanical
    /// </summary>
    public class ModelAssemblyFileOptionsWrapper
    {
        public ModelAssemblyFileOptionsWrapper(ModelAssemblyFileOptions options)
        {
            Options = options;
        }

        public ModelAssemblyFileOptions Options { get; }
    }

    /// <summary>
    /// Assembly options as they cross to Mechanical
    /// </summary>
    public class AssemblyOptionsWrapper
    {
        public AssemblyOptionsWrapper(AssemblyOptions options)
        {
            Options = options;
        }

        public AssemblyOptions Options { get; }
    }
}
