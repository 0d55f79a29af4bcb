/*
 * Declares callback signatures that take a single bool or a string.
 */
namespace MIVENIX
{
    public delegate void EventBool(bool val);
    public delegate void EventMessage(string val);
}
