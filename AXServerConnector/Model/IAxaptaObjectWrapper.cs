namespace AXServerConnector.Model
{
    /// <summary>
    /// A value returned by the Business Connector: an AOT node or object that can be called, or a
    /// plain value read through ObjectValue.
    /// </summary>
    public interface IAxaptaObjectWrapper
    {
        object ObjectValue { get; }

        IAxaptaObjectWrapper Call(string methodName);

        IAxaptaObjectWrapper Call(string methodName, params object[] parameters);

        object GetPropertyValue(string propertyName);

        IAxaptaObjectWrapper GetFirstChild();

        IAxaptaObjectWrapper GetNextSibling();
    }
}
