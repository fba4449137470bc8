// 功 能：Json解析存储的工具类（全局可用；静态）
using System.IO;
using UnityEngine;

namespace EvlaLio.Plugins.Save
{
    /// <summary>
    /// Stores each string in a file named key + ".json" under Application.persistentDataPath; all
    /// four methods build the path the same way.
    /// </summary>
    public static class EISave
    {
        public static string saveFolderPath => Application.persistentDataPath;

        /// <summary>
        /// Logs the path and whether the file exists, then returns that flag.
        /// </summary>
        public static bool Contants(string key)
        {
            FileInfo file = new FileInfo(saveFolderPath + "/" + key + ".json");
            Debug.Log(string.Format("路径:{0} 存在:{1}", file, file.Exists));
            return file.Exists;

        }

        public static void Delete(string key)
        {
            FileInfo file = new FileInfo(saveFolderPath + "/" + key + ".json");
            // Deleting a key that has no file does nothing.
            if (file.Exists)
            {
                file.Delete();
            }
        }
        public static void Save(string jsonData, string key)
        {
            FileInfo file = new FileInfo(saveFolderPath + "/" + key + ".json");
            // CreateText creates the file or replaces its contents, and WriteLine adds a newline
            // after the data.
            StreamWriter streamWriter = file.CreateText();
            streamWriter.WriteLine(jsonData);
            streamWriter.Flush();
            streamWriter.Close();
            streamWriter.Dispose();
        }

        public static string load(string key)
        {
            string path = saveFolderPath + "/" + key + ".json";
            StreamReader streamReader = null;
            // A missing key makes File.OpenText throw FileNotFoundException.
            streamReader = File.OpenText(path);

            string jsonData = null;
            string jsonOut = null;
            // Lines are joined without separators, so the newline Save adds is dropped: saving
            // {"a":1} loads back as {"a":1}. The last ReadLine returns null and adds nothing, and
            // an empty file yields an empty string rather than null.
            do
            {
                jsonData = streamReader.ReadLine();
                jsonOut += jsonData;
            }
            while (jsonData != null);
            streamReader.Close();
            streamReader.Dispose();
            Debug.Log("load" + jsonOut);
            return jsonOut;

        }



    }
}
