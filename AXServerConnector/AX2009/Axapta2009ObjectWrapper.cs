/*
 * Wraps one value returned by the AX 2009 Business Connector, so callers can either read it raw or
 * keep calling into it. Each Call overload and each AOT helper first checks IsAxaptaObject,
 * forwards the request to the wrapped AxaptaObject, and wraps the result in a new instance, so
 * calls can be chained. A primitive or null value can still be read through ObjectValue, but any
 * call on it throws NotAxaptaObjectException.
 */
using AXServerConnector.Model;
using Microsoft.Dynamics.BusinessConnectorNet;
using System;

namespace AXServerConnector.AX2009
{
    public class Axapta2009ObjectWrapper : IAxaptaObjectWrapper
    {
        /// <summary>
        /// Holds whatever the connector returned: an AxaptaObject, a primitive such as a string or
        /// int, or null. It is set only in the constructor, so a wrapper never changes what it
        /// wraps.
        /// </summary>
        private object axObjectValue = null;

        public Axapta2009ObjectWrapper(object axObject)
        {
            axObjectValue = axObject;
        }

        /// <summary>
        /// Yields null rather than throwing when the wrapped value is a primitive or null, which is
        /// why the methods below test IsAxaptaObject before using it.
        /// </summary>
        public AxaptaObject AxObject
        {
            get
            {
                return axObjectValue as AxaptaObject;
            }
        }

        public bool IsAxaptaObject
        {
            get
            {
                return axObjectValue is AxaptaObject;
            }
        }

        public object ObjectValue
        {
            get
            {
                return axObjectValue;
            }
        }

        /// <summary>
        /// A null wrapped value also fails the IsAxaptaObject check, so it throws here just as a
        /// primitive does.
        /// </summary>
        public IAxaptaObjectWrapper Call(string methodName, string propertyName, params object[] parameters)
        {
            if (IsAxaptaObject){
                // The raw return is kept, so a primitive result (string, int, etc.) stays readable
                // through ObjectValue.
                return new Axapta2009ObjectWrapper(AxObject.Call(methodName, propertyName, parameters));
            }
            else
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
        }

        public IAxaptaObjectWrapper Call(string methodName, params object[] parameters)
        {
            if (IsAxaptaObject)
            {
                return new Axapta2009ObjectWrapper(AxObject.Call(methodName, parameters));
            }
            else
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
        }

        /// <summary>
        /// C# overload resolution picks this non-params overload when exactly two strings are
        /// passed, rather than the params overloads above.
        /// </summary>
        public IAxaptaObjectWrapper Call(string methodName, string propertyName)
        {
            if (IsAxaptaObject)
            {
                return new Axapta2009ObjectWrapper(AxObject.Call(methodName, propertyName));
            }
            else
            {
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
            }
        }

        public IAxaptaObjectWrapper Call(string methodName)
        {
            if (IsAxaptaObject)
            {
                // Like the overloads taking arguments, the raw return is kept uncast, so
                // primitive results stay readable through ObjectValue.
                return new Axapta2009ObjectWrapper(AxObject.Call(methodName));
            }
            else
            {
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
            }
        }

        /// <summary>
        /// Resolves a label in two calls on the same AxaptaObject: first it reads the label id,
        /// then it passes that id as the third argument in the same shape as the three-argument
        /// Call overload.
        /// </summary>
        public IAxaptaObjectWrapper GetLabelToStringValue(string propertyName)
        {
            if (IsAxaptaObject)
            {
                // The label id is the node's propertyName property.
                object retValue = AxObject.Call("AOTgetProperty", propertyName);
                // The raw return is kept, so the label text stays readable through ObjectValue.
                return new Axapta2009ObjectWrapper(AxObject.Call("syslabel", "labelId2String", retValue));
            }
            else
            {
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
            }
        }

        /// <summary>
        /// Unlike the other members, this returns the property value unwrapped, so the caller must
        /// cast it and cannot chain further calls on it.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            if (IsAxaptaObject)
            {
                return AxObject.Call("AOTgetProperty", propertyName);
            }
            else
            {
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
            }
        }

        /// <summary>
        /// Pair with GetNextSibling to walk an AOT node's children. Test IsNullResult on each
        /// returned wrapper before calling into it, since a null-wrapped value throws on any call.
        /// </summary>
        public IAxaptaObjectWrapper GetFirstChild()
        {
            if (IsAxaptaObject)
            {
                return new Axapta2009ObjectWrapper(AxObject.Call("AOTfirstChild"));
            }
            else
            {
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
            }
        }

        public IAxaptaObjectWrapper GetNextSibling()
        {
            if (IsAxaptaObject)
            {
                return new Axapta2009ObjectWrapper(AxObject.Call("AOTnextSibling"));
            }
            else
            {
                throw new NotAxaptaObjectException("Can't initiate reflection on a primitive axapta value!");
            }
        }

        /// <summary>
        /// True only when the wrapped value is null; a primitive gives false here even though
        /// IsAxaptaObject is also false.
        /// </summary>
        public bool IsNullResult
        {
            get 
            {
                return axObjectValue == null;
            }
        }
    }

    /// <summary>
    /// Thrown by every Call overload and AOT helper whenever the wrapped value is not an
    /// AxaptaObject, including when it is null.
    /// </summary>
    public class NotAxaptaObjectException : Exception
    {
        public NotAxaptaObjectException(string message) : base(message) { }
    }
}
