/*
 * Contract for a counter display: start, show a value, stop, self-test.
 */
namespace MIVENIX
{    public interface CompteurQUAMERADisplayInterface 
    {
        bool displayCount( int value);
        bool start();
        void stop();
        bool test();
    }

}
