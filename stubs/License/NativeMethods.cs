// Stand-in for the licence library, which cannot be had here. It always refuses: the program
// shows its licence message and runs as the demo version.
namespace com.bratanix
{
    static class NativeMethods
    {
        /// <summary>
        /// Always false, with error code 1 (no licence).
        /// </summary>
        public static bool CheckLicense(ref int error, string product)
        {
            error = 1;
            return false;
        }
    }
}
