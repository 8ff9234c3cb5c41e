/*
 * Wraps a value returned by an AX 4 Business Connector call, so callers can walk AOT nodes and
 * call methods on them through IAxaptaObjectWrapper. Each navigation or call method first checks
 * that the wrapped value is an AxaptaObject and throws NotAxaptaObjectException if it is not.
 * Results come back wrapped again, so a primitive or null result can be reached only through
 * ObjectValue or IsNullResult.
 */
using System;
using AXServerConnector.Model;
using Microsoft.Dynamics.BusinessConnectorNet;

namespace AXServerConnector.AX4
{
    public class Axapta4ObjectWrapper : IAxaptaObjectWrapper
    {
        /// <summary>
        /// Can hold an AxaptaObject, a primitive result or null. AxObject returns null unless the
        /// value is an AxaptaObject.
        /// </summary>
        private object axObjectValue = null;
        public Axapta4ObjectWrapper(object axObject)
        {
            axObjectValue = axObject;
        }

        public AxaptaObject AxObject
        {
            get { return axObjectValue as AxaptaObject; }
        }

        public bool IsAxaptaObject => axObjectValue is AxaptaObject;

        public object ObjectValue => axObjectValue;
        public IAxaptaObjectWrapper Call(string methodName, string propertyName, params object[] parameters)
        {
            // The raw return value is kept, so a primitive result stays readable through ObjectValue.
            if (IsAxaptaObject)
                return new Axapta4ObjectWrapper(AxObject.Call(methodName, propertyName , parameters));
            else
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
        }
        /// <summary>
        /// With one string argument, a call such as Call("AOTfindChild", "Fields") binds to this
        /// overload rather than the params one, because C# prefers the non-expanded form.
        /// </summary>
        public IAxaptaObjectWrapper Call(string methodName, string propertyName)
        {
            if (IsAxaptaObject)
                return new Axapta4ObjectWrapper(AxObject.Call(methodName, propertyName));
            else
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
        }

        public IAxaptaObjectWrapper Call(string methodName)
        {
            if (IsAxaptaObject )
            {
                // Like the other overloads, this keeps the raw return value, so primitives such as
                // counts stay readable through ObjectValue.
                return new Axapta4ObjectWrapper(AxObject.Call(methodName));
            }
            else
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
        }

        /// <summary>
        /// Returns the raw property value without wrapping it, so callers convert it themselves,
        /// for example with ToString.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            if (IsAxaptaObject)
                return AxObject.Call("AOTgetProperty", propertyName);
            else
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
        }

        public IAxaptaObjectWrapper GetFirstChild()
        {
            if (IsAxaptaObject)
            {
                return new Axapta4ObjectWrapper(AxObject.Call("AOTfirstChild"));
            }
            else
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
        }

        public IAxaptaObjectWrapper GetNextSibling()
        {
            if (IsAxaptaObject)
            {
                return new Axapta4ObjectWrapper(AxObject.Call("AOTnextSibling"));
            }
            else
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
        }

        /// <summary>
        /// True when the wrapped call returned null, as the connector's sibling loops expect at the
        /// end of a child list.
        /// </summary>
        public bool IsNullResult { get { return axObjectValue == null; } }

        public IAxaptaObjectWrapper Call(string methodName, params object[] parameters)
        {
            if (IsAxaptaObject)
                return new Axapta4ObjectWrapper(AxObject.Call(methodName, parameters));
            else
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
        }

    }

    /// <summary>
    /// Visible only inside this assembly. It is thrown whenever navigation is tried on a value that
    /// is not an AxaptaObject, and that includes null.
    /// </summary>
    class NotAxaptaObjectException : Exception
    {
        public NotAxaptaObjectException(string p) : base(p)
        {
        }
    }
}
