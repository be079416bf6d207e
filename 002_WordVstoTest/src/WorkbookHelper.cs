/*
 * Keeps a name-keyed map of OleObjectBase workbooks restored from a stored payload, brings it in
 * line with a current list, and produces OleObj records for saving. InitFromWorkbookInfo turns
 * base64 text into gzip-decompressed UTF-8 JSON and reads it as a list of OleObj, which
 * OleObjectFactory turns into entries of GenerateWorkbooks. MergeFromAllKeys then adds, replaces
 * or disposes entries. Save or OleObjs makes sure each entry has its OLE data before it is written
 * out. FileObjDic separately indexes the "Book" records.
 */
using Newtonsoft.Json;
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WordVstoTest.Unities;

namespace WordVstoTest
{
    public class WorkbookInfo
    {
        /// <summary>
        /// Base64 text of a gzip-compressed UTF-8 JSON array of OleObj, as decoded in
        /// InitFromWorkbookInfo.
        /// </summary>
        public string Data { get; set; }
    }

    public class OleObj
    {
        public byte[] OleData { get; set; } = null;
        public string Name { get; set; }

        public string AlternativeText { get; set; }

        /// <summary>
        /// OLE对象类型：Book OleObject 外部文档文件路径，link OleObject 超链接Url
        /// </summary>
        public string FilePath { get; set; }
    }

    /// <summary>
    /// Spire表格相关
    /// </summary>
    public class WorkbookHelper : DisposableObj
    {
        public const string ResourceSheetName = "resource";
        public const string CustomPartId = "CustomWorkBook";
        public Dictionary<string, OleObjectBase> GenerateWorkbooks = new Dictionary<string, OleObjectBase>();

        /// <summary>
        /// Dictionary.Add throws on a repeated Name, so names in the payload must be unique.
        /// Records the factory cannot load are logged and skipped.
        /// </summary>
        private void InitFromOleObj(List<OleObj> oleObjects)
        {
            foreach (var oleObj in oleObjects)
            {
                var oleObjBase = OleObjectFactory.LoadFromOleObject(oleObj);
                if (oleObjBase!=null)
                {
                    GenerateWorkbooks.Add(oleObj.Name, oleObjBase);
                }
                else
                {
                    LogHelper.Error("存在致命错误:" + oleObj.Name + " 无法正确加载");
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing when id is not a key.
        /// </summary>
        public OleObjectBase this[string id]
        {
            get
            {
                OleObjectBase workbook;
                if (GenerateWorkbooks.TryGetValue(id, out workbook))
                {
                    return workbook;
                }

                return null;
            }
        }

        public void InitFromWorkbookInfo(WorkbookInfo info)
        {
            if (info != null)
            {
                var str = System.Text.Encoding.UTF8.GetString(CommonHelper.GZipDecompress(Convert.FromBase64String(info.Data)));
                var list = JsonConvert.DeserializeObject<List<OleObj>>(str);
                InitFromOleObj(list);
            }
        }

        /// <summary>
        /// Stays null until the two-argument InitFromWorkbookInfo runs with non-null info, so
        /// FileObjDic can return null.
        /// </summary>
        private Dictionary<string, FileOleObject> _fileObjDic;

        /// <summary>
        /// 读取html表格信息时 分化表格对象
        /// </summary>
        /// <param name="info"></param>
        public void InitFromWorkbookInfo(WorkbookInfo info,bool isNeedInitFromOleObj)
        {
            if (info != null)
            {

                var str = System.Text.Encoding.UTF8.GetString(CommonHelper.GZipDecompress(Convert.FromBase64String(info.Data)));
                var list = JsonConvert.DeserializeObject<List<OleObj>>(str);

                if (list!=null && list.Count>0)
                {
                    _fileObjDic = new Dictionary<string, FileOleObject>(list.Count);
                    foreach (OleObj item in list)
                    {
                        // Case-sensitive match. For repeated names, the later "Book" record
                        // overwrites the earlier one.
                        if (item.AlternativeText.Equals("Book"))
                        {
                            FileOleObject fileObj = new FileOleObject()
                            {
                                OleObject = item,
                                Id = item.Name,
                                FilePath = item.FilePath
                            };

                            _fileObjDic[item.Name] = fileObj;
                        }
                    }
                }
                else
                {
                    _fileObjDic = new Dictionary<string, FileOleObject>();
                }

                // With false, only _fileObjDic is built and GenerateWorkbooks is left unchanged.
                if (isNeedInitFromOleObj)
                {
                    InitFromOleObj(list);
                }
            }
        }

        /// <summary>
        /// Marks every existing key as unvisited and walks the incoming list, then disposes and
        /// removes the keys that are still unvisited. Example with existing A and B and incoming
        /// non-web A and C: A keeps its old object, C is initialized and added, and B is disposed
        /// and removed.
        /// </summary>
        public void MergeFromAllKeys(List<OleObjectBase> allOleBases)
        {
            Dictionary<string, bool> visited = GenerateWorkbooks.ToDictionary(x => x.Key, u => false);

            allOleBases.ForEach(olebase =>
            {
                //非FILE类型
                if (olebase.IsWebUrl == false)
                {
                    // For non-web items an existing entry is kept as it is, and the incoming
                    // object is neither initialized nor stored.
                    if (GenerateWorkbooks.ContainsKey(olebase.Id))
                    {
                        visited[olebase.Id] = true;
                    }
                    else
                    {
                        olebase.Init();
                        GenerateWorkbooks[olebase.Id] = olebase;
                    }

                    return;
                }

                //系统内附件类型
                //如果是本地文件直接保存内容是一种选择
                if (GenerateWorkbooks.ContainsKey(olebase.Id) && olebase.FilePath.Equals(GenerateWorkbooks[olebase.Id].FilePath, StringComparison.OrdinalIgnoreCase))
                {
                    //不处理
                    visited[olebase.Id] = true;
                }
                else
                {
                    //更新olebase
                    visited[olebase.Id] = true;
                    olebase.Init();
                    GenerateWorkbooks[olebase.Id] = olebase;
                }
            });

            // ToList takes a snapshot first, so removing keys does not change the sequence being
            // enumerated.
            visited.Where(x => x.Value == false).ToList().ForEach(info =>
            {
                GenerateWorkbooks[info.Key].Dispose();
                GenerateWorkbooks.Remove(info.Key);
            });
            return;
        }

        /// <summary>
        /// 其它章节填充的工作表格需要持久化，确保其对应的ole对象已经生成
        /// </summary>
        public void Save()
        {
            // Entries without an OleObject get one now, so that OleObjs can include them when the
            // data is saved.
            foreach (var item in GenerateWorkbooks)
            {
                OleObjectBase value = item.Value;
                if (value != null && value.OleObject == null)
                {
                    value.CreateOleObj();
                }
            }
        }

        /// <summary>
        /// Writes the whole Spire workbook into memory and returns its bytes.
        /// </summary>
        public static byte[] GetBytes(Workbook workbook)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                workbook.SaveToStream(ms);
                byte[] bytes = ms.ToArray();
                return bytes;
            }
        }

        /// <summary>
        /// Disposes every stored object and then clears the map, so the entries cannot be used
        /// after disposal.
        /// </summary>
        protected override void FinalizeResource()
        {
            if (GenerateWorkbooks.Values.Count() > 0)
            {
                foreach (var workbook in GenerateWorkbooks.Values)
                {
                    workbook.Dispose();
                }
                GenerateWorkbooks.Clear();
            }
        }

        public List<OleObj> OleObjs
        {
            get
            {
                List<OleObj> list = new List<OleObj>();
                if (GenerateWorkbooks != null && GenerateWorkbooks.Count > 0)
                {
                    foreach (var oleObjBase in GenerateWorkbooks)
                    {
                        // Entries with no OLE object or with empty data get it rebuilt first. An
                        // entry still without an OleObject after that is left out of the list.
                        if (oleObjBase.Value.OleObject == null ||
                            oleObjBase.Value.OleObject.OleData == null ||
                            oleObjBase.Value.OleObject.OleData.Length == 0)
                        {
                            //某些可能来自OLE对象的需要重建OLE对象
                            oleObjBase.Value.CreateOleObj();
                        }

                        if (oleObjBase.Value.OleObject != null)
                        {
                            list.Add(oleObjBase.Value.OleObject);
                        }

                    }
                }
                return list;
            }
        }



        public Dictionary<string, FileOleObject> FileObjDic => _fileObjDic;
    }
}
