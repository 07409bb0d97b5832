namespace Regedit
{
    /// <summary>
    /// Install paths of the PC game clients, kept in the Windows registry.
    /// </summary>
    public class Regedit
    {
        /// <summary>
        /// This OS has no Windows registry, so no client counts as installed: null.
        /// </summary>
        public static string getInstallPath(string name)
        {
            return null;
        }
    }
}
