/*
 * Delegate signature for handlers that receive access-check results as CheckAccesInfosEventArgs.
 */
namespace MIVENIX
{
    public delegate void CheckAccesResultEventHandler(
            object sender, 
            CheckAccesInfosEventArgs e);
   
}
