/*
 * Connects a meshing add-in to the Workbench simulation application, running as a remoted object
 * in another AppDomain. Initialize looks up the applet, application, script object and
 * SimulationUIHandler manager, hooks native callbacks and then signals waiting threads. After
 * that, most public methods forward a single call to SimulationWB2APIHandler through one of
 * several wrappers. The wrappers share a lock, a single current-operation slot and a busy
 * reference count that the native callbacks raise and lower around editor commands and around
 * model or application loads. A checked call is refused while the editor is busy or while another
 * checked call is running; a few methods skip that test, and one queues itself to run later.
 * Initialize must come before any other member, and Terminate unhooks the callbacks again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ai = Ansys.Core;
using AICommands = Ansys.Core.Commands;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

using AnsCore = Ansys.Common.Interop.AnsCoreObjects;
using AnsStd = Ansys.Common.Interop.AnsStdObjects;
using AnsHelper = Ansys.Common.Interop.AnsHelper;

using AnsysWB = Ansys.Common.Interop.AnsysWB;
using DSAppObj = Ansys.Common.Interop.DSWBApplet;
using DSGUI = Ansys.Common.Interop.DSGUIState;
using DSObjects = Ansys.Common.Interop.DSObjects;
using DSObjectTypes = Ansys.Common.Interop.DSObjectTypes;
using DSPartMgr = Ansys.Common.Interop.DSPartMgr;
using DSWBUtils = Ansys.Common.Interop.WBUtils;
using DSGUIMgr = Ansys.Common.Interop.WBGUIDriver;
using DssSim = Ansys.Common.Interop.SimulationUIHandlers;
using SimFilters = Ansys.Common.Interop.SimulationFilters;
using DSBiu = Ansys.Common.Interop.ComponentBiuInterface;
using BiuInv = Ansys.Common.Interop.ComponentAndInvalidationInterface;

using Ans.Meshing.AddinHandler;
using Ans.Meshing.RemoteItf; 
using DSCLSID = Ans.Meshing.RemoteItf.DSCLSID;
using DSPROPID = Ans.Meshing.RemoteItf.DSPROPID;
using Ansys.Common.Interop.AnsCoreObjects;
using Ansys.Common.Interop.AnsCoreUtils;
using Ans.ModelConverter.RemoteLib;
using Ansys.Common.Interop.ModelAssembly;
// turn off irrelevant code analysis warnings
#pragma warning disable 618, 649, 219, 169


namespace Ans.Meshing.RemoteLib
{
    /// <summary>
    /// This class provides the communication link between the meshing add-in 
    /// and the Simulation, executed in a remote AppDomain 
    /// </summary>
    public class MeshingHelper : MarshalByRefObject, Ans.Meshing.RemoteItf.IMeshingHelper
    {
        #region Constants

        /// <summary>
        /// Error Code value for E_UNEXPECTED
        /// </summary>
        private const int _errorCode_E_UNEXPECTED = unchecked((int)0x8000FFFF);
        #endregion

        #region --- Private Fields ---
        /// <summary>
        /// Workbench instance
        /// </summary>
        private AnsysWB.IWB _wb;
        
        /// <summary>
        /// Workbench mechanical applet instance
        /// </summary>
        private AnsysWB.IWBApplet _applet;

        /// <summary>
        /// DSApplication instance for DesignSpace application
        /// </summary>
        private DSAppObj.IDSAppObject _app;

        /// <summary>
        /// String table of the DSApplet, looked up in Initialize and passed to ModelConverterHelper
        /// by Assemble.
        /// </summary>
        private DSWBUtils.IWBStringTable _stringTable;
        /// <summary>
        /// Script object of simulation application
        /// </summary>
        private object _script;

        /// <summary>
        /// Variant collection
        /// </summary>
        private AnsCore.IAnsVARIANTColl _args;

        /// <summary>
        /// Provides late binding support to the script object
        /// </summary>
        private AnsHelper.IDispHelper _dispHelper;

        /// <summary>
        /// Monitor object guarding _currentOperation, the busy count and _cachedAPIMethods. The
        /// lock is re-entrant, so an event handler can take it and then assign
        /// _isMechanicalEditorBusy, whose setter takes it again on the same thread.
        /// </summary>
        private object _currentOperationLock;

        /// <summary>
        /// Method name of the checked callback now running, or null when the slot is free. A second
        /// checked call that finds it set is refused, and the queueing wrapper defers instead.
        /// </summary>
        private string _currentOperation;
        #endregion  

        #region --- Private Properties ---

        /// <summary>
        /// True while at least one busy reason is outstanding. Assigning true adds a reason and
        /// assigning false removes one, so the value read back is not simply the last one written.
        /// </summary>
        private bool _isMechanicalEditorBusy
        {
            get { return _isMechanicalBusyReferenceCount > 0; }
            set
            {
                // Example: OnBeforeCommand sets true (count 1), a model load starts (2) and
                // finishes (1), then OnAfterCommand sets false (0); only that last step drains the
                // queue.
                if (value == true)
                {
                    lock (_currentOperationLock)
                    {
                        _isMechanicalBusyReferenceCount++;
                    }
                }
                else if (_isMechanicalBusyReferenceCount > 0)
                {
                    // Assigning false when the count is already zero does nothing, so a finish
                    // event without a matching start cannot push the count below zero.
                    lock (_currentOperationLock)
                    {
                        _isMechanicalBusyReferenceCount--;

                        // Only the step down to zero drains the queue. Each callback is dequeued
                        // before it runs and is called directly while the lock is held, with no
                        // busy test, no operation slot and no COM error translation.
                        if (_isMechanicalBusyReferenceCount == 0)
                        {
                            while (_cachedAPIMethods.Count > 0)
                            {
                                SimulationWB2APICallback method = _cachedAPIMethods.Dequeue();
                                method(); //Call the method if SimulationWB2API is available. We won't need to cache from here
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region --- Method Delegate ---

        /// <summary>
        /// Method signature used to create application event handlers in simulation.
        /// </summary>
        public delegate void ConnectEventHandlersMethod();

        /// <summary>
        /// Interface to simulation UI manager 
        /// </summary>
        private DssSim.ISimulationUIMgr _simulationUIMgr;

        /// <summary>
        /// Represents the queue of commands to be executed if the mechanical editor becomes available 
        /// </summary>        
        private Queue<SimulationWB2APICallback> _cachedAPIMethods;
        #endregion

        #region --- Event Handlers ---

        //Event handlers
        private AnsDelegateFunc onProcessingStateStartedDelegate;
        /// <summary>
        /// Native pointer for the started handler, saved so Terminate can pass the same value to
        /// RemoveCFncPtr. The delegate field beside it keeps the target alive for as long as native
        /// code holds the pointer.
        /// </summary>
        private IntPtr onProcessingStateStartedPtr = IntPtr.Zero;

        /// <summary>
        /// Same delegate and pointer pairing for the processing-finished handler, added in
        /// Initialize and removed in Terminate.
        /// </summary>
        private AnsDelegateFunc onProcessingStateFinishedDelegate;
        private IntPtr onProcessingStateFinishedPtr = IntPtr.Zero;

        /// <summary>
        /// Combined handler list that UpdateModel adds for the length of one update. It starts null
        /// and is null again after each Subscribe/Unsubscribe pair.
        /// </summary>
        private AnsDelegateFunc onProcessingStateFinishedUpdateCheckDelegate;
        /// <summary>
        /// Pointer to the current combination, needed by UnsubscribeProcessingStateFinishedDelegate
        /// to remove exactly what was added.
        /// </summary>
        private IntPtr onProcessingStateFinishedUpdateCheckPtr = IntPtr.Zero;

        /// <summary>
        /// Pointer pairs for the menu listener's before-command and after-command events, which
        /// drive the busy count.
        /// </summary>
        private AnsDelegateFunc onBeforeCommandDelegate;
        private IntPtr onBeforeCommandPtr = IntPtr.Zero;

        private AnsDelegateFunc onAfterCommandDelegate;
        private IntPtr onAfterCommandPtr = IntPtr.Zero;

        /// <summary>
        /// Set by CheckModelUpdateError during UpdateModel when a model or CAD parameter set load
        /// finishes as Failed; cleared just before each update.
        /// </summary>
        private bool _updateErrorExists;
        /// <summary>
        /// When true, the checked wrappers skip the busy test, the operation slot and the queue
        /// draining entirely. It changes only through SetAllowBusyAPICall and is read without the
        /// lock.
        /// </summary>
        private bool _allowBusyAPICall;
        /// <summary>
        /// Signalled once at the end of a successful Initialize. Because the event resets
        /// automatically, each Set releases exactly one WaitForRemotingInitialization caller.
        /// </summary>
        private AutoResetEvent _remotingInitializedEvent;
        
        /// <summary>
        /// Caller-supplied routine that InitializeApplicationEventHandlers runs on the UI work item
        /// queue; when it is null, nothing is queued.
        /// </summary>
        private ConnectEventHandlersMethod _connectEventHandlersCallback;

        /// <summary>
        /// The number of handlers have been called indicating that mechanical editor is busy
        /// </summary>
        private int _isMechanicalBusyReferenceCount;      
        #endregion

        #region --- Constructor Destructor ---
        /// <summary>
        /// The constructor of MeshingHelper
        /// </summary>
        public MeshingHelper()
        {
            // Only the dispatch helper, the lock and the delegates are created here. Everything
            // that needs the Workbench instance waits for Initialize, so no other member is usable
            // before it.
            _dispHelper = new AnsHelper.DispHelper();
            _currentOperationLock = new Object();
            _currentOperation = null;
            _isMechanicalBusyReferenceCount = 0;

            // The delegates live in fields rather than locals because their function pointers are
            // handed to unmanaged event sources. A collected delegate would leave those pointers
            // dangling.
            onProcessingStateStartedDelegate = new AnsDelegateFunc(OnProcessingStateStarted);
            onProcessingStateFinishedDelegate = new AnsDelegateFunc(OnProcessingStateFinished);
            onBeforeCommandDelegate = new AnsDelegateFunc(OnBeforeCommand);
            onAfterCommandDelegate = new AnsDelegateFunc(OnAfterCommand);
            // Created unsignalled, so WaitForRemotingInitialization blocks until Initialize
            // reaches its end.
            _remotingInitializedEvent = new AutoResetEvent(false);
        }               
        
        /// <summary>
        /// Remove references and handlers.
        /// </summary>
        public void Close()
        {
            // Only detaches the script dispatch used by ExtractSimulationParameters; the native
            // callbacks stay registered until Terminate.
            _dispHelper.SetDispatch(null);
        }

        #endregion

        #region --- Remoting Methods ---

        /// <summary>
        /// A null lease means the remoting lease never expires, so the proxy held in the other
        /// AppDomain stays usable.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // Make lifetime of object infinite.
            return null;
        }
        #endregion

        #region --- Public Methods ---

        /// <summary>
        /// Initialize remoting.
        /// </summary>
        /// <param name="oWB">Interface to workbench instance</param>
        /// <param name="connectEventHandlersCallback">Delegate callback method that is used to create 
        /// event handlers during the initialization of remoting.</param>
        public void Initialize(object oWB, ConnectEventHandlersMethod connectEventHandlersCallback)
        {
            // Lookups run in dependency order: applet, then its App, then App.Script. A failure
            // anywhere leaves the event unsignalled and the exception goes to the caller.
            try
            {
                _wb = (AnsysWB.IWB)oWB;
                _connectEventHandlersCallback = connectEventHandlersCallback;

                // Get the applet
                _applet = (AnsysWB.IWBApplet)_wb.AppletList.Applet["DSApplet"];
                // Get the String table
                _stringTable = (DSWBUtils.IWBStringTable)_wb.AppletList.WBApplet["DSApplet"].StringTable;

                // Get the App
                _app = (DSAppObj.IDSAppObject)_applet.App;

                // Get the Script
                _script = _app.Script;

                //Create variant collection (its kept in remote app domain)
                _args = new AnsCore.AnsVARIANTColl();

                // The UI manager comes from the session's GenericDataMap. Every forwarded call and
                // GetSpecificErrorMessage go through its SimulationWB2APIHandler, so they all
                // depend on this entry.
                _simulationUIMgr = (DssSim.ISimulationUIMgr)_wb.Session.GenericDataMap["SimulationUIHandler"];


                // Gives the dispatch helper the script object, so late-bound calls by name, such
                // as the one in ExtractSimulationParameters, reach it.
                _dispHelper.SetDispatch(_script);

                _updateErrorExists = false;
                // The queue is created here, so every path that touches it requires Initialize
                // first.
                _cachedAPIMethods = new Queue<SimulationWB2APICallback>();
                // The four handlers are hooked only when the application has a GUI state.
                // Terminate applies the same test when removing them.
                if (_app.GUIState != null)
                {
                    // Each pointer is taken from the long-lived delegate field and saved, because
                    // Terminate must remove exactly the pointer that was added.
                    onProcessingStateStartedPtr = Marshal.GetFunctionPointerForDelegate(onProcessingStateStartedDelegate);
                    (_app.OnProcessingStateStarted as INoMarshalAnsDelegate).AddCFncPtr(onProcessingStateStartedPtr);

                    onProcessingStateFinishedPtr = Marshal.GetFunctionPointerForDelegate(onProcessingStateFinishedDelegate);
                    (_app.OnProcessingStateFinished as INoMarshalAnsDelegate).AddCFncPtr(onProcessingStateFinishedPtr);

                    // to determine if the Mechanical Editor is busy. Queue MeshingApp commands.
                    onBeforeCommandPtr = Marshal.GetFunctionPointerForDelegate(onBeforeCommandDelegate);
                    (((_app.GUIState as DSGUI.IDSGUIState).GUIDriver as DSGUIMgr.IWBGUIDriver).MenuListener.OnBeforeCommand as INoMarshalAnsDelegate).AddCFncPtr(onBeforeCommandPtr);

                    // to determine if the Mechanical Editor is not busy. Dequeue and execute queued commands.
                    onAfterCommandPtr = Marshal.GetFunctionPointerForDelegate(onAfterCommandDelegate);
                    (((_app.GUIState as DSGUI.IDSGUIState).GUIDriver as DSGUIMgr.IWBGUIDriver).MenuListener.OnAfterCommand as INoMarshalAnsDelegate).AddCFncPtr(onAfterCommandPtr);                    
                }
                // Reached only when every step above succeeded.
                _remotingInitializedEvent.Set();
                
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Terminate operation.
        /// </summary>
        public void Terminate()
        {
            // Removes the four saved pointers under the same test Initialize used. The
            // update-check pointer is left out because UpdateModel removes it itself.
            if (_app.GUIState != null)
            {
                (_app.OnProcessingStateStarted as INoMarshalAnsDelegate).RemoveCFncPtr(onProcessingStateStartedPtr);
                (_app.OnProcessingStateFinished as INoMarshalAnsDelegate).RemoveCFncPtr(onProcessingStateFinishedPtr);
                (((_app.GUIState as DSGUI.IDSGUIState).GUIDriver as DSGUIMgr.IWBGUIDriver).MenuListener.OnBeforeCommand as INoMarshalAnsDelegate).RemoveCFncPtr(onBeforeCommandPtr);
                (((_app.GUIState as DSGUI.IDSGUIState).GUIDriver as DSGUIMgr.IWBGUIDriver).MenuListener.OnAfterCommand as INoMarshalAnsDelegate).RemoveCFncPtr(onAfterCommandPtr);
            }
            // The UI manager is terminated after the callbacks are unhooked, and only if
            // Initialize found one.
            if (_simulationUIMgr != null)
            {
                _simulationUIMgr.Terminate();
            }
        }

        #endregion

        #region Simulation API Calls

        /// <summary>
        /// Callback shapes for the wrappers, with no result or with one, so each public method can
        /// wrap its forwarded call in a delegate or lambda.
        /// </summary>
        private delegate void SimulationWB2APICallback();
        private delegate ReturnType SimulationWB2APICallback<ReturnType>();

         /// <summary>
        /// Calls the specified SimulationWB2API method. 
        /// If there is a user interaction (busy operation) then AlbionAPI is not marshaled and ApplicationBusyException thrown when called.
        /// </summary>
        /// <typeparam name="ReturnType">Method return type</typeparam>
        /// <param name="callback">The delegate to the method.</param>
        /// <returns>value of type ReturnType.</returns>
        private ReturnType CallSimulationWB2APIMethod<ReturnType>(SimulationWB2APICallback<ReturnType> callback)
        {
            // Checked path. Under the lock, the call is refused while the editor is busy or while
            // another checked call owns the operation slot; otherwise it claims the slot with its
            // callback's method name.
            if (!_allowBusyAPICall)
            {
                lock (_currentOperationLock)
                {
                    if (_isMechanicalEditorBusy)
                    {
                        // The busy refusal also clears the slot before throwing.
                        _currentOperation = null;
                        throw new Ansys.Core.Commands.ApplicationBusyException(String.Empty);
                    }
                    if (_currentOperation == null)
                    {
                        _currentOperation = callback.Method.Name; //its because of the anonymous function
                    }
                    else
                    {
                        // Refusal when another call holds the slot. The message is the text
                        // between the first '<' and the last '>' of the stored name, so a name
                        // like <ViewGeometry>b__0 yields ViewGeometry, and a name without angle
                        // brackets yields an empty message. Both throws come before the try, so
                        // the finally does not run and the owner keeps its slot.
                        throw new Ansys.Core.Commands.ApplicationBusyException(Regex.Match(_currentOperation, "<(.*)>.*").Groups[1].Value);
                    }
                }
            }
            try
            {
                // The callback runs outside the lock, so event handlers on other threads can
                // change the busy count while it runs.
                return callback();
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // This one COM error code becomes SimulationCancelException. Any other
                // COMException is replaced by a plain Exception carrying the handler's last error
                // text, or an empty message when there is none. Other exception types pass through
                // unchanged.
                if (e.ErrorCode == unchecked((int)0x80004004))
                {
                    throw new SimulationCancelException();
                }
                string errorMessage = GetSpecificErrorMessage();
                if (!String.IsNullOrEmpty(errorMessage))
                    throw new Exception(errorMessage);
                else
                    throw new Exception("");
            }
            finally
            {
                // Runs after success or failure. Under the lock it drains every queued callback in
                // order and then frees the slot. It is skipped when busy calls are allowed,
                // because the slot was never claimed.
                if (!_allowBusyAPICall)
                {
                    lock (_currentOperationLock)
                    {
                        while (_cachedAPIMethods.Count > 0)
                        {
                            SimulationWB2APICallback method = _cachedAPIMethods.Dequeue();
                            method(); //Call the method if SimulationWB2API is available. We won't need to cache from here
                        }
                        _currentOperation = null;
                    }
                }
            }

        }


        /// <summary>
        /// Calls the specified SimulationWB2API method. 
        /// If there is a user interaction (busy operation) then AlbionAPI is not marshaled and throws exception.
        /// </summary>
        /// <param name="callback">The delegate to the method.</param>
        private void CallSimulationWB2APIMethod(SimulationWB2APICallback callback)
        {
            // Same claim-and-refuse protocol as the generic overload, for callbacks that return
            // nothing.
            if (!_allowBusyAPICall)
            {
                lock (_currentOperationLock)
                {
                    if (_isMechanicalEditorBusy)
                    {
                        _currentOperation = null;
                        throw new Ansys.Core.Commands.ApplicationBusyException(String.Empty);
                    }
                    if (_currentOperation == null)
                    {
                        _currentOperation = callback.Method.Name; //its because of the anonymous function
                    }
                    else
                    {
                        throw new Ansys.Core.Commands.ApplicationBusyException(Regex.Match(_currentOperation, "<(.*)>.*").Groups[1].Value);
                    }
                }
            }
            try
            {
                callback();
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                string errorMessage = GetSpecificErrorMessage();
                if (!String.IsNullOrEmpty(errorMessage))
                    throw new Exception(errorMessage);
                else
                    throw new Exception("");
            }
            finally
            {
                // Drains queued callbacks before freeing the slot, in the same order as the
                // generic overload.
                if (!_allowBusyAPICall)
                {
                    lock (_currentOperationLock)
                    {
                        while (_cachedAPIMethods.Count > 0)
                        {
                            SimulationWB2APICallback method = _cachedAPIMethods.Dequeue();
                            method(); //Call the method if SimulationWB2API is available. We won't need to cache from here
                        }
                        _currentOperation = null;
                    }
                }
            }
        }

        /// <summary>
        /// Calls the specified SimulationWB2API method. Does not throw busy exception and calls the method if busy.
        /// </summary>
        /// <param name="callback">The delegate to the method.</param>
        private void CallSimulationWB2APIMethodWithoutSimulationBusy(SimulationWB2APICallback callback)
        {
            // No lock, no busy test and no slot, so this can run while the editor is busy or
            // beside a checked call; only the COM error translation applies.
            try
            {
                callback();
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                string errorMessage = GetSpecificErrorMessage();
                if (!String.IsNullOrEmpty(errorMessage))
                    throw new Exception(errorMessage);
                else
                    throw new Exception("");
            }
        }

        /// <summary>
        ///  Queues the specified SimulationWB2API method if busy. 
        ///  If there is a user interaction (busy operation) then AlbionAPI is not marshaled and queues the method call, does not execute it nor throws exception.
        /// </summary>
        /// <param name="callback">The method to queue</param>
        private void CallSimulationWB2APIMethodQueueSingleInstanceOfMethodIfBusy(SimulationWB2APICallback callback)
        {
            // While the editor is busy, or while another checked call owns the slot, the callback
            // is queued instead of run and the method returns normally, so the caller gets no sign
            // that nothing has run yet.
            if (!_allowBusyAPICall)
            {
                lock (_currentOperationLock)
                {
                    if (_isMechanicalEditorBusy)
                    {
                        // Contains compares delegates by target and method, so repeated requests
                        // for the same operation share one queue entry. The entry runs when the
                        // busy count reaches zero or when a checked call finishes.
                        if (!_cachedAPIMethods.Contains(callback))
                        {
                            _cachedAPIMethods.Enqueue(callback);
                        }
                        return;
                    }
                    else if (_currentOperation == null)
                    {
                        // Not busy and slot free: claims the slot and runs immediately.
                        _currentOperation = callback.Method.Name;
                    }
                    else
                    {
                        if (!_cachedAPIMethods.Contains(callback))
                        {
                            _cachedAPIMethods.Enqueue(callback);
                        }
                        return;
                    }
                }
            }
            try
            {
                callback();
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                string errorMessage = GetSpecificErrorMessage();
                if (!String.IsNullOrEmpty(errorMessage))
                    throw new Exception(errorMessage);
                else
                    throw new Exception("");
            }
            finally
            {
                // Only frees the slot; unlike the other checked wrappers, this finally does not
                // drain the queue.
                if (!_allowBusyAPICall)
                {
                    lock (_currentOperationLock)
                    {
                        _currentOperation = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the last error message.
        /// </summary>
        /// <returns> Error message</returns>
        private string GetSpecificErrorMessage()        
        {
            // Explicit cast of the handler to IWBErrorInfo, whose LastError text becomes the
            // message of the exception the wrappers throw. A null handler returns null, which the
            // wrappers turn into an empty message.
            AnsCore.IWBErrorInfo lastError = (AnsCore.IWBErrorInfo)_simulationUIMgr.SimulationWB2APIHandler;
            if (lastError != null)
            {
                return lastError.LastError;
            }
            return null;
        }
        #endregion
        

        #region DSWBAppObject Event Handlers

        /// <summary>
        /// Raises the busy count when loading starts for the application, or for a model or CAD
        /// parameter set object. Other processing types and object classes leave the count alone,
        /// and Succeeded is always returned to the native event.
        /// </summary>
        public int OnProcessingStateStarted(object sender, object args)
        {
            DSAppObj.IAnsProcessingStateEventArgs processingStateEventArgs = args as DSAppObj.IAnsProcessingStateEventArgs;
            // Arguments of any other type are ignored.
            if (processingStateEventArgs == null)
                return (int)DSAppObj.DSCmdOutcome.Succeeded;

            DSObjects.IDSHierarchyObject hierarchyObj = sender as DSObjects.IDSHierarchyObject;

            switch (processingStateEventArgs.Type)
            {
                case DSAppObj.DSProcessingStateType.OBJECT_LOAD:
                    if (hierarchyObj != null)
                    {
                        uint itemID = 0;
                        hierarchyObj.getId(ref itemID);

                        uint itemParent = 0;
                        hierarchyObj.getParent(ref itemParent);

                        uint clsid = 0;
                        hierarchyObj.getClsid(ref clsid);

                        // The raw class id is cast to DSCLSID so that only DS_MODEL and
                        // DS_CAD_PARAMETER_SET loads count; loading any other object class does
                        // not mark the editor busy.
                        DSCLSID itemCLSID = (DSCLSID)clsid;
                        if (itemCLSID == DSCLSID.DS_MODEL ||
                            itemCLSID == DSCLSID.DS_CAD_PARAMETER_SET)
                        {
                            lock (_currentOperationLock)
                            {
                                _isMechanicalEditorBusy = true;
                            }
                        }
                    }
                    break;

                case DSAppObj.DSProcessingStateType.APPLICATION_LOAD:
                    lock (_currentOperationLock)
                    {
                        _isMechanicalEditorBusy = true;
                    }
                    break;
            }
            return (int)DSAppObj.DSCmdOutcome.Succeeded;
        }

        /// <summary>
        /// Attached to the finished event only during UpdateModel. Marks the update failed when an
        /// OBJECT_LOAD of a model or CAD parameter set ends with outcome Failed, and never clears
        /// the flag itself.
        /// </summary>
        public int CheckModelUpdateError(object sender, object args)
        {
            DSAppObj.IAnsProcessingStateEventArgs processingStateEventArgs = args as DSAppObj.IAnsProcessingStateEventArgs;
            if (processingStateEventArgs.Type == DSAppObj.DSProcessingStateType.OBJECT_LOAD)
            {
                uint clsid = GetCLSID(sender);
                // Zero means the sender was not a hierarchy object.
                if (clsid != 0)
                {
                    if ((clsid == (uint)DSCLSID.DS_MODEL && processingStateEventArgs.Outcome == DSAppObj.DSProcessingOutcome.Failed) ||
                        (clsid == (uint)DSCLSID.DS_CAD_PARAMETER_SET && processingStateEventArgs.Outcome == DSAppObj.DSProcessingOutcome.Failed))
                    {
                        _updateErrorExists = true;
                    }
                }
            }
            return (int)DSAppObj.DSCmdOutcome.Succeeded;
        }

        /// <summary>
        /// Returns the sender's class id, or 0 when the sender is not a hierarchy object.
        /// </summary>
        private uint GetCLSID(object sender)
        {
            DSObjects.IDSHierarchyObject hierarchyObj = sender as DSObjects.IDSHierarchyObject;
            if (hierarchyObj != null)
            {
                uint itemID = 0;
                hierarchyObj.getId(ref itemID);
                uint clsid = 0;
                hierarchyObj.getClsid(ref clsid);
                return clsid;
            }
            return 0;
        }

        /// <summary>
        /// Delegate.Combine with a null field yields just the given method. A fresh function
        /// pointer is then taken for the combined delegate and registered, and the field keeps that
        /// delegate alive while native code holds the pointer.
        /// </summary>
        private void SubscribeProcessingStateFinishedDelegate(AnsDelegateFunc CheckUpdateErrorMethod)
        {
            onProcessingStateFinishedUpdateCheckDelegate = (AnsDelegateFunc)Delegate.Combine(onProcessingStateFinishedUpdateCheckDelegate, CheckUpdateErrorMethod);
            onProcessingStateFinishedUpdateCheckPtr = Marshal.GetFunctionPointerForDelegate(onProcessingStateFinishedUpdateCheckDelegate);
            (_app.OnProcessingStateFinished as INoMarshalAnsDelegate).AddCFncPtr(onProcessingStateFinishedUpdateCheckPtr);
        }

        /// <summary>
        /// Removes the saved pointer from the event before the delegate is dropped. After one
        /// subscribe and one unsubscribe the field is null again.
        /// </summary>
        private void UnsubscribeProcessingStateFinishedDelegate(AnsDelegateFunc CheckUpdateErrorMethod)
        {
            (_app.OnProcessingStateFinished as INoMarshalAnsDelegate).RemoveCFncPtr(onProcessingStateFinishedUpdateCheckPtr);
            onProcessingStateFinishedUpdateCheckDelegate = (AnsDelegateFunc)Delegate.Remove(onProcessingStateFinishedUpdateCheckDelegate, CheckUpdateErrorMethod);
        }

        /// <summary>
        /// Counterpart of OnProcessingStateStarted: lowers the busy count for the same processing
        /// types and object classes. Every counted start needs a matching finish for the count to
        /// return to zero.
        /// </summary>
        public int OnProcessingStateFinished(object sender, object args)
        {
            DSAppObj.IAnsProcessingStateEventArgs processingStateEventArgs = args as DSAppObj.IAnsProcessingStateEventArgs;
            if (processingStateEventArgs == null)
                return (int)DSAppObj.DSCmdOutcome.Succeeded;

            DSObjects.IDSHierarchyObject hierarchyObj = sender as DSObjects.IDSHierarchyObject;

            switch (processingStateEventArgs.Type)
            {
                case DSAppObj.DSProcessingStateType.OBJECT_LOAD:
                    if (hierarchyObj != null)
                    {
                        uint itemID = 0;
                        hierarchyObj.getId(ref itemID);

                        uint itemParent = 0;
                        hierarchyObj.getParent(ref itemParent);

                        uint clsid = 0;
                        hierarchyObj.getClsid(ref clsid);

                        DSCLSID itemCLSID = (DSCLSID)clsid;
                        if (itemCLSID == DSCLSID.DS_MODEL ||
                            itemCLSID == DSCLSID.DS_CAD_PARAMETER_SET)
                        {
                            lock (_currentOperationLock)
                            {
                                _isMechanicalEditorBusy = false;
                            }
                        }
                    }
                    break;

                case DSAppObj.DSProcessingStateType.APPLICATION_LOAD:
                    lock (_currentOperationLock)
                    {
                        _isMechanicalEditorBusy = false;
                    }
                    break;
            }
            return (int)DSAppObj.DSCmdOutcome.Succeeded;
        }

        /// <summary>
        /// A menu command is about to run: adds one busy reason. The setter takes the lock itself.
        /// </summary>
        public int OnBeforeCommand(object sender, object args)
        {
            _isMechanicalEditorBusy = true;
            return (int)DSAppObj.DSCmdOutcome.Succeeded;
        }

        /// <summary>
        /// The command has finished: removes one busy reason, and drains the queue if the count
        /// reaches zero.
        /// </summary>
        public int OnAfterCommand(object sender, object args)
        {
            _isMechanicalEditorBusy = false;
            return (int)DSAppObj.DSCmdOutcome.Succeeded;
        }

        #endregion

        /// <summary>
        /// Wait till the remoting is initialized
        /// </summary>
        public void WaitForRemotingInitialization()
        {
            // Blocks the calling thread until Initialize finishes. Only one waiter is released per
            // successful Initialize, because the event resets itself.
            _remotingInitializedEvent.WaitOne();
        }

        /// <summary>
        /// Method to initialize the remoting event handler.
        /// Since the remoting initialization happens later,
        /// this method is called once the object is initialized
        /// </summary>
        public void InitializeApplicationEventHandlers()
        {
            // The callback is wrapped as a native delegate and queued on the UI work item queue,
            // and its pointer is removed after QueueUIWorkItem returns. GC.KeepAlive holds the
            // local delegate until that point, since native code knows only its raw pointer.
            if (_connectEventHandlersCallback != null)
            {
                AnsDelegateFunc hndrDelegate = new AnsDelegateFunc(ConnectEventHandlersDelegateCallback);
                AnsCore.AnsDelegate uiWorkItem = new AnsCore.AnsDelegate();
                IntPtr delegatePtr = Marshal.GetFunctionPointerForDelegate(hndrDelegate);
                uiWorkItem.AddCFncPtr(delegatePtr);
                DSWBUtils.AnsUIWorkItemQueue uiQueue = new DSWBUtils.AnsUIWorkItemQueue();
                uiQueue.QueueUIWorkItem(uiWorkItem, null, true);
                uiWorkItem.RemoveCFncPtr(delegatePtr);
                GC.KeepAlive(hndrDelegate);
            }
        }

        /// <summary>
        /// Callback method that calls the method (passed during Initialize) to create event handlers. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private int ConnectEventHandlersDelegateCallback(Object sender, Object args)
        {
            // Runs the routine supplied to Initialize and reports Succeeded; exceptions from it
            // are not caught here.
            _connectEventHandlersCallback();
            return (int)DSAppObj.DSCmdOutcome.Succeeded;
        }


        /// <summary>
        /// Determines if mechanical editor has license
        /// </summary>
        /// <returns>True if license available, False otherwise</returns>
        public bool MechanicalEditorHasLicense()
        {
            // Any COMException from doInterfaceExists means no license. Other exception types,
            // including a failed cast of the applet, are not caught.
            try
            {
                ((AnsysWB.IWBACLEProvider)_applet).doInterfaceExists();
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // COMException is really expected here. 
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines if all the application objects are licensed
        /// </summary>
        public bool AllMechanicalEditorObjectsLicensed()
        {
            // Read straight from the application object, with no busy test.
            return _app.AllObjectsLicensed;
        }

        /// <summary>
        /// Verify Licensing State
        /// </summary>
        /// <param name="EnvId">Environment Id</param>
        public void VerifyLicensingState(int EnvId)
        {
            // Checked call: throws ApplicationBusyException if the editor is busy or another
            // checked call is running.
            CallSimulationWB2APIMethod(delegate
                {
                    _simulationUIMgr.SimulationWB2APIHandler.VerifyLicensingState(EnvId);
                });
        }

        /// <summary>
        /// Throw busy exception if mechanical editor is busy
        /// </summary>
        public void ThrowBusyExceptionIfMechanicalEditorBusy()
        {
            // An empty callback still goes through the whole checked protocol: the busy test,
            // claiming and freeing the slot, and draining the queue in the finally.
            CallSimulationWB2APIMethod(delegate
                {
                    // Do nothing. This will throw a busy excpetion if mechanical editor is busy.
                });
        }

        /// <summary>
        /// Allows the busy api call
        /// </summary>
        /// <param name="AllowBusyAPICall">if true does not look for mecnaical editor is busy or not to call the APIs.</param>
        public void SetAllowBusyAPICall(bool AllowBusyAPICall)
        {
            // Affects every later checked-wrapper call; it is written without taking the lock.
            _allowBusyAPICall = AllowBusyAPICall;
        }

        /// <summary>
        /// Viewgeometry 
        /// </summary>
        /// <param name="modelId">modelId</param>
        public void ViewGeometry(int modelId)
        {
            // Forwards the model id to the handler inside the checked wrapper.
            CallSimulationWB2APIMethod(delegate
                {
                    _simulationUIMgr.SimulationWB2APIHandler.ViewGeometry(modelId);
                });
        }

        /// <summary>
        /// Attach to Geometry
        /// </summary>
        /// <param name="strPIName">PIName</param>
        /// <param name="strFileName">FileName</param>
        /// <param name="prototypeId">PrototypeId</param>
        /// <param name="allowMeshing">AllowMeshing</param>
        /// <param name="breakAssoc">breakAssoc</param>
        /// <returns>modelId</returns>
        public int AttachToGeometry(string strPIName, string strFileName, int prototypeId, bool allowMeshing, ModelAssemblyFileOptions modelAssemblyFileOptions, out bool breakAssoc)
        {
            // A lambda cannot use an out parameter, so the flag goes through a local that the
            // lambda passes by ref, and it is copied to breakAssoc afterwards. With null options,
            // the handler receives null instead of a wrapper.
            bool breakAssocLocal = false;
            int modelId = CallSimulationWB2APIMethod(() => _simulationUIMgr.SimulationWB2APIHandler.AttachGeometry(strPIName, strFileName, prototypeId, allowMeshing, true,
                modelAssemblyFileOptions == null ? null : new ModelAssemblyFileOptionsWrapper(modelAssemblyFileOptions), ref breakAssocLocal));
            breakAssoc = breakAssocLocal;
            return modelId;
        }

        /// <summary>
        /// AttachMesh
        /// </summary>
        /// <param name="strFileName">strFileName</param>
        /// <param name="prototypeId">prototypeId</param>
        /// <returns>meshId</returns>
        public int AttachMesh(string strFileName, int prototypeId)
        {
            // Returns the handler's mesh id unchanged.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.AttachMesh(strFileName, prototypeId, true);
            });
        }

        /// <summary>
        /// Deletes the Imported Loads
        /// </summary>
        /// <param name="bsId">BsId</param>
        /// <param name="iEnvId">Imported Loads Environment Id</param>
        public void DeleteImportedLoadsById(string bsId, int iEnvId)
        {
            // Checked call; the busy and slot rules of the wrapper apply.
            CallSimulationWB2APIMethod(delegate
                {
                    _simulationUIMgr.SimulationWB2APIHandler.DeleteImportedLoadsById(bsId, iEnvId);
                });
        }

        /// <summary>
        /// Gets the cell state
        /// </summary>
        /// <param name="iCellType">CellType</param>
        /// <param name="idSystem">IdSystem</param>
        /// <returns>CellState</returns>
        public WB2CellState GetCellState(int iCellType, int idSystem)
        {
            // Translates the native cell state into WB2CellState. Only dirty, refresh and updated
            // are mapped, and any other value becomes csUnknown.
            return CallSimulationWB2APIMethod(() =>
            {
                DSObjectTypes.CellState state = (DSObjectTypes.CellState)_simulationUIMgr.SimulationWB2APIHandler.GetCellState(iCellType, idSystem);
                switch (state)
                {
                    case DSObjectTypes.CellState.csDirty:
                        return WB2CellState.csDirty;
                    case DSObjectTypes.CellState.csRefresh:
                        return WB2CellState.csRefresh;
                    case DSObjectTypes.CellState.csUpdated:
                        return WB2CellState.csUpdated;
                    default:
                        return WB2CellState.csUnknown;
                }
            });
        }

        /// <summary>
        /// Gets the Model for the prototype id
        /// </summary>
        /// <param name="prototypeId">PrototypeId</param>
        /// <returns>ModelId</returns>
        public int GetModelId(int prototypeId)
        {
            // Returns the handler's model id for the prototype unchanged.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.GetModelID(prototypeId);
            });
        }

        /// <summary>
        /// Resets the Model
        /// </summary>
        /// <param name="modelId">ModelId</param>
        public void ResetModelParameters(int modelId)
        {
            // Checked call forwarding the model id.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.ResetModelParameters(modelId);
            });
        }

        /// <summary>
        /// Gets the Mesh for the model id
        /// </summary>
        /// <param name="modelId">ModelId</param>
        /// <returns>meshId</returns>
        public int GetMeshId(int modelId)
        {
            // Returns the handler's mesh id for the model unchanged.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.GetMeshID(modelId);
            });
        }

        /// <summary>
        /// Updates Model
        /// </summary>
        /// <param name="modelId">ModelId</param>
        public CellUpdateStatus UpdateModel(int modelId)
        {
            // Brackets the native update with the failure check: subscribe CheckModelUpdateError,
            // clear the flag, update, then read the flag. The finally unsubscribes even if the
            // update throws.
            return CallSimulationWB2APIMethod(delegate
            {
                try
                {
                    // Subscribing ProcessingState Finished event
                    SubscribeProcessingStateFinishedDelegate(CheckModelUpdateError);

                    // Cleared after subscribing and before updating, so a flag left over from an
                    // earlier update cannot fail this one.
                    _updateErrorExists = false;

                    _simulationUIMgr.SimulationWB2APIHandler.UpdateModel(modelId);

                    // Only failures reported before UpdateModel returns are seen here.
                    if (_updateErrorExists == true)
                        return CellUpdateStatus.usFailed;

                    return CellUpdateStatus.usSucceeded;
                }
                finally
                {
                    // Unsubscribing ProcessingState Finished event
                    UnsubscribeProcessingStateFinishedDelegate(CheckModelUpdateError);
                }
            });
        }

        /// <summary>
        /// Gets the Assembly Mesh.
        /// </summary>
        /// <returns>True if Assembly is available, false other wise</returns>
        public bool GetAssemblyMesh()
        {
            // Returns the handler's answer unchanged, inside the checked wrapper.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.GetAssemblyMesh();
            });
        }

        /// <summary>
        /// Gets the Meshing Solver Setting.
        /// </summary>
        /// <returns>Solver Setting option, 0-Unknown, 1-Nonlinear, 2-Linear</returns>
        public int GetMeshingSolverSetting()
        {
            // Returns the handler's integer setting unchanged.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.GetMeshingSolverSetting();
            });
        }

        /// <summary>
        /// Determines if database file is opened in Simulation
        /// </summary>
        /// <param name="strDSDBFile">Database file path</param>
        /// <returns>True if database file is opened, otherwise False</returns>
        public bool IsDSDBOpen(string strDSDBFile)
        {
            // Checked query on the given database path.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.IsDSDBOpen(strDSDBFile);
            });
        }

        /// <summary>
        /// Generate Model Assembly Output
        /// </summary>
        /// <param name="geometryFile">Geometry file</param>
        /// <param name="meshFile">Mesh file</param>
        public void GenerateModelAssemblyOutput(string geometryFile, string meshFile)
        {
            // Checked call passing both file names straight through.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.GenerateModelAssemblyOutput(geometryFile, meshFile);
            });
        }

        /// <summary>
        /// Prepare Database for Model Assembly
        /// </summary>
        /// <param name="databaseFile">databaseFile</param>
        /// <returns>True if Assembly build is successful, otherwise False</returns>
        public bool PrepareDatabaseForModelAssembly(string databaseFile)
        {
            // Returns the handler's result unchanged.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.PrepareDatabaseForModelAssembly(databaseFile);
            });
        }

        /// <summary>
        /// Not routed through any wrapper, so there is no busy test, no slot and no COM error
        /// translation. Workbench is put into silent mode for the duration and restored in the
        /// finally even if assembly throws.
        /// </summary>
        public ModelAssemblyOutput Assemble(ref ModelAssemblyFileOptions modelAssemblyFileOptions, ref AssemblyOptions assemblyOptions)
        {            
            _wb.Silent = true;
            try
            {
                // A new converter is built for each call from the string table and the current
                // handler.
                var modelCoverterHelper = new ModelConverterHelper(_stringTable, _simulationUIMgr.SimulationWB2APIHandler);
                return modelCoverterHelper.Assemble(modelAssemblyFileOptions, assemblyOptions);
            }
            finally
            {
                _wb.Silent = false;
            }
        }

        /// <summary>
        /// Assemble Databases
        /// </summary>
        /// <param name="modelAssemblyFileOptions">ModelAssemblyFileOptions</param>
        /// <param name="options">Options</param>
        /// <returns>True if Assembly build is successful, otherwise False</returns>
        public bool AssembleDatabases(ModelAssemblyFileOptions modelAssemblyFileOptions, AssemblyOptions options)
        {
            // Both option objects are wrapped before being passed to the handler.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.AssembleDatabases(new ModelAssemblyFileOptionsWrapper(modelAssemblyFileOptions),
                    new AssemblyOptionsWrapper(options));
            });
        }

        /// <summary>
        /// Update CellIds 
        /// </summary>
        /// <param name="containerDisplayInfo">Component Id and corresponding container display info</param>
        /// <param name="nameType">Cell Name Type Option(0-Cell IDs, 1-Display Text)</param>
        public void UpdateModelAssemblyDataCellIds(Dictionary<string, string[]> containerDisplayInfo, int nameType)
        {
            // Each entry's value array must hold at least three items: container id at 0, display
            // text at 1 and reference location at 2. The four collections grow together, so
            // position n in each refers to the same component.
            CallSimulationWB2APIMethod(delegate
            {
                var componentId = new AnsBSTRColl();
                var containerId = new AnsBSTRColl();
                var displayText = new AnsBSTRColl();
                var referenceLocation = new AnsBSTRColl();

                foreach (var componentInfo in containerDisplayInfo)
                {
                    //Passing empty string as it is not accepting null value
                    componentId.Add(componentInfo.Key ?? String.Empty);
                    containerId.Add(componentInfo.Value[0] ?? String.Empty);
                    displayText.Add(componentInfo.Value[1] ?? String.Empty);
                    referenceLocation.Add(componentInfo.Value[2] ?? String.Empty);
                }

                // Display text comes before container id in this argument list.
                _simulationUIMgr.SimulationWB2APIHandler.UpdateModelAssemblyDataCellIds(componentId, displayText, containerId, referenceLocation, nameType);
            });


        }

        /// <summary>
        /// Save DSDB
        /// </summary>
        /// <param name="strDSDBFile">DSDB File</param>
        public void SaveDSDB(string strDSDBFile)
        {
            CallSimulationWB2APIMethod(delegate
            {
                // Saves to the given file; two empty strings fill the handler's remaining
                // parameters.
                _simulationUIMgr.SimulationWB2APIHandler.SaveDSDB(strDSDBFile, String.Empty, String.Empty);
            });
        }

        /// <summary>
        /// Open DSDB
        /// </summary>
        /// <param name="strDSDBFile">DSDB File</param>
        public void OpenDSDB(string strDSDBFile)
        {
            CallSimulationWB2APIMethod(delegate
            {
                // The path is split into name and folder: D:\runs\part.dsdb gives project name
                // part and directory D:\runs. The name is passed both as the project name and as
                // the last argument.
                string projectName = System.IO.Path.GetFileNameWithoutExtension(strDSDBFile);
                string projectDirectory = System.IO.Path.GetDirectoryName(strDSDBFile);
                _simulationUIMgr.SimulationWB2APIHandler.OpenDSDB(projectDirectory, projectName, strDSDBFile, projectName);
            });
        }

        /// <summary>
        /// ActivateWB 
        /// </summary>
        public void ActivateWB()
        {
            // Uses the unchecked wrapper, so it runs even while the editor is busy and does not
            // claim the operation slot.
            CallSimulationWB2APIMethodWithoutSimulationBusy(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.ActivateWB(false);
            });
        }

        /// <summary>
        /// Changes the values of the given parameters
        /// </summary>
        /// <param name="modelId">ModelId</param>
        /// <param name="paramIDs">Parameter ids</param>
        /// <param name="paramValues">Parameter values</param>
        /// <returns>True if the values are changed, otherwise False</returns>
        public bool ChangeParameterValues(int modelId, List<string> paramIDs, List<object> paramValues)
        {
            // Ids and values go into two separate collections and are paired only by position, so
            // both lists must be in the same order; their lengths are not compared here.
            return CallSimulationWB2APIMethod(delegate
            {

                AnsCore.IAnsBSTRColl ansBSTRColl = new AnsCore.AnsBSTRColl();
                AnsCore.IAnsVARIANTColl ansVARIANTColl = new AnsCore.AnsVARIANTColl();
                foreach (string paramID in paramIDs)
                {
                    ansBSTRColl.Add(paramID);
                }

                foreach (object paramValue in paramValues)
                {
                    ansVARIANTColl.Add(paramValue);
                }

                return _simulationUIMgr.SimulationWB2APIHandler.ChangeParameterValues(modelId, ansBSTRColl, ansVARIANTColl);
            });
        }
        /// <summary>
        /// Update Model with changed parameters
        /// </summary>
        /// <param name="modelId">ModelId</param>
        /// <param name="bRefreshFromDisk">bRefreshFromDisk</param>
        /// <param name="geometryFilename">geometryFilename</param>
        public void UpdateGeometryUsingSimulationParameters(int modelId, bool bRefreshFromDisk, string geometryFilename)
        {
            // Checked call passing the model id, the refresh flag and the file name straight
            // through.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.UpdateGeometryUsingSimulationParameters(modelId, bRefreshFromDisk, geometryFilename);
            });
        }

        /// <summary>
        /// Extract Parameter
        /// </summary>
        /// <param name="modelId">GeometryModelId</param>
        public void ExtractParameters(int modelId)
        {
            // Checked call forwarding the model id.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.ExtractParameters(modelId);
            });
        }

        /// <summary>
        /// Run Script
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <returns>Always null</returns>
        public string RunScript(string fileName)
        {
            // Dispatches on the exact extension text: .js goes to RunScript, and .py goes to
            // RunPythonScript with an empty first argument. The comparison is case-sensitive, so
            // .JS or any other extension runs nothing. The result is always null.
            return CallSimulationWB2APIMethod<string>(delegate
            {
                var scriptFile = new System.IO.FileInfo(fileName);
                string extension = scriptFile.Extension;
                if (extension == ".js")
                {
                    _simulationUIMgr.SimulationWB2APIHandler.RunScript(fileName);
                }
                else if (extension == ".py")
                {
                    _simulationUIMgr.SimulationWB2APIHandler.RunPythonScript(String.Empty, fileName);
                }
                return null;
            });
        }

        /// <summary>
        /// Update Global Preferences
        /// </summary>
        /// <param name="globalUpdateEventArgs">Simulation Global Udpated Event Arguments</param>
        public void UpdateGlobalPreferences(GlobalPreferencesUpdateEventArgs globalUpdateEventArgs)
        {
            // Preferences must be a Dictionary<string, object>. Each entry becomes a two-item
            // collection of key then value nested in the outer collection, so one entry Size=5
            // arrives as ((Size, 5)).
            CallSimulationWB2APIMethod(delegate
            {
                AnsCore.IAnsVARIANTColl ansVARIANTColl = new AnsCore.AnsVARIANTColl();
                foreach (KeyValuePair<string, object> preference in (Dictionary<string, object>)globalUpdateEventArgs.Preferences)
                {
                    AnsCore.IAnsVARIANTColl keyNameValueSetList = new AnsCore.AnsVARIANTColl();
                    keyNameValueSetList.Add(preference.Key);
                    keyNameValueSetList.Add(preference.Value);
                    ansVARIANTColl.Add(keyNameValueSetList);
                }

                _simulationUIMgr.SimulationWB2APIHandler.UpdateGlobalPreferences(ansVARIANTColl);
            });
        }

        /// <summary>
        /// Update Geometry Preferences
        /// </summary>
        /// <param name="globalUpdateEventArgs">Simulation Global Udpated Event Arguments</param>
        public void UpdateGeometryPreferences(GlobalPreferencesUpdateEventArgs globalUpdateEventArgs)
        {
            // Same nested key/value packing as UpdateGlobalPreferences, sent to
            // UpdateGeometryPreferences instead.
            CallSimulationWB2APIMethod(delegate
            {
                AnsCore.IAnsVARIANTColl ansVARIANTColl = new AnsCore.AnsVARIANTColl();
                foreach (KeyValuePair<string, object> preference in (Dictionary<string, object>)globalUpdateEventArgs.Preferences)
                {
                    AnsCore.IAnsVARIANTColl keyNameValueSetList = new AnsCore.AnsVARIANTColl();
                    keyNameValueSetList.Add(preference.Key);
                    keyNameValueSetList.Add(preference.Value);
                    ansVARIANTColl.Add(keyNameValueSetList);
                }

                _simulationUIMgr.SimulationWB2APIHandler.UpdateGeometryPreferences(ansVARIANTColl);
            });
        }

        /// <summary>
        /// Update CAD File Path
        /// </summary>
        /// <param name="filePath">Updated CAD file path</param>
        /// <param name="plugInName">PlugIn Name</param>
        public void UpdateCADFilePath(string filePath, string plugInName)
        {
            // Checked call passing the path and plug-in name through.
            CallSimulationWB2APIMethod(delegate 
                { 
                    _simulationUIMgr.SimulationWB2APIHandler.UpdateCADFilePath(filePath, plugInName);
                });
        }

        /// <summary>
        /// Gets the Mesh file from workbench bassed on the option
        /// </summary>
        /// <param name="workingDirectory">Directory to write mesh file</param>
        /// <param name="type">Mesh Option, Global or Model</param>
        /// <param name="id">Model Id</param>
        /// <returns></returns>
        public string WriteMeshFile(string workingDirectory, string type, int id)
        {
            // Passes an empty string as the third argument and returns the handler's string
            // unchanged.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.WriteMeshFile(workingDirectory, type, String.Empty, id);
            });
        }

        /// <summary>
        /// Gets the mesh generation error string of the solution
        /// </summary>
        /// <param name="EntityType">EntityType</param>
        /// <returns>Mesh generation error string</returns>
        public string GetMeshGenerationErrorString(string EntityType)
        {
            // Returns the handler's error text for the entity type unchanged.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.GetMeshGenerationErrorString(EntityType);
            });
        }

        /// <summary>
        /// Saves database as an input
        /// </summary>
        /// <param name="simFileName"></param>
        public void SaveDSDBAs(string simFileName)
        {
            // Checked call forwarding the target file name.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.SaveDSDBAs(simFileName);
            });
        }

        /// <summary>
        /// Split Database
        /// </summary>
        /// <param name="workingDirectory">Working directory</param>
        /// <param name="filePath">Database file path</param>
        public List<LegacyDSDBData> SplitDatabase(string workingDirectory, string filePath)
        {
            // The handler returns one flat, 1-based collection with 29 slots per record. Slots 0
            // to 20 hold scalars and slots 21 to 28 hold nested collections.
            return CallSimulationWB2APIMethod(delegate
            {
                var searchLoads = _simulationUIMgr.SimulationWB2APIHandler.SplitDatabase(workingDirectory, filePath, false, string.Empty);

                // Get all the requested data

                var loadData = new List<LegacyDSDBData>();

                // Stride between the first slots of consecutive records.
                const uint ValuesPerData = 29;

                // Example: Count 58 gives records starting at 1 and 30; the next start, 59,
                // exceeds 58 and ends the loop.
                for (uint i = 1; i <= searchLoads.Count; i += ValuesPerData)
                {
                    // Nested slots are converted first; the helpers return empty lists for missing
                    // or non-collection values.
                    var modelPlugInPaths = ToStringList(searchLoads[i + 21]);
                    var loadContexts = ToStringList(searchLoads[i + 22]);
                    var contactRegions = ToStringList(searchLoads[i + 23]);
                    var parameterList = ToCreateParameterArgsList(searchLoads[i + 24]);
                    var overideParameters = ToCreateParameterArgsList(searchLoads[i + 25]);
                    var residualVectorParameters = ToCreateParameterArgsList(searchLoads[i + 26]);
                    var parameterValues = ToObjectList(searchLoads[i + 27]);
                    var enclosureRegionsList = ToStringList(searchLoads[i + 28]);

                    var modelPlugInName = searchLoads[i + 0] as string;
                    var userPath = searchLoads[i + 1] as string;
                    var runProgram = searchLoads[i + 2] as string;
                    var runArgument = searchLoads[i + 3] as string;
                    var inputFileName = searchLoads[i + 4] as string;
                    var inputFormat = searchLoads[i + 5] as string;
                    var outputFileName = searchLoads[i + 6] as string;
                    var outputFormat = searchLoads[i + 7] as string;
                    var materialFileName = searchLoads[i + 8] as string;
                    var materialFormat = searchLoads[i + 9] as string;
                    var activeScriptFileName = searchLoads[i + 10] as string;
                    var activeArgumentFileName = searchLoads[i + 11] as string;
                    var dxImportType = searchLoads[i + 12] as string;
                    var dxImportFormat = searchLoads[i + 13] as string;
                    var contactRegionsFileName = searchLoads[i + 14] as string;
                    var contactRegionsFormat = searchLoads[i + 15] as string;
                    // Slots 16 and 20 are unboxed directly, so they must hold booleans. The string
                    // slots use as and become null for other types.
                    var enclosureStructure = (bool)searchLoads[i + 16];
                    var bodyInteractionScope = searchLoads[i + 17] as string;
                    var residualVectorFileName = searchLoads[i + 18] as string;
                    var residualVectorsFormat = searchLoads[i + 19] as string;
                    var residualVectorsEnabled = (bool)searchLoads[i + 20];

                    //
                    // Add the data to the return volume
                    //

                    loadData.Add(new LegacyDSDBData(modelPlugInName, userPath, runProgram, runArgument, inputFileName, inputFormat,
                        outputFileName, outputFormat, materialFileName, materialFormat, activeScriptFileName,
                        activeArgumentFileName, dxImportType, dxImportFormat, loadContexts, contactRegions,
                        contactRegionsFileName, contactRegionsFormat, enclosureStructure,
                        bodyInteractionScope, residualVectorFileName, residualVectorsFormat, residualVectorsEnabled,
                        modelPlugInPaths, parameterList, overideParameters, residualVectorParameters,
                        parameterValues, enclosureRegionsList));
                }
                return loadData;
            });
        }

        /// <summary>
        /// Collects the non-empty strings of a variant collection
        /// </summary>
        private static List<string> ToStringList(object value)
        {
            var list = new List<string>();
            var collection = value as AnsCore.IAnsVARIANTColl;
            if (collection != null)
            {
                // Variant collections are 1-based. Entries that are not strings, or that are
                // empty, are dropped, so the result can be shorter than the collection.
                for (uint j = 1; j <= collection.Count; j++)
                {
                    var text = collection[j] as string;
                    if (!string.IsNullOrEmpty(text))
                    {
                        list.Add(text);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Collects the parameter arguments of a variant collection
        /// </summary>
        private static List<CreateParameterArgs> ToCreateParameterArgsList(object value)
        {
            var list = new List<CreateParameterArgs>();
            var collection = value as AnsCore.IAnsVARIANTColl;
            if (collection != null)
            {
                for (uint j = 1; j <= collection.Count; j++)
                {
                    // Entries that are not IAnsCreateParameterEventArgs are skipped.
                    var item = collection[j] as DSAppObj.IAnsCreateParameterEventArgs;
                    if (item != null)
                    {
                        list.Add(ParamHelper.GetCreateParamArgsFromInterface(item));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Collects the non-null values of a variant collection
        /// </summary>
        private static List<object> ToObjectList(object value)
        {
            var list = new List<object>();
            var collection = value as AnsCore.IAnsVARIANTColl;
            if (collection != null)
            {
                // Only null entries are dropped; the rest keep their order.
                for (uint j = 1; j <= collection.Count; j++)
                {
                    var item = collection[j];
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Filter Analysis 
        /// </summary>
        /// <param name="filter">Analysis Filtering Event Arguments</param>
        public void FilterAnalysis(AnalysisFilteringEventArgs filter)
        {
            // The filter collection is built before the checked call, so this part runs even if
            // the call is then refused as busy.
            var filters = new SimFilters.SimulationFilterCollection();

            foreach (var analysisFilter in filter.AnalysisFilters)
            {
                var simfilter = filters.AddSimulationFilter() as SimFilters.ISimulationFilter;
                simfilter.AnalysisType = analysisFilter.AnalysisType;
                simfilter.PhysicsType = analysisFilter.PhysicsType;
                simfilter.SolverName = analysisFilter.SolverType;
                // DSId is cast to int for Location.
                simfilter.Location = (int)analysisFilter.DSId;
            }

            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.FilterAnalysis(filters);
            });

        }

        /// <summary>
        /// Change Object Cell Id
        /// </summary>
        /// <param name="objectId">ObjectId </param>
        /// <param name="newCellId">NewCellId</param>
        public void ChangeObjectCellId(int objectId, string newCellId)
        {
            // Checked call passing the object id and new cell id through.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.ChangeObjectCellID(objectId, newCellId);
            });
        }

        /// <summary>
        /// Cleans the model
        /// </summary>
        /// <param name="modelId">ModelId</param>
        public void CleanModel(int modelId)
        {
            // Checked call forwarding the model id.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.CleanModel(modelId);
            });
        }

        /// <summary>
        /// Gets the simulation parameters count
        /// </summary>
        /// <returns>No of simulation parameters</returns>
        public int GetSimulationParametersCount()
        {
            // Returns the handler's count unchanged.
            return CallSimulationWB2APIMethod(delegate
            {
                return _simulationUIMgr.SimulationWB2APIHandler.GetSimulationParametersCount();
            });
        }

        /// <summary>
        /// Extracts the simulation parameters
        /// </summary>
        public void ExtractSimulationParameters()
        {
            CallSimulationWB2APIMethod(delegate
            {
                // Invoked by name through the dispatch helper on the script object set in
                // Initialize, not through the handler; Close detaches that object.
                _dispHelper.InvokeMethod("AlbionExtractSimulationParameters");
            });
        }

        /// <summary>
        /// Updates the cad parameters from cad
        /// </summary>
        /// <param name="modelId">ModelId</param>
        public void UpdateCADParametersFromCAD(int modelId)
        {
            // Checked call forwarding the model id.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.UpdateCADParametersFromCAD(modelId);
            });
        }

        /// <summary>
        /// Sets the working path
        /// </summary>
        /// <param name="modelId">Model Id</param>
        /// <param name="strDirectory">Model Directory</param>
        public void SetModelDirectory(int modelId, string strDirectory)
        {
            // Checked call passing the model id and directory through.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.SetModelDirectory(modelId, strDirectory);
            });
        }

        /// <summary>
        /// Sets the scratch solution directory used for external analysis
        /// </summary>
        /// <param name="modelId">Mechanical Model Id</param>
        /// <param name="strDirectory">Model Directory</param>
        public void SetScratchSolutionDirectory(int modelId, string strDirectory)
        {
            // Checked call passing the model id and directory through.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.SetScratchSolutionDirectory(modelId, strDirectory);
            });

        }

        /// <summary>
        /// Stops the Meshing
        /// </summary>
        public void StopProcessing()
        {
            // Unchecked, so a stop request can run while the editor is busy or while a checked
            // call owns the slot.
            CallSimulationWB2APIMethodWithoutSimulationBusy(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.StopProcessing();
            });
        }

        /// <summary>
        /// Set the system caption
        /// </summary>
        /// <param name="ModelId">model id</param>
        /// <param name="strSystemCaption">system caption</param>
        public void SetSystemCaptionInModel(int ModelId, string strSystemCaption)
        {
            // Checked call passing the model id and caption through.
            CallSimulationWB2APIMethod(delegate
            {
                _simulationUIMgr.SimulationWB2APIHandler.SetSystemCaptionInModel(ModelId, strSystemCaption);
            });
        }

        /// <summary>
        /// Gets parameter units for given ids
        /// </summary>
        /// <param name="modelID">Model Id</param>
        /// <param name="paramIDs">List of param ids</param>
        /// <returns>List of units for the param ids</returns>
        public List<string> GetParameterUnits(int modelID, List<string> paramIDs)
        {
            // Units come back in a 1-based collection whose count is read once before the loop;
            // the list keeps the returned order.
            return CallSimulationWB2APIMethod(delegate 
            {
                AnsCore.IAnsBSTRColl ansBSTRColl = new AnsCore.AnsBSTRColl();
                foreach (string paramID in paramIDs)
                {
                    ansBSTRColl.Add(paramID);
                }
                AnsCore.IAnsBSTRColl unitsColl = _simulationUIMgr.SimulationWB2APIHandler.GetParameterUnits(modelID, ansBSTRColl);
                List<string> units = new List<string>();
                for (uint i = 1u, coll_sz = unitsColl.Count; i <= coll_sz; i++)
                {
                    units.Add(unitsColl[i]);
                }
                return units;
            });
        }

        /// <summary>
        /// Sets ProcessingState to OBJECT_SAVE so that IsDirty flag is set to false
        /// </summary>
        public void SetProjectSaved()
        {
            // Unchecked wrapper: runs during busy periods without claiming the slot.
            CallSimulationWB2APIMethodWithoutSimulationBusy(() => 
            {
                _simulationUIMgr.SimulationWB2APIHandler.SetProjectSaved();
            });
        }

        /// <summary>
        /// Export Geometry ASM file
        /// </summary>
        /// <param name="pmdbFileName">output PMDB file name</param>
        public void ExportGeometryASM(string pmdbFileName)
        {
            // Checked call forwarding the output file name.
            CallSimulationWB2APIMethod(() =>
            {
                _simulationUIMgr.SimulationWB2APIHandler.ExportGeometryASM(pmdbFileName);
            });
        }

        /// <summary>
        /// Export Mesh ASM file
        /// </summary>
        /// <param name="acmoFileName">output mesh file name</param>
        public void ExportMeshASM(string acmoFileName)
        {
            // Checked call forwarding the output file name.
            CallSimulationWB2APIMethod(() =>
            {
                _simulationUIMgr.SimulationWB2APIHandler.ExportMeshASM(acmoFileName);
            });
        }

        /// <summary>
        /// Export Journal ASM file
        /// </summary>
        /// <param name="wbjnFileName">output journal file name</param>
        public void ExportJournalASM(string wbjnFileName)
        {
            // Checked call forwarding the output file name.
            CallSimulationWB2APIMethod(() =>
            {
                _simulationUIMgr.SimulationWB2APIHandler.ExportJournalASM(wbjnFileName);
            });
        }

        /// <summary>
        /// Checks for specified CAD parameters
        /// </summary>
        /// <param name="modelId">Gemoetry Model Id</param>
        /// <param name="paramIDs">Parameter IDs to query for</param>
        /// <returns>true if any of the parameter exists, false otherwise</returns>
        public bool HasCADParameter(int modelId, List<string> paramIDs)
        {
            // Returns the handler's single answer for the whole id list.
            return CallSimulationWB2APIMethod(() =>
            {
                AnsCore.IAnsBSTRColl ansBSTRColl = new AnsCore.AnsBSTRColl();
                foreach (string paramID in paramIDs)
                {
                    ansBSTRColl.Add(paramID);
                }

                return _simulationUIMgr.SimulationWB2APIHandler.HasCADParameter(modelId, ansBSTRColl);
            });
        }

        /// <summary>
        /// Exports the Mechanical database into a clean database file.
        /// </summary>        
        public WB2ExportDBResult ExportDB(WB2ExportDBArgs exportDBArgs)
        {
            // Copies the arguments into the native ExportDBArgs, exports, and converts each
            // returned parameter item. Any non-COM exception inside yields null, while a
            // COMException leaves the lambda and is translated by the wrapper.
            return CallSimulationWB2APIMethod(() =>
            {
                try
                {
                    var exportDBArguments = new DssSim.ExportDBArgs();                  
                    exportDBArguments.FilePath = exportDBArgs.FilePath;
                    exportDBArguments.ModelDirectory = exportDBArgs.ModelDirectory;
                    exportDBArguments.ProjectDirectory = exportDBArgs.ProjectDirectory;
                    exportDBArguments.EnvironmentIdToKeep = exportDBArgs.EnvironmentIdToKeep;
                    // CleanImportedLoads becomes CleanSetup.
                    exportDBArguments.CleanSetup = exportDBArgs.CleanImportedLoads;

                    var exportDBResult = _simulationUIMgr.SimulationWB2APIHandler.ExportDB(exportDBArguments);

                    var result = new WB2ExportDBResult();
                    
                    // The returned collection is 1-based. Each item is read with as, and
                    // ConvertToCreateParameterArgs reads its properties directly.
                    AnsCore.IAnsVARIANTColl parameterArgsList = exportDBResult.CreateParameterArgsCollection as AnsCore.IAnsVARIANTColl;
                    for (uint i = 1; i <= parameterArgsList.Count; ++i)
                    {
                        DSAppObj.IAnsCreateParameterEventArgs item =
                            parameterArgsList[i] as DSAppObj.IAnsCreateParameterEventArgs;

                        var createParamArgs = new CreateParameterArgs();

                        ConvertToCreateParameterArgs(item, createParamArgs);
                        
                        result.ListCreateParameterArgs.Add(createParamArgs);
                    } 
                    
                    return result;
                }
                catch (Exception e) when (!(e is System.Runtime.InteropServices.COMException))
                {
                    return null;    
                }

            });
        }

        /// <summary>
        /// Checks if the Mechanical database is modified.
        /// </summary>        
        public bool IsMechanicalDatabaseModified()
        {
            // Reads IsModified from the application object, but still inside the checked wrapper,
            // so it throws while the editor is busy.
            return CallSimulationWB2APIMethod(() =>                                               
                { return _app.IsModified(); }
            );
        }

        /// <summary>
        /// Sets all the state events to Synchronous Event.
        /// </summary>        
        public void SetAllStateEventsSynchronous(bool eventsSynchronous)
        {
            // Sets the property through a cast to ISimulationWB2APIQuery, inside the unchecked
            // wrapper.
            CallSimulationWB2APIMethodWithoutSimulationBusy(() =>
            {
                (_simulationUIMgr.SimulationWB2APIHandler as DssSim.ISimulationWB2APIQuery).AreAllStateEventsSynchronous = eventsSynchronous;
            });
        }

        /// <summary>
        /// Filter Parameter Set
        /// </summary>
        /// <param name="nEnvId">Environment Id</param>
        /// <param name="bIncludeModelParameters">Include model parameters</param>
        public List<CreateParameterArgs> FilterParameterSet(int nEnvId, Boolean bIncludeModelParameters)
        {            
            // Same conversion and exception filtering as ExportDB: non-COM failures give null, and
            // COM failures are translated by the wrapper.
            return CallSimulationWB2APIMethod(() =>
            {
                try
                {
                    var createParameterEventArgsList = _simulationUIMgr.SimulationWB2APIHandler.FilterParameterSet(nEnvId, bIncludeModelParameters);
                    var parameterValues = new List<CreateParameterArgs>();
                    for (uint i = 1; i <= createParameterEventArgsList.Count; ++i)
                    {
                        var item = createParameterEventArgsList[i] as DSAppObj.IAnsCreateParameterEventArgs;
                        var createParamArgs = new CreateParameterArgs();

                        ConvertToCreateParameterArgs(item, createParamArgs);
                        
                        parameterValues.Add(createParamArgs);
                    }

                    return parameterValues;
                }
                catch (Exception e) when (!(e is System.Runtime.InteropServices.COMException))
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Check if ACLE is available.
        /// Checks if the license file exists. 
        /// </summary>
        public void CheckIfAcleIsAvailable()
        {
            // The only user of the queueing wrapper. While busy, or while another checked call
            // runs, the check is deferred rather than refused, and only one instance waits in the
            // queue.
            CallSimulationWB2APIMethodQueueSingleInstanceOfMethodIfBusy(() =>
            {
                _simulationUIMgr.SimulationWB2APIHandler.CheckIfAcleIsAvailable();
            });
        }
        
        /// <summary>
        /// Lock the mechanical editor. 
        /// </summary>
        public void LockEditor()
        {
            // false disables the editor; UnlockEditor passes true.
            CallSimulationWB2APIMethod(() =>
            {
                _simulationUIMgr.SimulationWB2APIHandler.ChangeEditorEnabledState(false);
            });
        }
        
        /// <summary>
        /// Unlock the mechanical editor. 
        /// </summary>
        public void UnlockEditor()
        {
            // true re-enables the editor through the same handler call LockEditor uses.
            CallSimulationWB2APIMethod(() =>
            {
                _simulationUIMgr.SimulationWB2APIHandler.ChangeEditorEnabledState(true);
            });
        }
        
        /// <summary>
        /// Checkout default license for given license operation.
        /// </summary>
        public void CheckoutDefaultLicense(string licenseCapabilityList)
        {
            CallSimulationWB2APIMethod(()=>
            { 
                // The capability list goes first; two empty strings fill the remaining arguments.
                _simulationUIMgr.SimulationWB2APIHandler.CheckoutDefaultLicense(licenseCapabilityList, string.Empty, string.Empty);
            });
        }
        
        /// <summary>
        /// Release ACLE license kit.
        /// </summary>
        public void ReleaseLicense()
        {
            // Checked call with no arguments.
            CallSimulationWB2APIMethod(()=>
            { 
                _simulationUIMgr.SimulationWB2APIHandler.ReleaseLicense();
            });
        }

        /// <summary>
        /// Close Mechanical Database file. 
        /// </summary>
        public void CloseDSDB()
        {
            // Checked call with no arguments.
            CallSimulationWB2APIMethod(()=>
            {
                _simulationUIMgr.SimulationWB2APIHandler.CloseDSDB();
            });
        }
        
        /// <summary>
        /// Hides workbench application window. Used in the meshing app standalone mode. 
        /// </summary>
        public void HideApplicationWindow()
        {
            // Checked call with no arguments.
            CallSimulationWB2APIMethod(()=>
            {
                _simulationUIMgr.SimulationWB2APIHandler.HideApplicationWindow();
            });
        }
        
        /// <summary>
        /// Loads mechanical prefernces if hidden. Used in the meshing app standalone mode.
        /// </summary>
        public void LoadPreferences()
        {
            // Checked call with no arguments.
            CallSimulationWB2APIMethod(()=>
            {
                _simulationUIMgr.SimulationWB2APIHandler.LoadPreferences();
            });
        }

        /// <summary>
        /// Copies each property across. Access and type are cast between enums by numeric value, so
        /// both enum pairs must share their numbering. Used by ExportDB and FilterParameterSet; a
        /// null item makes this throw.
        /// </summary>
        internal static void ConvertToCreateParameterArgs(DSAppObj.IAnsCreateParameterEventArgs item, CreateParameterArgs createParamArgs)
        {
            createParamArgs.access = (SimulationParameterAccess)item.Access;
            createParamArgs.folderDSId = item.FolderDSId;
            createParamArgs.id = item.ParamId;
            createParamArgs.Name = item.Name;
            createParamArgs.type = (SimulationParameterType)item.Type;
            createParamArgs.Unit = item.UnitString;
            createParamArgs.UnitSystemName = item.UnitSystemName;
            createParamArgs.Value = item.Value;
            createParamArgs.QuantityName = item.QuantityName;
            createParamArgs.Expression = item.Expression;            
            createParamArgs.ExpressionID = item.ExpressionID;
        }

        /// <summary>
        /// Sets the visibility of parameter tables
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetParameterVisibility(bool isVisible)
        {
            // Checked call passing the visibility flag through.
            CallSimulationWB2APIMethod(() =>
            {
                _simulationUIMgr.SimulationWB2APIHandler.SetParameterVisibility(isVisible);
            });
        }

        /// <summary>
        /// Forwards the model id and flag to SetDesignpointUpdate through the checked wrapper, so
        /// it throws while the editor is busy.
        /// </summary>
        public void SetDesignpointUpdate(int modelId, bool isTrue)
        {
            CallSimulationWB2APIMethod(() =>
            {
                _simulationUIMgr.SimulationWB2APIHandler.SetDesignpointUpdate(modelId, isTrue);
            });
        }
        
        /// <summary>
        /// Attach particular geometry from PartManager(PMDB)
        /// </summary>
        /// <param name="strPIName">PIName</param>
        /// <param name="piPrtMgr">IPmPartMgr</param>
        /// <param name="prototypeId">PrototypeId</param>
        /// <returns>modelId</returns>
        public int AttachPartManager(string strPIName, DSPartMgr.IPmPartMgr piPrtMgr, int prototypeId)
        {
            // Returns the handler's model id, inside the checked wrapper.
            return CallSimulationWB2APIMethod(() => _simulationUIMgr.SimulationWB2APIHandler.AttachPartManager(strPIName, piPrtMgr, prototypeId));
        }

        /// <summary>
        /// Attach to model Assembly Mesh
        /// </summary>
        /// <param name="piAssemblyMesh">AssemblyMesh</param>
        /// <param name="prototypeId">PrototypeId</param>
        /// <param name="validForMeshing">ValidForMeshing</param>
        /// <returns>modelId</returns>
        public int AttachAssemblyMesh(AnsStd.IAssemblyMesh piAssemblyMesh, int prototypeId, bool validForMeshing)
        {
            // Returns the handler's model id, inside the checked wrapper.
            return CallSimulationWB2APIMethod(() => _simulationUIMgr.SimulationWB2APIHandler.AttachAssemblyMesh(piAssemblyMesh, prototypeId, validForMeshing));
        }

        /// <summary>
        /// Initializes Add-ins in simulation Database
        /// </summary>
        public void InitializeAddins()
        {
            // Unchecked wrapper: runs during busy periods without claiming the slot.
            CallSimulationWB2APIMethodWithoutSimulationBusy(() => 
            {
                _simulationUIMgr.SimulationWB2APIHandler.InitializeAddins();
            });
        }

        /// <summary>
        /// Clean Add-ins in simulation Database
        /// </summary>
        public void CleanAddins()
        {
            // Unchecked wrapper, matching InitializeAddins.
            CallSimulationWB2APIMethodWithoutSimulationBusy(() =>
            {
                _simulationUIMgr.SimulationWB2APIHandler.CleanAddins();
            });
        }
 

    }
}
