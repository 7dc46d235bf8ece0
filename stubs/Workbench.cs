// Stand-in for the ANSYS Workbench COM interop (the host, not rebuilt):
// the Workbench object graph that MeshingHelper walks to reach Mechanical.
using System.Collections.Generic;
using Ansys.Common.Interop.AnsCoreObjects;
using Ansys.Common.Interop.DSWBApplet;
using Ansys.Common.Interop.SimulationUIHandlers;
using Ansys.Common.Interop.WBGUIDriver;
using Ansys.Common.Interop.WBUtils;

namespace Ansys.Common.Interop.AnsysWB
{
    /// <summary>
    /// The Workbench session
    /// </summary>
    public interface IWB
    {
        WBAppletList AppletList { get; }
        WBSession Session { get; }
        bool Silent { get; set; }
    }

    /// <summary>
    /// Workbench with Mechanical loaded: the "DSApplet" applet and its "SimulationUIHandler"
    /// </summary>
    public class WB : IWB
    {
        private readonly WBAppletList _appletList = new WBAppletList();
        private readonly WBSession _session = new WBSession();
        private readonly DSAppObject _application = new DSAppObject();
        private readonly SimulationWB2API _mechanical;
        private bool _silent;

        public WB()
        {
            _mechanical = new SimulationWB2API(_application);
            _application.Script = new MechanicalScript(_mechanical);
            var applet = new DSApplet(_application, _mechanical);
            _appletList.Applet["DSApplet"] = applet;
            _appletList.WBApplet["DSApplet"] = applet;
            _session.GenericDataMap["SimulationUIHandler"] = new SimulationUIMgr(_mechanical);
        }

        /// <summary>
        /// Mechanical's application object
        /// </summary>
        public DSAppObject Application
        {
            get { return _application; }
        }

        /// <summary>
        /// Mechanical's API
        /// </summary>
        public SimulationWB2API Mechanical
        {
            get { return _mechanical; }
        }

        public WBAppletList AppletList
        {
            get { return _appletList; }
        }

        public WBSession Session
        {
            get { return _session; }
        }

        /// <summary>
        /// Whether Workbench keeps its messages to itself; Mechanical's journal records each change
        /// </summary>
        public bool Silent
        {
            get { return _silent; }
            set
            {
                _mechanical.Log("Silent", value);
                _silent = value;
            }
        }
    }

    /// <summary>
    /// The applets of the session, by name
    /// </summary>
    public class WBAppletList
    {
        private readonly Dictionary<string, object> _applet = new Dictionary<string, object>();
        private readonly Dictionary<string, IWBApplet> _wbApplet = new Dictionary<string, IWBApplet>();

        public Dictionary<string, object> Applet
        {
            get { return _applet; }
        }

        public Dictionary<string, IWBApplet> WBApplet
        {
            get { return _wbApplet; }
        }
    }

    /// <summary>
    /// The session's shared data, by name
    /// </summary>
    public class WBSession
    {
        private readonly Dictionary<string, object> _genericDataMap = new Dictionary<string, object>();

        public Dictionary<string, object> GenericDataMap
        {
            get { return _genericDataMap; }
        }
    }

    /// <summary>
    /// An applet of the session
    /// </summary>
    public interface IWBApplet
    {
        object App { get; }
        object StringTable { get; }
    }

    /// <summary>
    /// The licence provider of an applet
    /// </summary>
    public interface IWBACLEProvider
    {
        void doInterfaceExists();
    }

    /// <summary>
    /// Mechanical's applet; its licence check always refuses
    /// </summary>
    public class DSApplet : IWBApplet, IWBACLEProvider
    {
        private readonly DSAppObject _app;
        private readonly SimulationWB2API _mechanical;
        private readonly WBStringTable _stringTable = new WBStringTable();

        public DSApplet(DSAppObject app, SimulationWB2API mechanical)
        {
            _app = app;
            _mechanical = mechanical;
        }

        public object App
        {
            get { return _app; }
        }

        public object StringTable
        {
            get { return _stringTable; }
        }

        public void doInterfaceExists()
        {
            throw _mechanical.Refuse("doInterfaceExists");
        }
    }
}

namespace Ansys.Common.Interop.WBUtils
{
    /// <summary>
    /// The localized strings of an applet
    /// </summary>
    public interface IWBStringTable
    {
    }

    public class WBStringTable : IWBStringTable
    {
    }

    /// <summary>
    /// The queue of the UI thread's work items; this host runs each at once
    /// </summary>
    public class AnsUIWorkItemQueue
    {
        public void QueueUIWorkItem(AnsDelegate workItem, object args, bool wait)
        {
            workItem.Invoke(this, args);
        }
    }
}

namespace Ansys.Common.Interop.DSGUIState
{
    /// <summary>
    /// Mechanical's GUI state
    /// </summary>
    public interface IDSGUIState
    {
        object GUIDriver { get; }
    }

    public class DSGUIState : IDSGUIState
    {
        private readonly WBGUIDriver.WBGUIDriver _guiDriver = new WBGUIDriver.WBGUIDriver();

        public object GUIDriver
        {
            get { return _guiDriver; }
        }
    }
}

namespace Ansys.Common.Interop.WBGUIDriver
{
    /// <summary>
    /// Mechanical's GUI driver
    /// </summary>
    public interface IWBGUIDriver
    {
        MenuListener MenuListener { get; }
    }

    public class WBGUIDriver : IWBGUIDriver
    {
        private readonly MenuListener _menuListener = new MenuListener();

        public MenuListener MenuListener
        {
            get { return _menuListener; }
        }
    }

    /// <summary>
    /// The events fired before and after a menu command runs
    /// </summary>
    public class MenuListener
    {
        private readonly AnsDelegate _onBeforeCommand = new AnsDelegate();
        private readonly AnsDelegate _onAfterCommand = new AnsDelegate();

        public AnsDelegate OnBeforeCommand
        {
            get { return _onBeforeCommand; }
        }

        public AnsDelegate OnAfterCommand
        {
            get { return _onAfterCommand; }
        }
    }
}

namespace Ansys.Common.Interop.ComponentBiuInterface
{
    /// <summary>
    /// Placeholder of an interop namespace that MeshingHelper only aliases
    /// </summary>
    public class ComponentBiu
    {
    }
}

namespace Ansys.Common.Interop.ComponentAndInvalidationInterface
{
    /// <summary>
    /// Placeholder of an interop namespace that MeshingHelper only aliases
    /// </summary>
    public class ComponentAndInvalidation
    {
    }
}
