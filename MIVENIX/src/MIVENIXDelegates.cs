/*
 * Declares delegate types, four of which follow the sender-plus-arguments event pattern and return
 * nothing.
 */
namespace MIVENIX
{
    /// <summary>
    /// Event delegates shared by readers and servers.
    /// </summary>
    public delegate void EventBadge(object sender, BadgeEventArgs e);

    public delegate void EventCodeAcces(object sender, CheckAccesEventArgs e);

    public delegate void EventIndividu(object sender, IndividuEventArgs e);

    /// <summary>
    /// This one returns a value, so invoking several combined handlers yields only the last
    /// handler's result.
    /// </summary>
    public delegate CheckAccesInfos SendCheckAccesInfosDelegate(SendCheckAccesInfo _input);

    public delegate void SoldesIndivInfosEventHandler(object sender, SoldesIndivInfosArgs e);
}
