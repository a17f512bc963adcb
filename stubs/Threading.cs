// Stand-in for XNA 3.1's Thread.SetProcessorAffinity (Xbox 360 hardware threads). A PC has none
// to pin to, so the thread keeps running wherever the system schedules it.
namespace System.Threading
{
    public static class ThreadAffinityExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, int[] hardwareThreads)
        {
        }
    }
}
