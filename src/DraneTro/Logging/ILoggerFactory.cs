namespace DraneTro.Logging
{
    /// <summary>
    /// Makes the logger that writes a named log's messages.
    /// </summary>
    public interface ILoggerFactory
    {
        ILog GetLogger(string name);
    }
}
