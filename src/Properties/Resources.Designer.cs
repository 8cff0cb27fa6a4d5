namespace com.bratanix.Properties
{
    using System.Resources;

    /// <summary>
    /// The program's strings, from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("com.bratanix.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string Attention
        {
            get { return ResourceManager.GetString("Attention"); }
        }

        internal static string LicenseError
        {
            get { return ResourceManager.GetString("LicenseError"); }
        }

        internal static string SerialError
        {
            get { return ResourceManager.GetString("SerialError"); }
        }

        internal static string DEMOVERSION
        {
            get { return ResourceManager.GetString("DEMOVERSION"); }
        }
    }
}
