namespace Alnotor.Connectivity
{
    /// <summary>
    /// Marks a connector to an external system; the desktop program registers the namespaces of
    /// add-in types that implement it.
    /// </summary>
    public interface IConnector
    {
    }

    /// <summary>
    /// Common base of the connectors.
    /// </summary>
    public abstract class ConnectorTypical : IConnector
    {
    }
}
