using System;

namespace Alnotor.Warehouse.Design
{
    /// <summary>
    /// Name of a type as the user sees it (e.g. the connector's name in a list of connectors).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DisplayTypeNameAttribute : Attribute
    {
        public DisplayTypeNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
    }

    /// <summary>
    /// Assembly-qualified type name of the form that checks a connector's settings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConnectorCheckingFormAttribute : Attribute
    {
        public ConnectorCheckingFormAttribute(string typeName)
        {
            TypeName = typeName;
        }

        public string TypeName { get; }
    }

    /// <summary>
    /// Assembly-qualified type name of the form that edits all of a connector's parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConnectorInvokeParamsAttribute : Attribute
    {
        public ConnectorInvokeParamsAttribute(string typeName)
        {
            TypeName = typeName;
        }

        public string TypeName { get; }
    }
}
