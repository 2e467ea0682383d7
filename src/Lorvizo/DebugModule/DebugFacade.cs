/*
 * The debug switches. Both are off in the game; only tests turn them on.
 */
namespace Lorvizo.DebugModule
{
    public static class DebugFacade
    {
        public static bool CheatsEnabled;
        public static bool isDebug;
    }
}
