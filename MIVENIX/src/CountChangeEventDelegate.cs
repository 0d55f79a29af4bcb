using System;

namespace MIVENIX
{
    /// <summary>
    /// Delegate utilisé pour signaler un changement de comptage sur un compteur dans la
    /// classe CompteurManager
    /// </summary>
    public delegate void CountChangeEventDelegate(object sender,CountChangeEventArgs e);
}
