namespace Alnotor.ZalvaVik
{
    /// <summary>
    /// Format of the documents exchanged with the terminal.
    /// </summary>
    public enum ExchangeFormat
    {
        Xml
    }
}
