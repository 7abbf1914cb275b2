using System.Reflection;

namespace GalritraClassLib
{
    /// <summary>Helpers the programs share.</summary>
    public static class Utils
    {
        /// <summary>
        /// The assembly's name and version as shown to people, e.g. "LanlaRen 1.0.0".
        /// </summary>
        public static string GetFriendlyVersion(Assembly assembly)
        {
            AssemblyName name = assembly.GetName();
            return string.Format("{0} {1}", name.Name, name.Version.ToString(3));
        }
    }
}
