// Stand-in for the ANSYS Mechanical COM interop (the host, not rebuilt):
// Mechanical's application object, its events and the objects that they carry.
using Ansys.Common.Interop.AnsCoreObjects;
using Ansys.Common.Interop.DSGUIState;
using Ansys.Common.Interop.SimulationUIHandlers;

namespace Ansys.Common.Interop.DSWBApplet
{
    /// <summary>
    /// Mechanical's application object
    /// </summary>
    public interface IDSAppObject
    {
        object Script { get; }
        object GUIState { get; }
        AnsDelegate OnProcessingStateStarted { get; }
        AnsDelegate OnProcessingStateFinished { get; }
        bool AllObjectsLicensed { get; }
        bool IsModified();
    }

    /// <summary>
    /// Mechanical's application object; no object of it is ever licensed
    /// </summary>
    public class DSAppObject : IDSAppObject
    {
        private readonly IDSGUIState _guiState = new DSGUIState.DSGUIState();
        private readonly AnsDelegate _onProcessingStateStarted = new AnsDelegate();
        private readonly AnsDelegate _onProcessingStateFinished = new AnsDelegate();

        public object Script { get; set; }

        /// <summary>
        /// Whether the database changed since it was last saved
        /// </summary>
        public bool Modified { get; set; }

        public object GUIState
        {
            get { return _guiState; }
        }

        public AnsDelegate OnProcessingStateStarted
        {
            get { return _onProcessingStateStarted; }
        }

        public AnsDelegate OnProcessingStateFinished
        {
            get { return _onProcessingStateFinished; }
        }

        public bool AllObjectsLicensed
        {
            // This stub always answers false, whatever is loaded; Mechanical answers from the
            // licences its open objects actually hold.
            get { return false; }
        }

        public bool IsModified()
        {
            return Modified;
        }
    }

    /// <summary>
    /// Mechanical's script object, called by name
    /// </summary>
    public class MechanicalScript
    {
        private readonly SimulationWB2API _mechanical;

        public MechanicalScript(SimulationWB2API mechanical)
        {
            _mechanical = mechanical;
        }

        public void AlbionExtractSimulationParameters()
        {
            _mechanical.Log("AlbionExtractSimulationParameters");
        }
    }

    public enum DSProcessingStateType
    {
        OBJECT_LOAD,
        APPLICATION_LOAD
    }

    public enum DSProcessingOutcome
    {
        Succeeded,
        Failed
    }

    public enum DSCmdOutcome
    {
        Succeeded
    }

    /// <summary>
    /// What a processing-state event is about
    /// </summary>
    public interface IAnsProcessingStateEventArgs
    {
        DSProcessingStateType Type { get; }
        DSProcessingOutcome Outcome { get; }
    }

    public class AnsProcessingStateEventArgs : IAnsProcessingStateEventArgs
    {
        public AnsProcessingStateEventArgs(DSProcessingStateType type, DSProcessingOutcome outcome)
        {
            Type = type;
            Outcome = outcome;
        }

        public DSProcessingStateType Type { get; }
        public DSProcessingOutcome Outcome { get; }
    }

    /// <summary>
    /// A Mechanical parameter
    /// </summary>
    public interface IAnsCreateParameterEventArgs
    {
        int Access { get; }
        int FolderDSId { get; }
        string ParamId { get; }
        string Name { get; }
        int Type { get; }
        string UnitString { get; }
        string UnitSystemName { get; }
        object Value { get; }
        string QuantityName { get; }
        string Expression { get; }
        string ExpressionID { get; }
    }

    public class AnsCreateParameterEventArgs : IAnsCreateParameterEventArgs
    {
        public int Access { get; set; }
        public int FolderDSId { get; set; }
        public string ParamId { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public string UnitString { get; set; }
        public string UnitSystemName { get; set; }
        public object Value { get; set; }
        public string QuantityName { get; set; }
        public string Expression { get; set; }
        public string ExpressionID { get; set; }
    }
}

namespace Ansys.Common.Interop.DSObjects
{
    /// <summary>
    /// An object of Mechanical's tree
    /// </summary>
    public interface IDSHierarchyObject
    {
        void getId(ref uint id);
        void getParent(ref uint parent);
        void getClsid(ref uint clsid);
    }

    public class DSHierarchyObject : IDSHierarchyObject
    {
        private readonly uint _id;
        private readonly uint _clsid;

        public DSHierarchyObject(uint id, uint clsid)
        {
            _id = id;
            _clsid = clsid;
        }

        public void getId(ref uint id)
        {
            id = _id;
        }

        public void getParent(ref uint parent)
        {
            // Every object reports parent 0 in this stub, whereas Mechanical's tree objects report
            // the id of the object above them.
            parent = 0;
        }

        public void getClsid(ref uint clsid)
        {
            clsid = _clsid;
        }
    }
}

namespace Ansys.Common.Interop.DSObjectTypes
{
    public enum CellState
    {
        csUnknown,
        csDirty,
        csRefresh,
        csUpdated
    }
}

namespace Ansys.Common.Interop.DSPartMgr
{
    /// <summary>
    /// A part manager (PMDB)
    /// </summary>
    public interface IPmPartMgr
    {
    }

    public class PmPartMgr : IPmPartMgr
    {
    }
}

namespace Ansys.Common.Interop.AnsStdObjects
{
    /// <summary>
    /// An assembly mesh
    /// </summary>
    public interface IAssemblyMesh
    {
    }

    public class AssemblyMesh : IAssemblyMesh
    {
    }
}
