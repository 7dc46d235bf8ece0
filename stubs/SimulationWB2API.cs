// Stand-in for ANSYS Mechanical's SimulationWB2API (the host, not rebuilt): a plain in-memory
// Mechanical that writes each call to its Journal and answers from what it was given.
// Every licence call refuses, always.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Ans.Meshing.RemoteItf;
using Ansys.Common.Interop.AnsCoreObjects;
using Ansys.Common.Interop.AnsStdObjects;
using Ansys.Common.Interop.DSObjects;
using Ansys.Common.Interop.DSObjectTypes;
using Ansys.Common.Interop.DSPartMgr;
using Ansys.Common.Interop.DSWBApplet;
using Ansys.Common.Interop.ModelAssembly;
using Ansys.Common.Interop.SimulationFilters;

namespace Ansys.Common.Interop.SimulationUIHandlers
{
    /// <summary>
    /// Mechanical's API, in memory
    /// </summary>
    public class SimulationWB2API : ISimulationWB2API, ISimulationWB2APIQuery, IWBErrorInfo
    {
        private const int _errorCode_E_FAIL = unchecked((int)0x80004005);
        private const int _errorCode_E_ABORT = unchecked((int)0x80004004);
        private const string _noLicence = "No licence is available.";

        /// <summary>
        /// A model, kept by the prototype id of its system
        /// </summary>
        private class Model
        {
            public int Id;
            public int MeshId;
            public string File;
            public CellState State;
        }

        private readonly DSAppObject _app;
        private readonly Dictionary<int, Model> _models = new Dictionary<int, Model>();
        private readonly Dictionary<string, object> _globalPreferences = new Dictionary<string, object>();
        private int _lastId;
        private string _database;
        private string _meshGenerationError = string.Empty;
        private bool _stopRequested;
        private bool _assembled;

        public SimulationWB2API(DSAppObject app)
        {
            _app = app;
        }

        /// <summary>
        /// Every call received, with its arguments
        /// </summary>
        public List<string> Journal { get; } = new List<string>();

        /// <summary>
        /// The host's parameters
        /// </summary>
        public List<AnsCreateParameterEventArgs> Parameters { get; } = new List<AnsCreateParameterEventArgs>();

        /// <summary>
        /// The legacy databases by file: 29 values a system, as SplitDatabase answers them
        /// </summary>
        public Dictionary<string, IAnsVARIANTColl> LegacyDatabases { get; } = new Dictionary<string, IAnsVARIANTColl>();

        public string LastError { get; private set; } = string.Empty;

        public bool AreAllStateEventsSynchronous
        {
            // This stub only journals the value and always fires its processing-state events
            // synchronously, inside the call that causes them, whereas Mechanical takes the
            // setting into account.
            set { Log("AreAllStateEventsSynchronous", value); }
        }

        #region Journal and errors

        /// <summary>
        /// Writes a call with its arguments to the journal
        /// </summary>
        internal void Log(string call, params object[] args)
        {
            Journal.Add(call + "(" + string.Join(", ", args.Select(Format)) + ")");
        }

        private static string Format(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is IEnumerable items && !(arg is string))
            {
                return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
            }
            return arg.ToString();
        }

        /// <summary>
        /// Journals a call that changes the database
        /// </summary>
        private void Change(string call, params object[] args)
        {
            Log(call, args);
            _app.Modified = true;
        }

        /// <summary>
        /// Sets the last error and gives the COM failure to throw
        /// </summary>
        private COMException Fail(string message, int errorCode = _errorCode_E_FAIL)
        {
            LastError = message;
            return new COMException(message, errorCode);
        }

        /// <summary>
        /// Journals a licence call and gives its refusal to throw
        /// </summary>
        internal COMException Refuse(string call, params object[] args)
        {
            Log(call, args);
            return Fail(_noLicence);
        }

        private void RequireFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw Fail("File not found: " + fileName);
            }
        }

        private void Write(string fileName)
        {
            try
            {
                // Every file this stub writes (database, mesh, export or assembly output) holds
                // only the journal's lines, not the data Mechanical writes. An IOException becomes
                // a COMException with E_FAIL, and its message goes into LastError.
                File.WriteAllLines(fileName, Journal);
            }
            catch (IOException e)
            {
                throw Fail(e.Message);
            }
        }

        #endregion

        #region Models

        /// <summary>
        /// The model of a system, created when new; marked dirty
        /// </summary>
        private Model Attached(int prototypeId)
        {
            Model model;
            if (!_models.TryGetValue(prototypeId, out model))
            {
                model = new Model { Id = ++_lastId };
                _models[prototypeId] = model;
            }
            model.State = CellState.csDirty;
            return model;
        }

        private Model ModelById(int modelId)
        {
            return _models.Values.FirstOrDefault(m => m.Id == modelId) ?? throw Fail("Unknown model: " + modelId);
        }

        /// <summary>
        /// Fires the processing-state events around a piece of work; true when it succeeded
        /// </summary>
        private bool Process(DSProcessingStateType type, object sender, Func<bool> work)
        {
            _app.OnProcessingStateStarted.Invoke(sender, new AnsProcessingStateEventArgs(type, DSProcessingOutcome.Succeeded));
            bool succeeded = work();
            _app.OnProcessingStateFinished.Invoke(sender, new AnsProcessingStateEventArgs(type,
                succeeded ? DSProcessingOutcome.Succeeded : DSProcessingOutcome.Failed));
            return succeeded;
        }

        public int AttachGeometry(string piName, string fileName, int prototypeId, bool allowMeshing, bool refresh,
            ModelAssemblyFileOptionsWrapper modelAssemblyFileOptions, ref bool breakAssoc)
        {
            Change("AttachGeometry", piName, fileName, prototypeId, allowMeshing, refresh, modelAssemblyFileOptions?.Options.DatabaseFiles);
            RequireFile(fileName);
            bool known = _models.ContainsKey(prototypeId);
            Model model = Attached(prototypeId);
            breakAssoc = known && model.File != fileName;
            model.File = fileName;
            return model.Id;
        }

        public int AttachMesh(string fileName, int prototypeId, bool validForMeshing)
        {
            Change("AttachMesh", fileName, prototypeId, validForMeshing);
            RequireFile(fileName);
            Model model = Attached(prototypeId);
            model.MeshId = ++_lastId;
            return model.MeshId;
        }

        public int AttachPartManager(string piName, IPmPartMgr partMgr, int prototypeId)
        {
            Change("AttachPartManager", piName, prototypeId);
            return Attached(prototypeId).Id;
        }

        public int AttachAssemblyMesh(IAssemblyMesh assemblyMesh, int prototypeId, bool validForMeshing)
        {
            Change("AttachAssemblyMesh", prototypeId, validForMeshing);
            Model model = Attached(prototypeId);
            model.MeshId = ++_lastId;
            _assembled = true;
            return model.Id;
        }

        public int GetModelID(int prototypeId)
        {
            Log("GetModelID", prototypeId);
            Model model;
            if (!_models.TryGetValue(prototypeId, out model))
            {
                throw Fail("Unknown system: " + prototypeId);
            }
            return model.Id;
        }

        public int GetMeshID(int modelId)
        {
            Log("GetMeshID", modelId);
            Model model = ModelById(modelId);
            if (model.MeshId == 0)
            {
                throw Fail("Model " + modelId + " has no mesh.");
            }
            return model.MeshId;
        }

        public int GetCellState(int cellType, int idSystem)
        {
            Log("GetCellState", cellType, idSystem);
            Model model;
            return (int)(_models.TryGetValue(idSystem, out model) ? model.State : CellState.csUnknown);
        }

        /// <summary>
        /// Loads the model: fails when its geometry file is gone, aborts when stopped meanwhile
        /// </summary>
        public void UpdateModel(int modelId)
        {
            Change("UpdateModel", modelId);
            Model model = ModelById(modelId);
            _stopRequested = false;
            _meshGenerationError = string.Empty;
            bool succeeded = Process(DSProcessingStateType.OBJECT_LOAD, new DSHierarchyObject((uint)modelId, (uint)DSCLSID.DS_MODEL), () =>
            {
                // Loading in this stub only checks that the attached geometry file still exists;
                // no geometry is read and no mesh is generated, as Mechanical's update does.
                if (model.File != null && !File.Exists(model.File))
                {
                    _meshGenerationError = "File not found: " + model.File;
                    return false;
                }
                return !_stopRequested;
            });
            if (_stopRequested)
            {
                throw Fail("The update was stopped.", _errorCode_E_ABORT);
            }
            if (succeeded)
            {
                model.State = CellState.csUpdated;
            }
        }

        public void StopProcessing()
        {
            Log("StopProcessing");
            _stopRequested = true;
        }

        public string GetMeshGenerationErrorString(string entityType)
        {
            Log("GetMeshGenerationErrorString", entityType);
            return _meshGenerationError;
        }

        public void UpdateCADFilePath(string filePath, string plugInName)
        {
            Change("UpdateCADFilePath", filePath, plugInName);
            foreach (Model model in _models.Values)
            {
                model.File = filePath;
                model.State = CellState.csRefresh;
            }
        }

        public string WriteMeshFile(string workingDirectory, string type, string fileName, int id)
        {
            Log("WriteMeshFile", workingDirectory, type, fileName, id);
            // This stub ignores fileName and builds the path from type and the model id. For
            // example, type "mesh" with model 2 gives mesh2.msh under workingDirectory, and that
            // file holds the journal, not a mesh as Mechanical writes.
            string meshFile = Path.Combine(workingDirectory, type + ModelById(id).Id + ".msh");
            Write(meshFile);
            return meshFile;
        }

        public void ViewGeometry(int modelId)
        {
            Log("ViewGeometry", modelId);
        }

        public void ResetModelParameters(int modelId)
        {
            Change("ResetModelParameters", modelId);
        }

        public void CleanModel(int modelId)
        {
            Change("CleanModel", modelId);
        }

        public void SetModelDirectory(int modelId, string directory)
        {
            Change("SetModelDirectory", modelId, directory);
        }

        public void SetScratchSolutionDirectory(int modelId, string directory)
        {
            Change("SetScratchSolutionDirectory", modelId, directory);
        }

        public void SetSystemCaptionInModel(int modelId, string caption)
        {
            Change("SetSystemCaptionInModel", modelId, caption);
        }

        public void SetDesignpointUpdate(int modelId, bool isDesignpointUpdate)
        {
            Log("SetDesignpointUpdate", modelId, isDesignpointUpdate);
        }

        #endregion

        #region Database

        public void OpenDSDB(string projectDirectory, string projectName, string fileName, string caption)
        {
            Log("OpenDSDB", projectDirectory, projectName, fileName, caption);
            RequireFile(fileName);
            Process(DSProcessingStateType.APPLICATION_LOAD, null, () =>
            {
                _database = fileName;
                _app.Modified = false;
                return true;
            });
        }

        public bool IsDSDBOpen(string fileName)
        {
            Log("IsDSDBOpen", fileName);
            return _database != null && Path.GetFullPath(_database) == Path.GetFullPath(fileName);
        }

        public void SaveDSDB(string fileName, string projectDirectory, string projectName)
        {
            Log("SaveDSDB", fileName, projectDirectory, projectName);
            Save(fileName);
            _database = fileName;
        }

        public void SaveDSDBAs(string fileName)
        {
            Log("SaveDSDBAs", fileName);
            Save(fileName);
        }

        private void Save(string fileName)
        {
            Write(fileName);
            _app.Modified = false;
        }

        public void CloseDSDB()
        {
            Log("CloseDSDB");
            _database = null;
        }

        public void SetProjectSaved()
        {
            Log("SetProjectSaved");
            _app.Modified = false;
        }

        /// <summary>
        /// Writes a clean copy of the open database; answers the parameters of the kept environment
        /// </summary>
        public ExportDBResult ExportDB(ExportDBArgs args)
        {
            Log("ExportDB", args.FilePath, args.ModelDirectory, args.ProjectDirectory, args.EnvironmentIdToKeep, args.CleanSetup);
            if (_database == null)
            {
                throw Fail("No database is open.");
            }
            // This stub only journals ModelDirectory, ProjectDirectory and CleanSetup, and the
            // file it writes holds the journal rather than a database as Mechanical exports.
            Write(args.FilePath);
            return new ExportDBResult { CreateParameterArgsCollection = ParametersOf(args.EnvironmentIdToKeep) };
        }

        public IAnsVARIANTColl SplitDatabase(string workingDirectory, string filePath, bool keepOriginal, string systemName)
        {
            Log("SplitDatabase", workingDirectory, filePath, keepOriginal, systemName);
            IAnsVARIANTColl systems;
            // This stub never reads filePath; it answers only what a caller put into
            // LegacyDatabases under that exact path string, and it ignores workingDirectory,
            // keepOriginal and systemName, whereas Mechanical splits the database file itself.
            if (!LegacyDatabases.TryGetValue(filePath, out systems))
            {
                throw Fail("Not a legacy database: " + filePath);
            }
            return systems;
        }

        #endregion

        #region Model assembly

        public bool PrepareDatabaseForModelAssembly(string databaseFile)
        {
            Log("PrepareDatabaseForModelAssembly", databaseFile);
            RequireFile(databaseFile);
            return true;
        }

        public bool AssembleDatabases(ModelAssemblyFileOptionsWrapper modelAssemblyFileOptions, AssemblyOptionsWrapper options)
        {
            Change("AssembleDatabases", modelAssemblyFileOptions.Options.DatabaseFiles);
            // This stub only checks that each listed file exists and merges nothing, yet from here
            // on GetAssemblyMesh answers true, whereas Mechanical actually assembles the
            // databases.
            modelAssemblyFileOptions.Options.DatabaseFiles.ForEach(RequireFile);
            _assembled = true;
            return true;
        }

        public bool GetAssemblyMesh()
        {
            Log("GetAssemblyMesh");
            return _assembled;
        }

        public void GenerateModelAssemblyOutput(string geometryFile, string meshFile)
        {
            Log("GenerateModelAssemblyOutput", geometryFile, meshFile);
            Write(geometryFile);
            Write(meshFile);
        }

        public void UpdateModelAssemblyDataCellIds(IAnsBSTRColl componentIds, IAnsBSTRColl displayTexts,
            IAnsBSTRColl containerIds, IAnsBSTRColl referenceLocations, int nameType)
        {
            Change("UpdateModelAssemblyDataCellIds", componentIds, displayTexts, containerIds, referenceLocations, nameType);
        }

        public void ExportGeometryASM(string pmdbFileName)
        {
            Log("ExportGeometryASM", pmdbFileName);
            Write(pmdbFileName);
        }

        public void ExportMeshASM(string acmoFileName)
        {
            Log("ExportMeshASM", acmoFileName);
            Write(acmoFileName);
        }

        public void ExportJournalASM(string wbjnFileName)
        {
            Log("ExportJournalASM", wbjnFileName);
            Write(wbjnFileName);
        }

        #endregion

        #region Parameters

        private AnsCreateParameterEventArgs Parameter(string paramId)
        {
            return Parameters.Find(p => p.ParamId == paramId);
        }

        /// <summary>
        /// The parameters of an environment
        /// </summary>
        private IAnsVARIANTColl ParametersOf(int envId)
        {
            var parameters = new AnsVARIANTColl();
            Parameters.Where(p => p.FolderDSId == envId).ToList().ForEach(parameters.Add);
            return parameters;
        }

        public bool ChangeParameterValues(int modelId, IAnsBSTRColl paramIds, IAnsVARIANTColl paramValues)
        {
            Change("ChangeParameterValues", modelId, paramIds, paramValues);
            for (uint i = 1; i <= paramIds.Count; i++)
            {
                AnsCreateParameterEventArgs parameter = Parameter(paramIds[i]);
                if (parameter == null)
                {
                    return false;
                }
                parameter.Value = paramValues[i];
            }
            return true;
        }

        public IAnsBSTRColl GetParameterUnits(int modelId, IAnsBSTRColl paramIds)
        {
            Log("GetParameterUnits", modelId, paramIds);
            var units = new AnsBSTRColl();
            foreach (string paramId in paramIds)
            {
                units.Add(Parameter(paramId)?.UnitString ?? string.Empty);
            }
            return units;
        }

        public bool HasCADParameter(int modelId, IAnsBSTRColl paramIds)
        {
            Log("HasCADParameter", modelId, paramIds);
            return paramIds.Any(paramId => Parameter(paramId) != null);
        }

        public IAnsVARIANTColl FilterParameterSet(int envId, bool includeModelParameters)
        {
            Log("FilterParameterSet", envId, includeModelParameters);
            return ParametersOf(envId);
        }

        public int GetSimulationParametersCount()
        {
            Log("GetSimulationParametersCount");
            return Parameters.Count;
        }

        public void ExtractParameters(int modelId)
        {
            Log("ExtractParameters", modelId);
        }

        public void UpdateCADParametersFromCAD(int modelId)
        {
            Change("UpdateCADParametersFromCAD", modelId);
        }

        public void UpdateGeometryUsingSimulationParameters(int modelId, bool refreshFromDisk, string geometryFileName)
        {
            Change("UpdateGeometryUsingSimulationParameters", modelId, refreshFromDisk, geometryFileName);
        }

        public void SetParameterVisibility(bool isVisible)
        {
            Log("SetParameterVisibility", isVisible);
        }

        #endregion

        #region Preferences, scripts and analyses

        /// <summary>
        /// Keeps the global preferences: a collection of (name, value) collections
        /// </summary>
        public void UpdateGlobalPreferences(IAnsVARIANTColl preferences)
        {
            Log("UpdateGlobalPreferences", preferences);
            foreach (IAnsVARIANTColl preference in preferences)
            {
                _globalPreferences[(string)preference[1]] = preference[2];
            }
        }

        public void UpdateGeometryPreferences(IAnsVARIANTColl preferences)
        {
            Log("UpdateGeometryPreferences", preferences);
        }

        public void LoadPreferences()
        {
            Log("LoadPreferences");
        }

        /// <summary>
        /// The global preference "SolverSetting", 0 when unset
        /// </summary>
        public int GetMeshingSolverSetting()
        {
            Log("GetMeshingSolverSetting");
            object solverSetting;
            return _globalPreferences.TryGetValue("SolverSetting", out solverSetting) ? Convert.ToInt32(solverSetting) : 0;
        }

        public void RunScript(string fileName)
        {
            // RunScript and RunPythonScript only journal their arguments in this stub, so no
            // script is run, whereas Mechanical executes the script.
            Log("RunScript", fileName);
        }

        public void RunPythonScript(string command, string fileName)
        {
            Log("RunPythonScript", command, fileName);
        }

        public void FilterAnalysis(SimulationFilterCollection filters)
        {
            Log("FilterAnalysis", filters);
        }

        public void ChangeObjectCellID(int objectId, string newCellId)
        {
            Change("ChangeObjectCellID", objectId, newCellId);
        }

        public void DeleteImportedLoadsById(string bsId, int envId)
        {
            Change("DeleteImportedLoadsById", bsId, envId);
        }

        #endregion

        #region Licensing

        public void VerifyLicensingState(int envId)
        {
            // Every licence check in this stub throws a COMException with E_FAIL and puts "No
            // licence is available." into LastError, whereas Mechanical succeeds when a licence
            // can be checked out.
            throw Refuse("VerifyLicensingState", envId);
        }

        public void CheckoutDefaultLicense(string licenseCapabilityList, string context, string description)
        {
            throw Refuse("CheckoutDefaultLicense", licenseCapabilityList, context, description);
        }

        /// <summary>
        /// Records that no ACLE licence is available
        /// </summary>
        public void CheckIfAcleIsAvailable()
        {
            Log("CheckIfAcleIsAvailable");
            LastError = _noLicence;
        }

        public void ReleaseLicense()
        {
            Log("ReleaseLicense");
        }

        #endregion

        #region Editor and add-ins

        public void ActivateWB(bool activate)
        {
            Log("ActivateWB", activate);
        }

        public void ChangeEditorEnabledState(bool enabled)
        {
            Log("ChangeEditorEnabledState", enabled);
        }

        public void HideApplicationWindow()
        {
            Log("HideApplicationWindow");
        }

        public void InitializeAddins()
        {
            Log("InitializeAddins");
        }

        public void CleanAddins()
        {
            Log("CleanAddins");
        }

        #endregion
    }
}
