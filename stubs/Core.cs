// Stand-in for the host's Dynamicweb.Core namespace: maps virtual paths under the application's
// own folder.
using System;
using System.IO;

namespace Dynamicweb.Core
{
    public static class SystemInformation
    {
        public static string MapPath(string virtualPath)
        {
            return Path.Combine(AppContext.BaseDirectory, virtualPath.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
