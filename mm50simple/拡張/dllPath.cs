/*
 * Returns the folder of the assembly that calls FolderPath, which is not necessarily this library.
 */
using System.IO;
using System.Reflection;

namespace mm50simple.拡張
{
    public class dllPath
    {
        public static string FolderPath()
        {
            string assemblyFile = Assembly.GetCallingAssembly().Location;
            return Path.GetDirectoryName(assemblyFile);
        }
    }

}
