namespace MIVENIX
{
    /// <summary>
    /// Gives access to an MIVENIX database connection.
    /// </summary>
    public interface DataConnectedMIVENIXInterface
    {
        DataConnectionMIVENIX getDataConnection();
    }
}
