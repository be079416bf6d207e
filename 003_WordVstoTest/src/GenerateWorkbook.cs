/*
 * Keeps a map from id to embedded workbook objects and converts it to and from the serialized form
 * stored with the document. The stored form is a Base64 string of GZip-compressed UTF-8 JSON
 * listing OleObj records; loading decodes it and builds one object per record through a factory.
 * Reading OleObjs rebuilds any missing embedded data before returning the records,
 * MergeFromAllKeys reconciles the map with a fresh list, and disposal releases every object held.
 */
using Newtonsoft.Json;
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using WordVstoTest;
using WordVstoTest.Unities;


public class WorkbookInfo
{
    /// <summary>
    /// OleObj(Base64格式Gzip压缩)
    /// </summary>
    /// <value>The data.</value>
    public string Data { get; set; }
}

/// <summary>
/// One serialized embedded object; on load Name becomes the map key, and AlternativeText "Book"
/// marks the records copied into FileObjDic.
/// </summary>
public class OleObj
{
    public byte[] OleData { get; set; }

    public string Name { get; set; }

    public string AlternativeText { get; set; }

    public string FilePath { get; set; }
}

public class WorkbookHelper : DisposableObj
{
    /// <summary>
    /// Keyed by OleObj.Name when loaded and by OleObjectBase.Id when merged; FinalizeResource
    /// disposes the values held here.
    /// </summary>
    public Dictionary<string, OleObjectBase> GenerateWorkbooks = new Dictionary<string, OleObjectBase>();

    public const string ResourceSheetName = "resource";
    /// <summary>
    /// Excel对象Id.
    /// </summary>
    public const string CustomPartId = "CustomWorkBook";

    /// <summary>
    /// Stays null until the two-argument InitFromWorkbookInfo runs with a non-null info.
    /// </summary>
    private Dictionary<string, FileOleObject> _fileObjDic;

    /// <summary>
    /// 从OleObj集合解析工作簿(主要解析excel状态)
    /// </summary>
    /// <param name="oleObjects">The ole objects.</param>
    private void InitFromOleObj(List<OleObj> oleObjects)
    {
        // Records the factory cannot load are logged and skipped; a repeated Name makes
        // Dictionary.Add throw ArgumentException.
        foreach (OleObj oleObject in oleObjects)
        {
            OleObjectBase workBookBase = OleObjectFactory.LoadFromOleObject(oleObject);
            if (workBookBase != null)
                GenerateWorkbooks.Add(oleObject.Name, workBookBase);
            else
                LogHelper.Error($"存在致命错误:{oleObject.Name} 无法正确加载");
        }
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public OleObjectBase this[string id]
    {
        get
        {
            if (GenerateWorkbooks.TryGetValue(id, out var workBookGenerateBase))
            {
                return workBookGenerateBase;
            }
            return null;
        }
    }

    /// <summary>
    /// 从工作簿Info加载工作簿
    /// </summary>
    /// <param name="info">The information.</param>
    public void InitFromWorkbookInfo(WorkbookInfo info)
    {
        if (info != null)
        {
            // Reverses the stored encoding in steps: Base64 to bytes, GZip decompress, UTF-8 text,
            // then JSON into the record list.
            List<OleObj> infos = JsonConvert.DeserializeObject<List<OleObj>>(Encoding.UTF8.GetString(CommonHelper.GZipDecompress(Convert.FromBase64String(info.Data))));
            InitFromOleObj(infos);
        }
    }

    /// <summary>
    /// Always rebuilds FileObjDic from the records, and fills GenerateWorkbooks as well only when
    /// isNeedInitFromOleObj is true.
    /// </summary>
    public void InitFromWorkbookInfo(WorkbookInfo info, bool isNeedInitFromOleObj)
    {
        if (info != null)
        {
            List<OleObj> infos = JsonConvert.DeserializeObject<List<OleObj>>(Encoding.UTF8.GetString(CommonHelper.GZipDecompress(Convert.FromBase64String(info.Data))));
            if (infos != null && infos.Count > 0)
            {
                _fileObjDic = new Dictionary<string, FileOleObject>(infos.Count);

                foreach (var item in infos)
                {
                    if (item.AlternativeText.Equals("Book"))
                    {
                        // Only records marked "Book" go in; a later record with the same Name
                        // replaces the earlier one.
                        _fileObjDic[item.Name] = new FileOleObject { OleObject = item, Id = item.Name, FilePath = item.FilePath };
                    }
                }
            }
            else
            {
                _fileObjDic = new Dictionary<string, FileOleObject>();
            }

            if (isNeedInitFromOleObj)
                InitFromOleObj(infos);
        }
    }

    /// <summary>
    /// Ids in the incoming list survive and every other existing entry is disposed and removed. For
    /// example, with {A, B} held and local entries A and C incoming, A is kept as is, C is
    /// initialised and added, and B is disposed and dropped.
    /// </summary>
    public void MergeFromAllKeys(List<OleObjectBase> allOleBases)
    {
        // Only the keys present before the merge are tracked, so entries added during the loop can
        // never be removed by the final sweep.
        Dictionary<string, bool> visited = GenerateWorkbooks.ToDictionary(x => x.Key, u => false);

        allOleBases.ForEach(olebase =>
        {
            if (olebase.IsWebUrl)
            {
                // A web entry is kept only when its id already exists with the same file path,
                // compared ignoring case; a changed path makes the incoming object replace it.
                if (GenerateWorkbooks.ContainsKey(olebase.Id) && olebase.FilePath.Equals(GenerateWorkbooks[olebase.Id].FilePath, StringComparison.OrdinalIgnoreCase))
                {
                    visited[olebase.Id] = true;
                    return;
                }
                visited[olebase.Id] = true;
                olebase.Init();
                GenerateWorkbooks[olebase.Id] = olebase;
            }
            else
            {
                // A local entry with an existing id keeps the held object, even when the incoming
                // one differs.
                if (GenerateWorkbooks.ContainsKey(olebase.Id))
                {
                    visited[olebase.Id] = true;
                    return;
                }
                olebase.Init();
                GenerateWorkbooks[olebase.Id] = olebase;
            }
            
        });

        // Copied to a list first so entries can be removed from GenerateWorkbooks while iterating.
        visited.Where(x => x.Value == false).ToList().ForEach(info =>
        {
            GenerateWorkbooks[info.Key].Dispose();
            GenerateWorkbooks.Remove(info.Key);
        });
    }

    /// <summary>
    /// Builds embedded data only for entries that have none yet; existing OleObject values are left
    /// as they are.
    /// </summary>
    public void Save()
    {
        foreach (var workbookBase in GenerateWorkbooks)
        {
            OleObjectBase work = workbookBase.Value;
            if (work != null && work.OleObject == null)
            {
                work.CreateOleObj();
            }
        }
    }

    public List<OleObj> OleObjs
    {
        get
        {
            List<OleObj> oleObjs = new List<OleObj>();
            if (GenerateWorkbooks != null && GenerateWorkbooks.Count > 0)
            {
                foreach (KeyValuePair<string, OleObjectBase> workbook in GenerateWorkbooks)
                {
                    // Also rebuilds when the data array is null or empty, and entries whose
                    // rebuild still leaves OleObject null are left out of the result.
                    if (workbook.Value.OleObject == null || workbook.Value.OleObject.OleData == null || workbook.Value.OleObject.OleData.Length == 0)
                    {
                        workbook.Value.CreateOleObj();
                    }
                    if (workbook.Value.OleObject != null)
                        oleObjs.Add(workbook.Value.OleObject);
                }
            }
            return oleObjs;
        }
    }

    public Dictionary<string, FileOleObject> FileObjDic
    {
        get
        {
            return _fileObjDic;
        }
    }

    /// <summary>
    /// Gets the bytes.
    /// 获取工作簿字节数组
    /// </summary>
    /// <param name="workbook">The workbook.</param>
    /// <returns>System.Byte[].</returns>
    public static byte[] GetBytes(Workbook workbook)
    {
        // Serialises the whole workbook into memory and returns the bytes; the stream is disposed
        // once the array is copied.
        using (MemoryStream stream = new MemoryStream())
        {
            workbook.SaveToStream(stream);
            return stream.ToArray();
        }
    }



    /// <summary>
    /// Disposes every held workbook object and then empties the map, so later lookups through the
    /// indexer return null.
    /// </summary>
    protected override void FinalizeResource()
    {
        if (GenerateWorkbooks.Values.Count() > 0)
        {
            foreach (var obj in GenerateWorkbooks.Values)
            {
                obj.Dispose();
            }
            GenerateWorkbooks.Clear();
        }
    }
}
