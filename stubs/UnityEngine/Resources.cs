// Stand-in for UnityEngine.Resources (engine not available here): an asset exists when a file Resources/<path>.<ext> is shipped.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // A new object of the asked type named after the last part of the path, or null when no file is there.
        public static T Load<T>(string path) where T : Object
        {
            if (string.IsNullOrEmpty(path) || !Exists(path))
            {
                return null;
            }
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            string[] parts = path.Split('/');
            asset.name = parts[parts.Length - 1];
            return asset;
        }

        private static bool Exists(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            string folder = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(folder))
            {
                return false;
            }
            foreach (string candidate in Directory.GetFiles(folder, file + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(candidate) == file && !candidate.EndsWith(".meta"))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
