/*
 * Builds a list of random names from EIExtension.GenerateChineseWord and writes it as JSON to
 * outputFolder/outputName.json. newName is a single candidate that can be appended to the list.
 * newName2 is built or edited one character at a time. Each action is a public method, meant to be
 * driven from outside, for example by editor buttons.
 */
using System.Collections.Generic;
using EvlaLio;
using UnityEngine;
using System.Text;
using System.IO;

namespace EvlaLio.RandomNameLibrayGenerate{
    public class RandomNameLibrayGenerater : MonoBehaviour
    {
        public string outputFolder;
        public string outputName = "New Library";
        /// <summary>
        /// Example: outputFolder "Assets/Data" with the default name gives "Assets/Data/New
        /// Library.json".
        /// </summary>
        public string path {
            get {
                return outputFolder + "/" + outputName + ".json";
            }
        }

        public Encoding encoding = Encoding.GetEncoding("utf-8");
        public List<string> library = new List<string>();
        public string newName;

        public string newName2;



        public void ReloadLibraryFromJson() {
        }
        public void ReGenerateLibrary(int count) {
            // Clearing first makes count the final size of the list; a count of zero or less
            // leaves it empty.
            library.Clear();
            for (int i = 0; i < count; i++) {
                library.Add(EIExtension.GenerateChineseWord(2));
            }
        }
        public void GenerateNewName() {
            newName = EIExtension.GenerateChineseWord(2);
        }
        /// <summary>
        /// If index is at or past the end, one character is appended, however far past. For
        /// example, length 2 and index 5 give length 3. Otherwise only the character at index is
        /// replaced. A negative index leaves the text unchanged.
        /// </summary>
        public void GenerateNameByIndex(int index) {
            if (index >= newName2.Length) {
                //补齐缺少的
                char newChar = EIExtension.GenerateChineseWord(1)[0];
                newName2 += newChar;
            } else {
                string result = "";
                char newChar = EIExtension.GenerateChineseWord(1)[0];
                for (int i = 0; i < newName2.Length; i++) {
                    if (i != index) {
                        result += newName2[i];
                    } else {
                        result += newChar;
                    }
                }
                newName2 = result;
            }
            

        }
        public void AddNewNameToLibrary() {
            if (!string.IsNullOrEmpty(newName)) {
                library.Add(newName);
            }
        }
        public void WriteToJsonFile() {
            string json = EIExtension.SerializeObject(library);

            // FileMode.Create truncates an existing file, and the folder must already exist.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write)) {

                using (TextWriter tw = new StreamWriter(fs, encoding)) {
                    tw.Write(json);
                }
            }
        }


    }
}
