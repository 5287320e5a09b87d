// Stand-in for Awesome.Iiko.ViewSession, the host's view (UI) session, which does not run here.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
