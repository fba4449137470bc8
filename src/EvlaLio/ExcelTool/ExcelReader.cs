/*
 * Reads .xlsx workbooks from a file path into a DataSet through ExcelDataReader's OpenXml reader.
 * The DataSet can be returned as is, turned into a JSON array of row objects keyed by the header
 * row, or flattened into a list of non-empty cell strings. WriteJson saves text to a path and
 * creates the folder first. Read failures are logged and return null instead of throwing. The
 * overloads that take a UnityEngine.Object return null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Data;
using System.IO;
using System;
using Excel;
using Newtonsoft.Json;
using EvlaLio;

namespace EvlaLio.ExcelTool {
    public static class ExcelReader {
        /// <summary>
        /// Marker text. In column 0 it makes ConvertToJson skip the row; in the header row it makes
        /// it skip the column.
        /// </summary>
        public const string ps = "注释";
        public static DataSet ReadExcelToDataTable(UnityEngine.Object excelObj) {
            return null;
        }
        /// <summary>
        /// Any failure, such as a missing file (FileMode.Open throws) or a file that isn't OpenXml,
        /// is caught below and returns null.
        /// </summary>
        public static DataSet ReadExcelToDataTable(string excelFile) {
            try {
                using (FileStream mStream = File.Open(excelFile, FileMode.Open, FileAccess.Read)) { //对要操作的Excel进行开辟内存，开辟时候需要是FileMode为Open，FileAccess为Read形式的打开
                    using IExcelDataReader mExcelReader = ExcelReaderFactory.CreateOpenXmlReader(mStream);  //调用ExcelReaderFactory的静态函数CreateOpenXmlReader来创建实例
                    // Each sheet becomes one DataTable. The return sits inside both usings, so the
                    // reader and stream are closed once the DataSet is built.
                    return mExcelReader.AsDataSet();//将mExcelReader转化为数据集以供读取表中内容
                }
            } catch (Exception e) {
                Debug.LogException(e);
                return null;
            }

        }

        public static string ReadExcelToJson(UnityEngine.Object excelObj) {

            return null;
        }
        public static string ReadExcelToJson(string excelFile) {
            try {
                using (FileStream mStream = File.Open(excelFile, FileMode.Open, FileAccess.Read)) { //对要操作的Excel进行开辟内存，开辟时候需要是FileMode为Open，FileAccess为Read形式的打开
                    using IExcelDataReader mExcelReader = ExcelReaderFactory.CreateOpenXmlReader(mStream);  //调用ExcelReaderFactory的静态函数CreateOpenXmlReader来创建实例
                    DataSet mResultSet = mExcelReader.AsDataSet();//将mExcelReader转化为数据集以供读取表中内容
                    return ConvertToJson(mResultSet);
                }
            } catch (Exception e) {
                Debug.LogException(e);
                return null;
            }

        }

        /// <summary>
        /// Row 0 is the header. For every later row, each cell is stored under its column's header
        /// text. Example: header [id, 注释, name] and row [7, x, Bob] give an object with only id and
        /// name. Cell objects are serialized as the reader produced them. A sheet with no rows
        /// returns null, and a header-only sheet returns "[]". A bad sheet index throws here, since
        /// this method has no try. A repeated header name keeps the later column's value, because
        /// the indexer overwrites.
        /// </summary>
        public static string ConvertToJson(DataSet mResultSet,int sheet = 0) {
            DataTable table = mResultSet.Tables[sheet];//将第一个Sheet表存储到table当中
            if (table.Rows.Count < 1) return null;//当行小于1时默认不需要解析，维护阅读性
            int rowNum = table.Rows.Count;
            int columnNum = table.Columns.Count;
            List<Dictionary<string, object>> dataList = new List<Dictionary<string, object>>();
            for (int r = 1; r < rowNum; r++) {//按行读取每个Cell当中的信息进行存储，当然同样以第一行为配置.
                // A blank cell reads back as DBNull, whose ToString is empty, so blank rows count
                // as empty and are skipped along with rows marked by the comment text.
                if (string.IsNullOrEmpty(table.Rows[r][0].ToString()) || table.Rows[r][0].ToString() == ps) {
                    Debug.Log($"忽略注释(空)行:第{r}行");
                } else {
                    Dictionary<string, object> rowData = new Dictionary<string, object>();
                    for (int c = 0; c < columnNum; c++) {
                        string str = table.Rows[0][c].ToString();
                        // Columns with a blank or marker header are dropped from every row.
                        if (!string.IsNullOrEmpty(str) && str != ps) {
                            rowData[str] = table.Rows[r][c];
                        }
                    }
                    dataList.Add(rowData);
                }

            }

            return JsonConvert.SerializeObject(dataList, Formatting.Indented);//将datalist进行序列化
        }

        /// <summary>
        /// 写入
        /// </summary>
        /// <param name="json"></param>
        /// <param name="path"></param>
        public static void WriteJson(string json, string path) {
            // This method has no try, so IO errors reach the caller.
            FileInfo fi = new FileInfo(path);
            DirectoryInfo directoryInfo = fi.Directory;
            if (!directoryInfo.Exists) {
                directoryInfo.Create();
            }

            Debug.Log("Write to:" + path);
            // CreateText overwrites any existing file. WriteLine adds a trailing newline after the
            // JSON.
            StreamWriter sw = fi.CreateText();
            sw.WriteLine(json);
            sw.Flush();
            sw.Close();
            sw.Dispose();
        }

        public static string[] ReadExcelToStringArray(UnityEngine.Object excelObj, int sheet = 0) {

            return null;
        }
        /// <summary>
        /// Unlike ConvertToJson, this keeps the header row and ignores the comment marker. It reads
        /// row by row and drops empty cells, so cell positions are lost. Example: rows [a, blank]
        /// and [b, c] give [a, b, c]. A bad sheet index is caught and returns null.
        /// </summary>
        public static string[] ReadExcelToStringArray(string excelFile, int sheet = 0) {
            try {
                DataSet mResultSet;
                using (FileStream mStream = File.Open(excelFile, FileMode.Open, FileAccess.Read)) { //对要操作的Excel进行开辟内存，开辟时候需要是FileMode为Open，FileAccess为Read形式的打开
                    using IExcelDataReader mExcelReader = ExcelReaderFactory.CreateOpenXmlReader(mStream);  //调用ExcelReaderFactory的静态函数CreateOpenXmlReader来创建实例
                    mResultSet = mExcelReader.AsDataSet();//将mExcelReader转化为数据集以供读取表中内容
                }
                DataTable table = mResultSet.Tables[sheet];//将第一个Sheet表存储到table当中
                if (table.Rows.Count < 1) return null;//当行小于1时默认不需要解析，维护阅读性
                int rowNum = table.Rows.Count;
                int columnNum = table.Columns.Count;
                List<string> dataList = new List<string>();
                for (int r = 0; r < rowNum; r++) {//按行读取每个Cell当中的信息进行存储，当然同样以第一行为配置.
                    for (int c = 0; c < columnNum; c++) {
                        string str = table.Rows[r][c].ToString();
                        if(!string.IsNullOrEmpty(str)) {
                            dataList.Add(str);
                        }
                    }

                }
                return dataList.ToArray();

            } catch (Exception e) {
                Debug.LogException(e);
                return null;
            }

        }
    }

    public class ExcelWriter {
    }

}
