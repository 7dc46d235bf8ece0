/*
 * Drives MeshingHelper against the WB object graph from the stubs folder. xUnit builds a fresh
 * instance for each test, so every test gets its own WB, helper, callback counter and temporary
 * directory. The constructor joins the helper to WB, and Dispose removes the directory. Almost
 * every assertion reads Mechanical's Journal, the list of call strings, so each expected string
 * fixes both the order of calls and how their arguments are formatted. Events are raised by
 * invoking the AnsDelegate objects directly: the menu listener's command events, or the
 * application's processing-state events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Ans.Meshing.AddinHandler;
using Ans.Meshing.RemoteItf;
using Ans.ModelConverter.RemoteLib;
using Ansys.Common.Interop.AnsCoreObjects;
using Ansys.Common.Interop.AnsCoreUtils;
using Ansys.Common.Interop.AnsStdObjects;
using Ansys.Common.Interop.AnsysWB;
using Ansys.Common.Interop.DSGUIState;
using Ansys.Common.Interop.DSObjects;
using Ansys.Common.Interop.DSPartMgr;
using Ansys.Common.Interop.DSWBApplet;
using Ansys.Common.Interop.ModelAssembly;
using Ansys.Common.Interop.WBGUIDriver;
using Ansys.Core.Commands;
using Xunit;

namespace Ans.Meshing.RemoteLib.Tests
{
    /// <summary>
    /// MeshingHelper joined to the stand-in Workbench as the add-in joins it
    /// </summary>
    public class MeshingHelperTests : IDisposable
    {
        private readonly WB _wb = new WB();
        private readonly MeshingHelper _helper = new MeshingHelper();
        private readonly string _directory = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// Only a function pointer reaches Mechanical, and the garbage collector cannot see it.
        /// Each handler delegate is held here for the life of the test so that the pointer does not
        /// outlive its delegate.
        /// </summary>
        private readonly List<AnsDelegateFunc> _handlers = new List<AnsDelegateFunc>();
        /// <summary>
        /// Counts the calls of the callback given to Initialize; the first test expects exactly one
        /// once remoting and the event handlers are set up.
        /// </summary>
        private int _callbacks;

        public MeshingHelperTests()
        {
            _helper.Initialize(_wb, () => _callbacks++);
        }

        public void Dispose()
        {
            // Recursive delete, because tests leave databases, mesh files and model-assembly
            // outputs in the directory.
            Directory.Delete(_directory, true);
        }

        private List<string> Journal
        {
            // Shared by every call in a test, so whole-list assertions also pin down calls made
            // earlier in that test, including the attach calls.
            get { return _wb.Mechanical.Journal; }
        }

        private MenuListener MenuListener
        {
            // Reaches the menu listener through two interface casts: the application's GUIState as
            // IDSGUIState, then its GUIDriver object as IWBGUIDriver. A cast fails at run time if
            // either object stops implementing its interface.
            get { return ((IWBGUIDriver)((IDSGUIState)_wb.Application.GUIState).GUIDriver).MenuListener; }
        }

        private string NewFile(string name)
        {
            // The file's own name is written as its content so that it exists on disk; the tests
            // rely on existence alone, for example to trigger "File not found" after a delete.
            string path = Path.Combine(_directory, name);
            File.WriteAllText(path, name);
            return path;
        }

        private int AttachGeometry(string fileName, int prototypeId)
        {
            // Always passes true as the fourth argument and no file options, and discards the
            // association flag; the journal shows this call as "AttachGeometry(CAD, path, id,
            // True, True, null)".
            return _helper.AttachToGeometry("CAD", fileName, prototypeId, true, null, out _);
        }

        /// <summary>
        /// Fires a Mechanical processing-state event for an object load of the given class
        /// </summary>
        private static void FireObjectLoad(AnsDelegate processingStateEvent, DSCLSID clsid)
        {
            // The sender is a hierarchy object with id 1 whose class is given by clsid cast to
            // uint, so the test chooses which kind of object is loading. (DSCLSID)99 does not make
            // the helper busy, while DS_CAD_PARAMETER_SET does.
            processingStateEvent.Invoke(new DSHierarchyObject(1, (uint)clsid),
                new AnsProcessingStateEventArgs(DSProcessingStateType.OBJECT_LOAD, DSProcessingOutcome.Succeeded));
        }

        /// <summary>
        /// Runs the action whenever Mechanical fires the event
        /// </summary>
        private void OnMechanicalEvent(AnsDelegate mechanicalEvent, Action action)
        {
            // Returns 0 after running the action. An exception thrown inside the action escapes
            // into the event invocation, which is why the busy test catches inside the action.
            AnsDelegateFunc handler = (sender, args) =>
            {
                action();
                return 0;
            };
            // Added to the list before its pointer is registered, so the delegate is already held
            // before Mechanical can call it.
            _handlers.Add(handler);
            mechanicalEvent.AddCFncPtr(Marshal.GetFunctionPointerForDelegate(handler));
        }

        [Fact]
        public void Connect_RunsTheCallbackThroughTheUIQueue_AndTerminateUnhooksTheEvents()
        {
            // The helper's callback reaches the UI queue, and AnsUIWorkItemQueue here invokes each
            // work item at once, so the count is already 1 with no waiting.
            _helper.WaitForRemotingInitialization();
            _helper.InitializeApplicationEventHandlers();
            Assert.Equal(1, _callbacks);

            _helper.Terminate();
            // Before Terminate, a command start or a parameter-set load would make the next busy
            // check throw. The check passes here, and Terminate is the only journaled call, which
            // together show that Terminate unhooked both event sources.
            MenuListener.OnBeforeCommand.Invoke(null, null);
            FireObjectLoad(_wb.Application.OnProcessingStateStarted, DSCLSID.DS_MODEL);
            _helper.ThrowBusyExceptionIfMechanicalEditorBusy();
            Assert.Equal(new[] { "Terminate()" }, Journal);
            _helper.Close();
        }

        [Fact]
        public void BusyEditor_RefusesCallsDuringACommandOrAModelLoad_UnlessAllowed()
        {
            // A command has started, so the helper is busy: GetAssemblyMesh throws and is not
            // journaled, while ActivateWB and InitializeAddins still run and are journaled.
            MenuListener.OnBeforeCommand.Invoke(null, null);
            Assert.Throws<ApplicationBusyException>(() => _helper.GetAssemblyMesh());
            _helper.ActivateWB();
            _helper.InitializeAddins();
            MenuListener.OnAfterCommand.Invoke(null, null);
            // Once the command has ended, the same call goes through and returns false, because no
            // assembly mesh has been attached.
            Assert.False(_helper.GetAssemblyMesh());

            // A load of an unrecognised class id leaves the helper idle.
            FireObjectLoad(_wb.Application.OnProcessingStateStarted, (DSCLSID)99);
            _helper.ThrowBusyExceptionIfMechanicalEditorBusy();
            // A parameter-set load keeps the helper busy from its started event until its finished
            // event.
            FireObjectLoad(_wb.Application.OnProcessingStateStarted, DSCLSID.DS_CAD_PARAMETER_SET);
            Assert.Throws<ApplicationBusyException>(() => _helper.ThrowBusyExceptionIfMechanicalEditorBusy());
            // Allowing busy calls suppresses the exception. It is reset before the finished event
            // so that the last check shows that the finished event, and not the flag, cleared the
            // busy state.
            _helper.SetAllowBusyAPICall(true);
            _helper.ThrowBusyExceptionIfMechanicalEditorBusy();
            _helper.SetAllowBusyAPICall(false);
            FireObjectLoad(_wb.Application.OnProcessingStateFinished, DSCLSID.DS_CAD_PARAMETER_SET);
            _helper.ThrowBusyExceptionIfMechanicalEditorBusy();
            // Busy checks are not journaled, and neither is the GetAssemblyMesh call that threw.
            Assert.Equal(new[] { "ActivateWB(False)", "InitializeAddins()", "GetAssemblyMesh()" }, Journal);
        }

        [Fact]
        public void CallFromInsideAnotherCall_ThrowsBusyNamingTheRunningOperation()
        {
            int modelId = AttachGeometry(NewFile("part.x_t"), 1);
            string message = null;
            // Runs on the processing-finished event, which fires while UpdateModel is still
            // executing, so GetModelId is a nested call. If the handler never ran, message would
            // stay null and the assertion below would fail.
            OnMechanicalEvent(_wb.Application.OnProcessingStateFinished, () =>
            {
                try
                {
                    _helper.GetModelId(1);
                }
                catch (ApplicationBusyException e)
                {
                    message = e.Message;
                }
            });

            Assert.Equal(CellUpdateStatus.usSucceeded, _helper.UpdateModel(modelId));
            // The busy message names the outer operation still running.
            Assert.Equal("The application is busy: UpdateModel", message);
            // After UpdateModel returns, the same lookup succeeds and maps system 1 back to the
            // model attached for it.
            Assert.Equal(modelId, _helper.GetModelId(1));
        }

        [Fact]
        public void AcleCheckWhileBusy_IsQueuedOnce_AndRunsWhenTheCommandEnds()
        {
            MenuListener.OnBeforeCommand.Invoke(null, null);
            // Two checks during a command are deferred and not journaled.
            _helper.CheckIfAcleIsAvailable();
            _helper.CheckIfAcleIsAvailable();
            Assert.Empty(Journal);

            MenuListener.OnAfterCommand.Invoke(null, null);
            // When the command ends, the deferred check runs once, so duplicate requests collapse
            // into one.
            Assert.Equal(new[] { "CheckIfAcleIsAvailable()" }, Journal);
        }

        [Fact]
        public void Licensing_EveryLicenceCallRefuses()
        {
            // Only one doInterfaceExists entry is journaled for these two queries, and both answer
            // false.
            Assert.False(_helper.MechanicalEditorHasLicense());
            Assert.False(_helper.AllMechanicalEditorObjectsLicensed());
            // Assert.Throws matches the exact type, so the refusal must be a plain Exception and
            // not a subclass.
            Assert.Equal("No licence is available.", Assert.Throws<Exception>(() => _helper.VerifyLicensingState(3)).Message);
            Assert.Equal("No licence is available.", Assert.Throws<Exception>(() => _helper.CheckoutDefaultLicense("meba")).Message);
            _helper.CheckIfAcleIsAvailable();
            _helper.ReleaseLicense();
            // The checkout is journaled with two trailing empty arguments besides "meba". With no
            // command running, the availability check runs at once.
            Assert.Equal(new[] { "doInterfaceExists()", "VerifyLicensingState(3)", "CheckoutDefaultLicense(meba, , )",
                "CheckIfAcleIsAvailable()", "ReleaseLicense()" }, Journal);
        }

        [Fact]
        public void AttachGeometryAndMesh_KeepTheModelOfTheSystem()
        {
            string geometry = NewFile("part.x_t");
            string moved = NewFile("moved.x_t");
            string database = NewFile("a.mechdb");
            var fileOptions = new ModelAssemblyFileOptions();
            fileOptions.DatabaseFiles.Add(database);
            bool breakAssoc;

            // The first attach of system 7 passes false and reports no broken association; the
            // journal shows the extra True the helper adds after that flag.
            int modelId = _helper.AttachToGeometry("CAD", geometry, 7, false, null, out breakAssoc);
            Assert.False(breakAssoc);
            // Re-attaching system 7 to a different file with database options returns the same
            // model id and reports the association as broken; the options appear in the journal as
            // a bracketed list of database paths.
            Assert.Equal(modelId, _helper.AttachToGeometry("CAD", moved, 7, true, fileOptions, out breakAssoc));
            Assert.True(breakAssoc);
            int meshId = _helper.AttachMesh(NewFile("part.msh"), 7);
            // The mesh attached for system 7 becomes the mesh of that system's model.
            Assert.Equal(meshId, _helper.GetMeshId(modelId));
            string missing = Path.Combine(_directory, "missing.msh");
            // A missing mesh file throws with its full path in the message.
            Assert.Equal("File not found: " + missing, Assert.Throws<Exception>(() => _helper.AttachMesh(missing, 7)).Message);

            // A part manager attached for system 8 gets its own model.
            Assert.NotEqual(modelId, _helper.AttachPartManager("PMDB", new PmPartMgr(), 8));
            // Stays false until an assembly mesh is attached.
            Assert.False(_helper.GetAssemblyMesh());
            _helper.AttachAssemblyMesh(new AssemblyMesh(), 9, true);
            Assert.True(_helper.GetAssemblyMesh());

            _helper.ViewGeometry(modelId);
            _helper.UpdateCADFilePath(geometry, "CAD");
            _helper.SetSystemCaptionInModel(modelId, "Mesh");
            // After these calls the test expects system 7's cell to need a refresh.
            Assert.Equal(WB2CellState.csRefresh, _helper.GetCellState(0, 7));
            Assert.Contains("AttachGeometry(CAD, " + geometry + ", 7, False, True, null)", Journal);
            Assert.Contains("AttachGeometry(CAD, " + moved + ", 7, True, True, [" + database + "])", Journal);
            Assert.Contains("ViewGeometry(" + modelId + ")", Journal);
            Assert.Contains("UpdateCADFilePath(" + geometry + ", CAD)", Journal);
            Assert.Contains("SetSystemCaptionInModel(" + modelId + ", Mesh)", Journal);
        }

        [Fact]
        public void UpdateModel_SucceedsFailsWhenTheGeometryIsGone_AndTheCellStateFollows()
        {
            string geometry = NewFile("part.x_t");
            int modelId = AttachGeometry(geometry, 1);
            Assert.Equal(modelId, _helper.GetModelId(1));
            // A freshly attached model is dirty. Updating makes it updated, and a system with no
            // model reports unknown.
            Assert.Equal(WB2CellState.csDirty, _helper.GetCellState(0, 1));
            Assert.Equal(CellUpdateStatus.usSucceeded, _helper.UpdateModel(modelId));
            Assert.Equal(WB2CellState.csUpdated, _helper.GetCellState(0, 1));
            Assert.Equal(WB2CellState.csUnknown, _helper.GetCellState(0, 2));

            File.Delete(geometry);
            _helper.ResetModelParameters(modelId);
            // A missing geometry file makes the update fail with a status, not an exception, and
            // its message is then given as the meshing error string.
            Assert.Equal(CellUpdateStatus.usFailed, _helper.UpdateModel(modelId));
            Assert.Equal("File not found: " + geometry, _helper.GetMeshGenerationErrorString("Mesh"));
            NewFile("part.x_t");
            // Recreating the file is enough for the same model to update again.
            Assert.Equal(CellUpdateStatus.usSucceeded, _helper.UpdateModel(modelId));

            _helper.CleanModel(modelId);
            // With no preferences set, the solver setting is 0. GetMeshingSolverSetting is
            // journaled in the preferences test, but here the assertions only check membership.
            Assert.Equal(0, _helper.GetMeshingSolverSetting());
            Assert.Contains("ResetModelParameters(" + modelId + ")", Journal);
            Assert.Contains("CleanModel(" + modelId + ")", Journal);
        }

        [Fact]
        public void StopProcessingDuringUpdate_GivesSimulationCancelException()
        {
            int modelId = AttachGeometry(NewFile("part.x_t"), 1);
            // StopProcessing is called from inside the update, as soon as processing starts.
            OnMechanicalEvent(_wb.Application.OnProcessingStateStarted, () => _helper.StopProcessing());

            // A stopped update surfaces as SimulationCancelException, and the cell stays dirty
            // rather than becoming updated or failed.
            Assert.Throws<SimulationCancelException>(() => _helper.UpdateModel(modelId));
            Assert.Equal(WB2CellState.csDirty, _helper.GetCellState(0, 1));
            Assert.Contains("StopProcessing()", Journal);
        }

        [Fact]
        public void MeshFilesAndDirectories()
        {
            int modelId = AttachGeometry(NewFile("part.x_t"), 1);
            // The returned path must name a file that now exists; the journal records an empty
            // third argument between the mesh name and the model id.
            string meshFile = _helper.WriteMeshFile(_directory, "Global", modelId);
            Assert.True(File.Exists(meshFile));
            _helper.SetModelDirectory(modelId, _directory);
            _helper.SetScratchSolutionDirectory(modelId, _directory);
            _helper.SetDesignpointUpdate(modelId, true);
            Assert.Equal(new[]
            {
                "WriteMeshFile(" + _directory + ", Global, , " + modelId + ")",
                "SetModelDirectory(" + modelId + ", " + _directory + ")",
                "SetScratchSolutionDirectory(" + modelId + ", " + _directory + ")",
                "SetDesignpointUpdate(" + modelId + ", True)"
            }, Journal.Skip(1));
        }

        [Fact]
        public void Database_OpensSavesClosesAndTracksChanges()
        {
            string database = Path.Combine(_directory, "model.mechdb");
            // Opening a file that does not exist throws; an empty file is enough to open.
            Assert.Equal("File not found: " + database, Assert.Throws<Exception>(() => _helper.OpenDSDB(database)).Message);
            File.WriteAllText(database, string.Empty);

            _helper.OpenDSDB(database);
            Assert.True(_helper.IsDSDBOpen(database));
            // Modified is false right after opening, true after attaching geometry, and cleared
            // both by saving and by SetProjectSaved.
            Assert.False(_helper.IsMechanicalDatabaseModified());
            AttachGeometry(NewFile("part.x_t"), 1);
            Assert.True(_helper.IsMechanicalDatabaseModified());
            _helper.SaveDSDB(database);
            Assert.False(_helper.IsMechanicalDatabaseModified());
            _helper.CleanModel(1);
            _helper.SetProjectSaved();
            Assert.False(_helper.IsMechanicalDatabaseModified());

            string copy = Path.Combine(_directory, "copy.mechdb");
            _helper.SaveDSDBAs(copy);
            Assert.True(File.Exists(copy));
            _helper.CloseDSDB();
            Assert.False(_helper.IsDSDBOpen(database));
            // The open is journaled as the directory, the name without extension, the full path,
            // and the name again.
            Assert.Contains("OpenDSDB(" + _directory + ", model, " + database + ", model)", Journal);
            Assert.Contains("SaveDSDB(" + database + ", , )", Journal);
        }

        [Fact]
        public void ExportDB_CopiesTheDatabaseWithTheKeptEnvironmentsParameters_LastErrorOnFailure()
        {
            _wb.Mechanical.Parameters.Add(new AnsCreateParameterEventArgs { ParamId = "P1", FolderDSId = 5 });
            _wb.Mechanical.Parameters.Add(new AnsCreateParameterEventArgs { ParamId = "P2", FolderDSId = 6 });
            var exportDBArgs = new WB2ExportDBArgs
            {
                FilePath = Path.Combine(_directory, "clean.mechdb"),
                ModelDirectory = "model",
                ProjectDirectory = "project",
                EnvironmentIdToKeep = 5,
                CleanImportedLoads = true
            };
            // Exporting with no database open throws.
            Assert.Equal("No database is open.", Assert.Throws<Exception>(() => _helper.ExportDB(exportDBArgs)).Message);

            // Saving to a path is enough to give the helper an open database for the export.
            _helper.SaveDSDB(Path.Combine(_directory, "model.mechdb"));
            WB2ExportDBResult result = _helper.ExportDB(exportDBArgs);
            // Only parameters whose FolderDSId equals EnvironmentIdToKeep survive: folder 5 keeps
            // P1 and drops P2 in folder 6.
            Assert.Equal("P1", Assert.Single(result.ListCreateParameterArgs).id);
            Assert.True(File.Exists(exportDBArgs.FilePath));
            Assert.Equal("ExportDB(" + exportDBArgs.FilePath + ", model, project, 5, True)", Journal.Last());
        }

        [Fact]
        public void SplitDatabase_MapsAll29ValuesOfEachSystem()
        {
            Func<int, int, string> value = (system, index) => system + ":" + index;
            // One flat collection of 29 values per system, so two systems give 58 entries. Values
            // 0 to 19, except 16, are strings such as "1:3", system 1 index 3, which must land in
            // RunArgument.
            var systems = new AnsVARIANTColl();
            for (int system = 0; system < 2; system++)
            {
                for (int index = 0; index < 29; index++)
                {
                    if (index == 16 || index == 20)
                    {
                        // Index 16 is true only for system 0 and index 20 only for system 1, so a
                        // swapped boolean is caught.
                        systems.Add(index == 16 ? system == 0 : system == 1);
                    }
                    else if (index < 21)
                    {
                        systems.Add(value(system, index));
                    }
                    else
                    {
                        // Indexes 21 to 28 are two-element lists. Indexes 24 to 26 hold parameter
                        // event args, and every second element is an empty string, or null at
                        // index 27.
                        var list = new AnsVARIANTColl();
                        list.Add(index >= 24 && index <= 26
                            ? new AnsCreateParameterEventArgs { ParamId = value(system, index) }
                            : value(system, index));
                        list.Add(index == 27 ? null : string.Empty);
                        systems.Add(list);
                    }
                }
            }
            string legacyDatabase = NewFile("legacy.dsdb");
            _wb.Mechanical.LegacyDatabases[legacyDatabase] = systems;

            // Each expected list below holds one element, so the empty-string and null second
            // elements must not appear in the results.
            List<LegacyDSDBData> data = _helper.SplitDatabase(_directory, legacyDatabase);
            Assert.Equal(2, data.Count);
            for (int system = 0; system < 2; system++)
            {
                LegacyDSDBData d = data[system];
                // Property order matches index order, with index 16 skipped.
                Assert.Equal(Enumerable.Range(0, 20).Where(index => index != 16).Select(index => value(system, index)), new[]
                {
                    d.ModelPlugInName, d.UserPath, d.RunProgram, d.RunArgument, d.InputFileName, d.InputFormat,
                    d.OutputFileName, d.OutputFormat, d.MaterialFileName, d.MaterialFormat, d.ActiveScriptFileName,
                    d.ActiveArgumentFileName, d.DXImportType, d.DXImportFormat, d.ContactRegionsFileName,
                    d.ContactRegionsFormat, d.BodyInteractionScope, d.ResidualVectorFileName, d.ResidualVectorsFormat
                });
                Assert.Equal(system == 0, d.EnclosureStructure);
                Assert.Equal(system == 1, d.ResidualVectorsEnabled);
                Assert.Equal(new[] { value(system, 21) }, d.ModelPlugInPaths);
                Assert.Equal(new[] { value(system, 22) }, d.LoadContexts);
                Assert.Equal(new[] { value(system, 23) }, d.ContactRegions);
                Assert.Equal(value(system, 24), Assert.Single(d.ParameterList).id);
                Assert.Equal(value(system, 25), Assert.Single(d.OverideParameters).id);
                Assert.Equal(value(system, 26), Assert.Single(d.ResidualVectorParameters).id);
                Assert.Equal(new object[] { value(system, 27) }, d.ParameterValues);
                Assert.Equal(new[] { value(system, 28) }, d.EnclosureRegionsList);
            }
        }

        [Fact]
        public void ModelAssembly_AssemblesSilently_AndWritesItsOutputs()
        {
            string first = NewFile("a.mechdb");
            string second = NewFile("b.mechdb");
            var fileOptions = new ModelAssemblyFileOptions();
            fileOptions.DatabaseFiles.AddRange(new[] { first, second });
            var assemblyOptions = new AssemblyOptions();
            // Preparing and assembling also work as direct calls; the journal is then cleared so
            // that only the calls made by Assemble are compared.
            Assert.True(_helper.PrepareDatabaseForModelAssembly(first));
            Assert.True(_helper.AssembleDatabases(fileOptions, assemblyOptions));
            Journal.Clear();

            Assert.True(_helper.Assemble(ref fileOptions, ref assemblyOptions).Succeeded);
            // Assemble turns Silent on, prepares each database in list order, assembles them all,
            // and turns Silent off.
            Assert.Equal(new[] { "Silent(True)", "PrepareDatabaseForModelAssembly(" + first + ")",
                "PrepareDatabaseForModelAssembly(" + second + ")", "AssembleDatabases([" + first + ", " + second + "])",
                "Silent(False)" }, Journal);
            File.Delete(second);
            ModelAssemblyOutput output = _helper.Assemble(ref fileOptions, ref assemblyOptions);
            Assert.False(output.Succeeded);
            // With a database missing, Assemble reports failure in its output instead of throwing.
            Assert.Equal("File not found: " + second, output.ErrorMessage);
            // Silent is restored even when assembly fails.
            Assert.False(_wb.Silent);

            var outputs = new[] { "model.pmdb", "model.acmo", "model.pmdb2", "model.acmo2", "model.wbjn" }
                .Select(name => Path.Combine(_directory, name)).ToArray();
            _helper.GenerateModelAssemblyOutput(outputs[0], outputs[1]);
            _helper.ExportGeometryASM(outputs[2]);
            _helper.ExportMeshASM(outputs[3]);
            _helper.ExportJournalASM(outputs[4]);
            // Each export call must create the file it was given.
            Assert.All(outputs, output => Assert.True(File.Exists(output)));
            _helper.UpdateModelAssemblyDataCellIds(new Dictionary<string, string[]> { ["component"] = new[] { "container", "text", null } }, 1);
            // The single key and its entry [container, text, null] are journaled as the key list,
            // then the second elements, then the first elements, then an empty list.
            Assert.Equal("UpdateModelAssemblyDataCellIds([component], [text], [container], [], 1)", Journal.Last());
        }

        [Fact]
        public void Parameters_AreChangedQueriedAndConverted()
        {
            _wb.Mechanical.Parameters.Add(new AnsCreateParameterEventArgs
            {
                Access = 1, FolderDSId = 4, ParamId = "P1", Name = "Length", Type = 2, UnitString = "mm",
                UnitSystemName = "NMM", Value = 2.0, QuantityName = "Length", Expression = "2 [mm]", ExpressionID = "E1"
            });
            _wb.Mechanical.Parameters.Add(new AnsCreateParameterEventArgs { ParamId = "P2", FolderDSId = 5, UnitString = "s" });

            // A known id is changed and returns true; an unknown id such as P9 returns false.
            Assert.True(_helper.ChangeParameterValues(1, new List<string> { "P1" }, new List<object> { 3.0 }));
            Assert.False(_helper.ChangeParameterValues(1, new List<string> { "P9" }, new List<object> { 1.0 }));
            // Units come back in the order of the ids asked for.
            Assert.Equal(new[] { "mm", "s" }, _helper.GetParameterUnits(1, new List<string> { "P1", "P2" }));
            // True if any of the ids is known.
            Assert.True(_helper.HasCADParameter(1, new List<string> { "P9", "P2" }));
            Assert.False(_helper.HasCADParameter(1, new List<string> { "P9" }));
            Assert.Equal(2, _helper.GetSimulationParametersCount());

            // Only P1 is in folder 4. Its Access 1 maps to Output and its Type 2 to Text, and its
            // Value 3.0 reflects the earlier change.
            CreateParameterArgs parameter = Assert.Single(_helper.FilterParameterSet(4, true));
            Assert.Equal(new object[] { SimulationParameterAccess.Output, 4, "P1", "Length", SimulationParameterType.Text, "mm",
                "NMM", 3.0, "Length", "2 [mm]", "E1" }, new object[] { parameter.access, parameter.folderDSId, parameter.id,
                parameter.Name, parameter.type, parameter.Unit, parameter.UnitSystemName, parameter.Value, parameter.QuantityName,
                parameter.Expression, parameter.ExpressionID });

            _helper.ExtractSimulationParameters();
            _helper.ExtractParameters(1);
            _helper.UpdateCADParametersFromCAD(1);
            _helper.UpdateGeometryUsingSimulationParameters(1, true, "part.x_t");
            _helper.SetParameterVisibility(false);
            // ExtractSimulationParameters is journaled under the name
            // AlbionExtractSimulationParameters.
            Assert.Equal(new[] { "AlbionExtractSimulationParameters()", "ExtractParameters(1)", "UpdateCADParametersFromCAD(1)",
                "UpdateGeometryUsingSimulationParameters(1, True, part.x_t)", "SetParameterVisibility(False)" }, Journal.TakeLast(5));
            // The value 3.0 is journaled as "3".
            Assert.Contains("ChangeParameterValues(1, [P1], [3])", Journal);
        }

        [Fact]
        public void Preferences_ReachMechanicalAsNameValuePairs()
        {
            // The pairs reach Mechanical in insertion order, formatted as [name, value].
            var preferences = new GlobalPreferencesUpdateEventArgs(new Dictionary<string, object> { ["SolverSetting"] = 2, ["Units"] = "mm" });
            _helper.UpdateGlobalPreferences(preferences);
            // After the update, the solver setting reads back as 2, not the default 0.
            Assert.Equal(2, _helper.GetMeshingSolverSetting());
            _helper.UpdateGeometryPreferences(preferences);
            _helper.LoadPreferences();
            Assert.Equal(new[] { "UpdateGlobalPreferences([[SolverSetting, 2], [Units, mm]])", "GetMeshingSolverSetting()",
                "UpdateGeometryPreferences([[SolverSetting, 2], [Units, mm]])", "LoadPreferences()" }, Journal);
        }

        [Fact]
        public void RunScript_RunsJsAndPyScriptsOnly()
        {
            // A .js script runs through RunScript, and this call returns null.
            Assert.Null(_helper.RunScript("/scripts/a.js"));
            _helper.RunScript("/scripts/b.py");
            _helper.RunScript("/scripts/c.txt");
            // A .py script runs through RunPythonScript with an empty first argument; a .txt
            // script journals nothing.
            Assert.Equal(new[] { "RunScript(/scripts/a.js)", "RunPythonScript(, /scripts/b.py)" }, Journal);
        }

        [Fact]
        public void AnalysesAndCells()
        {
            var filtering = new AnalysisFilteringEventArgs();
            filtering.AnalysisFilters.Add(new AnalysisFilter { AnalysisType = "Static", PhysicsType = "Structural", SolverType = "MAPDL", DSId = 12 });
            _helper.FilterAnalysis(filtering);
            _helper.ChangeObjectCellId(3, "cell");
            _helper.DeleteImportedLoadsById("bs", 4);
            // Each filter is journaled as type/physics/solver/id; ChangeObjectCellId is journaled
            // under the name ChangeObjectCellID.
            Assert.Equal(new[] { "FilterAnalysis([Static/Structural/MAPDL/12])", "ChangeObjectCellID(3, cell)",
                "DeleteImportedLoadsById(bs, 4)" }, Journal);
        }

        [Fact]
        public void EditorWindowAndAddins()
        {
            _helper.ActivateWB();
            _helper.LockEditor();
            _helper.UnlockEditor();
            _helper.HideApplicationWindow();
            _helper.SetAllStateEventsSynchronous(true);
            _helper.InitializeAddins();
            _helper.CleanAddins();
            // ActivateWB with no argument is journaled with False. Lock and unlock map to
            // ChangeEditorEnabledState(False) and ChangeEditorEnabledState(True), and
            // SetAllStateEventsSynchronous is journaled as AreAllStateEventsSynchronous.
            Assert.Equal(new[] { "ActivateWB(False)", "ChangeEditorEnabledState(False)", "ChangeEditorEnabledState(True)",
                "HideApplicationWindow()", "AreAllStateEventsSynchronous(True)", "InitializeAddins()", "CleanAddins()" }, Journal);
        }
    }
}
