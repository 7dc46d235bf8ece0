// Stand-in for the ANSYS Workbench / Mechanical COM interop (the host, not rebuilt):
// the core objects, delegates and late binding that MeshingHelper uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Ansys.Common.Interop.AnsCoreUtils;

namespace Ansys.Core.Commands
{
    /// <summary>
    /// Thrown when the application is busy with another operation
    /// </summary>
    public class ApplicationBusyException : Exception
    {
        /// <summary>
        /// Creates the exception for the busy operation
        /// </summary>
        public ApplicationBusyException(string operation)
            : base("The application is busy: " + operation)
        {
        }
    }
}

namespace Ansys.Common.Interop.AnsCoreUtils
{
    /// <summary>
    /// A function that the host calls back through a function pointer
    /// </summary>
    public delegate int AnsDelegateFunc(object sender, object args);
}

namespace Ansys.Common.Interop.AnsCoreObjects
{
    /// <summary>
    /// A host event that holds function pointers
    /// </summary>
    public interface INoMarshalAnsDelegate
    {
        void AddCFncPtr(IntPtr fncPtr);
        void RemoveCFncPtr(IntPtr fncPtr);
    }

    /// <summary>
    /// A host event: calls back each function pointer given to it when the host fires it
    /// </summary>
    public class AnsDelegate : INoMarshalAnsDelegate
    {
        private readonly List<IntPtr> _fncPtrs = new List<IntPtr>();

        public void AddCFncPtr(IntPtr fncPtr)
        {
            _fncPtrs.Add(fncPtr);
        }

        public void RemoveCFncPtr(IntPtr fncPtr)
        {
            _fncPtrs.Remove(fncPtr);
        }

        /// <summary>
        /// Fires the event
        /// </summary>
        public void Invoke(object sender, object args)
        {
            foreach (IntPtr fncPtr in _fncPtrs.ToArray())
            {
                Marshal.GetDelegateForFunctionPointer<AnsDelegateFunc>(fncPtr)(sender, args);
            }
        }
    }

    /// <summary>
    /// A 1-based collection, as the host's collections are
    /// </summary>
    public class AnsColl<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();

        public uint Count
        {
            get { return (uint)_items.Count; }
        }

        public T this[uint index]
        {
            get { return _items[(int)index - 1]; }
        }

        public void Add(T item)
        {
            _items.Add(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A 1-based collection of values
    /// </summary>
    public interface IAnsVARIANTColl : IEnumerable<object>
    {
        uint Count { get; }
        object this[uint index] { get; }
        void Add(object item);
    }

    public class AnsVARIANTColl : AnsColl<object>, IAnsVARIANTColl
    {
    }

    /// <summary>
    /// A 1-based collection of strings
    /// </summary>
    public interface IAnsBSTRColl : IEnumerable<string>
    {
        uint Count { get; }
        string this[uint index] { get; }
        void Add(string item);
    }

    public class AnsBSTRColl : AnsColl<string>, IAnsBSTRColl
    {
    }

    /// <summary>
    /// The last error of a host object
    /// </summary>
    public interface IWBErrorInfo
    {
        string LastError { get; }
    }
}

namespace Ansys.Common.Interop.AnsHelper
{
    /// <summary>
    /// Calls the methods of a dispatch object by name
    /// </summary>
    public interface IDispHelper
    {
        void SetDispatch(object dispatch);
        object InvokeMethod(string methodName);
    }

    public class DispHelper : IDispHelper
    {
        private object _dispatch;

        public void SetDispatch(object dispatch)
        {
            _dispatch = dispatch;
        }

        public object InvokeMethod(string methodName)
        {
            // This stub looks the method up by .NET reflection on the object's runtime type and
            // calls it with no arguments, letting the method's own exception through unwrapped,
            // whereas the host's helper calls the method by name through COM late binding.
            return _dispatch.GetType().GetMethod(methodName).Invoke(_dispatch, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
