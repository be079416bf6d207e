/*
 * Holds the shared part helpers and the document's image store. XmlDocHelper creates one instance
 * of each helper in its static constructor and exposes them through static properties, so every
 * caller gets the same objects. It also builds, on first use, a lookup of part names in lowercase.
 * CustomImageHelper keys images by clip item id: LoadFromCustomXML fills it from the ImageSource
 * part, MergeImageInfoFromAssociateEntityItem aligns it with the files the associations refer to
 * and sets IsChanged, and SaveToCustomXML writes a fresh part only while IsChanged is set.
 * CustomImageInfo carries each bitmap and serializes it as a base64 string.
 */
using System.Collections.Generic;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace WordVstoTest.WordVsto
{
    public class XmlDocHelper
    {
        /// <summary>
        /// Built once with double-checked locking. The keys are part names in lowercase and every
        /// value is true, so the dictionary serves as a set. It uses the default case-sensitive
        /// comparer, so lookups must use lowercase.
        /// </summary>
        public static Dictionary<string, bool> CustomNameDic
        {
            get
            {
                if (_customNameDic == null)
                {
                    lock (lockObj)
                    {
                        if (_customNameDic == null)
                        {
                            _customNameDic = new Dictionary<string, bool>();
                            _customNameDic["embookmark"] = true;
                            _customNameDic["recordmodel"] = true;
                            _customNameDic["commondata"] = true;
                            // Names taken from constants are lowered here, so for example
                            // "ImageSource" is stored as "imagesource".
                            _customNameDic[CustomImageHelper.CustomPartId.ToLower()] = true;
                            _customNameDic["wordconfiginfo"] = true;
                            _customNameDic["draftexcel"] = true;
                            _customNameDic["chartdatainfohelper"] = true;
                            _customNameDic[AssociationTitleBookmark.ToLower()] = true;
                            _customNameDic[GenerateWorkbook.ToLower()] = true;
                        }
                    }
                }
                return _customNameDic;
            }
        }

        private static Dictionary<string, bool> _customNameDic;
        /// <summary>
        /// Created in the static constructor, which runs before any static member is read, so it is
        /// never null when CustomNameDic locks on it.
        /// </summary>
        private static object lockObj;
        public const string GenerateWorkbook = "CustomWorkBook";
        public const string AssociationTitleBookmark = "AssociationTitleBookmark";
        private static DraftExceCustomXmlHelper _draftExceCustomXmlHelper;
        private static CustomWorkBookXmlHelper _customWorkBookXmlHelper;
        public static DraftExceCustomXmlHelper DraftExceCustomXmlHelper
        {
            get { return _draftExceCustomXmlHelper; }
        }
        public static CustomWorkBookXmlHelper CustomWorkBookXmlHelper
        {
            get { return _customWorkBookXmlHelper; }
        }
        private static WordConfigerCustomXmlHelper _wordConfigerCustomXmlHelper;
        private static CustomImageHelper _customImageHelper;
        public static WordConfigerCustomXmlHelper WordConfigerCustomXmlHelper
        {
            get { return _wordConfigerCustomXmlHelper; }
        }

        public static CustomImageHelper CustomImageHelper { get { return _customImageHelper; } }
        private static AssociateEntityItemCustomXmlHelper _customXMLHelper;
        public static AssociateEntityItemCustomXmlHelper CustomXMLHelper { get { return _customXMLHelper; } }
        private static AssociationTitleBookmarkCustomXmlHelper _titleBookmarkCustomXmlHelper;
        public static AssociationTitleBookmarkCustomXmlHelper TitleBookmarkCustomXmlHelper { get { return _titleBookmarkCustomXmlHelper; } }

        private static WordRecordCustomXmlHelper _wordRecordCustomXmlHelper;
        public static WordRecordCustomXmlHelper WordRecordCustomXmlHelper { get { return _wordRecordCustomXmlHelper; } }
        /// <summary>
        /// Each helper exists once per application domain, so CustomImageHelper's image lists are
        /// shared by whichever document loads or saves through it.
        /// </summary>
        static XmlDocHelper()
        {
            lockObj = new object();
            _draftExceCustomXmlHelper = new DraftExceCustomXmlHelper();
            _wordConfigerCustomXmlHelper = new WordConfigerCustomXmlHelper();
            _customImageHelper = new CustomImageHelper();
            _customXMLHelper = new AssociateEntityItemCustomXmlHelper();
            _wordRecordCustomXmlHelper = new WordRecordCustomXmlHelper();
            _customWorkBookXmlHelper = new CustomWorkBookXmlHelper();
            _titleBookmarkCustomXmlHelper = new AssociationTitleBookmarkCustomXmlHelper();
        }
    }

    public class CustomImageHelper
    {

        public const string CustomPartId = "ImageSource";
        public List<CustomImageInfo> Images { get; set; }
        /// <summary>
        /// Gathers every clip item id seen by loads and merges. LoadedImageKey holds only the ids
        /// from the last successful load and stays null until one happens.
        /// </summary>
        public HashSet<string> ImageKey { get; set; }
        public HashSet<string> LoadedImageKey { get; set; }

        /// <summary>
        /// Maps each ClipItemId to its entry alongside Images. The indexer reads it, and loading
        /// and merging keep it in step.
        /// </summary>
        public Dictionary<string, CustomImageInfo> Dic;

        /// <summary>
        /// Returns null for an unknown key. A null key makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public CustomImageInfo this[string key]
        {
            get
            {
                CustomImageInfo classify;
                if (Dic.TryGetValue(key, out classify))
                {
                    return classify;
                }

                return null;
            }
        }
        public CustomImageHelper()
        {
            Images = new List<CustomImageInfo>();
            ImageKey = new HashSet<string>();
            Dic = new Dictionary<string, CustomImageInfo>();
        }
        /// <summary>
        /// On success the loaded part replaces Images, LoadedImageKey and Dic and clears IsChanged.
        /// Loading only adds to ImageKey, so keys from an earlier document are kept. When the part is
        /// missing, nothing changes.
        /// </summary>
        public void LoadFromCustomXML(Document doc)
        {
            try
            {
                var customxmlParts = doc.CustomXMLParts;
                // The out value is discarded because reading needs only the parsed XML.
                var xmlDoc = CustomXMLHelper.GetXmlDocument(customxmlParts, CustomPartId, out _, doc);
                var newImages = new List<CustomImageInfo> { };
                if (xmlDoc != null)
                {
                    var root = xmlDoc.SelectSingleNode(CustomPartId);
                    // If the part exists but has no ImageSource root, newImages stays empty and
                    // the assignments below clear the images.
                    if (root != null)
                    {
                        XmlElement item = null;
                        string notPbStr = null;
                        foreach (XmlNode node in root.ChildNodes)
                        {
                            if (node.Name == "item")
                            {
                                item = node as XmlElement;
                                // Base64 text contains no braces, so this replacement cannot alter
                                // ImageStr. It only turns an item that is just {} into null, which
                                // is then skipped.
                                notPbStr = item.InnerText.Replace("{}", "null");
                                var obj = JsonConvert.DeserializeObject<CustomImageInfo>(notPbStr);
                                if (obj != null)
                                {
                                    // ImageKey is updated inside the loop. An exception on a later
                                    // item therefore leaves these keys added while Images is still
                                    // the old list.
                                    ImageKey.Add(obj.ClipItemId);
                                    newImages.Add(obj);
                                }
                            }
                        }
                    }

                    Images = newImages;
                    LoadedImageKey = newImages.Select(x => x.ClipItemId).ToHashSet();
                    Dic = WordVstoTest.Unities.CommonHelper.ToDictionaryEx(Images, x => x.ClipItemId, z => z) as Dictionary<string, CustomImageInfo>;
                    IsChanged = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info($"LoadFromCustomXML exception：{ex}");
            }
        }
        public bool IsChanged { get; set; }
        public void MergeImageInfoFromAssociateEntityItem(ICollection<AssociateEntityItem> allAssociation)
        {
            try
            {
                // Collects the distinct ids of every associated file across all associations;
                // GroupBy followed by Key acts as Distinct.
                var sourceInfoList = allAssociation.SelectMany(x => x.AssociateFiles).GroupBy(x => x.ID).Select(x => x.Key).ToList();
                // A snapshot is needed because ImageKey is modified in the removal loop below
                // while unUseKey is still being enumerated.
                var ll = ImageKey.ToList();
                // Except is lazy and unUseKey is enumerated again in RemoveAll, so every image
                // checks against the full sequence; ImageKey and Dic are updated here for removed
                // and added keys.
                var unUseKey = ll.Except(sourceInfoList);
                // Example: ImageKey {a, b} and sources {b, c} give unUseKey {a}, which is removed
                // from Images, ImageKey and Dic, and noneImagekey {c}, which gets a new entry.
                List<string> noneImagekey = sourceInfoList.Except(ll).ToList();
                if (unUseKey.Count() > 0)
                {
                    IsChanged = true;
                    Images.RemoveAll(x => unUseKey.Contains(x.ClipItemId));
                    foreach (var key in unUseKey)
                    {
                        ImageKey.Remove(key);
                        Dic.Remove(key);
                    }

                }
                if (noneImagekey.Count() > 0)
                {
                    IsChanged = true;
                    noneImagekey.ForEach(key =>
                    {
                        CustomImageInfo info = new CustomImageInfo();
                        info.ClipItemId = key;
                        // Takes the bitmap from the clip history entry whose Guid equals the key.
                        // With no match BitmapSource stays null, so ImageStr is empty and
                        // SaveToCustomXML leaves this image out.
                        var imageInfo = Globals.ThisAddIn.HistoryViewModel.clipHistoryItems.FirstOrDefault(x => x.Guid == key);
                        if (imageInfo != null)
                        {
                            info.BitmapSource = imageInfo.ImageSource;

                        }
                        Images.Add(info);
                        ImageKey.Add(key);
                        Dic[key] = info;
                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info($"MergeImageInfoFromAssociateEntityItem exception：{ex}");
            }
        }
        /// <summary>
        /// Rebuilds the whole part from Images, adds the new one, records its id and then deletes
        /// the old part. IsChanged stays set if any step throws, so a later call tries again.
        /// </summary>
        public void SaveToCustomXML(Document doc)
        {
            // Nothing is written unless IsChanged is true. Loading clears the flag, and merging
            // sets it when keys are added or removed.
            if (!IsChanged)
            {
                LogHelper.Info("图片数据未变更不进行保存！");
                return;
            }
            try
            {
                var mainDocCopy = doc.CustomXMLParts;
                // tuple receives the existing part, which is deleted once the new one is in place;
                // a non-null xmlDoc shows that such a part exists.
                var xmlDoc = CustomXMLHelper.GetXmlDocument(mainDocCopy, CustomPartId, out var tuple, doc);
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                var deleteOld = false;
                if (xmlDoc != null)
                {
                    deleteOld = true;
                }
                // Creates a root element named after CustomPartId so that SelectSingleNode below
                // finds it.
                var defaultStr = "<ImageSource></ImageSource>";
                xmlDocument.LoadXml(defaultStr);


                // Images without a bitmap yield an empty ImageStr and are left out. ImageStr is
                // computed here and again by SerializeObject, so each kept bitmap is encoded
                // twice.
                Images.Where(info => !string.IsNullOrEmpty(info.ImageStr)).ToList().ForEach(info =>
                {
                    var serializeCommonInfo = JsonConvert.SerializeObject(info);
                    var node = xmlDocument.SelectSingleNode(CustomPartId);
                    XmlElement item = xmlDocument.CreateElement("item");
                    item.InnerText = serializeCommonInfo;
                    node.AppendChild(item);
                });
                var xms = new System.Xml.XmlWriterSettings();
                xms.Indent = true;
                var sb = new System.Text.StringBuilder();
                using (var xw = System.Xml.XmlWriter.Create(sb, xms))
                {
                    xmlDocument.WriteTo(xw);
                }
                var resStr = sb.ToString();

                // Adds an empty part first and then loads the indented XML text into it.
                var newCustomXMLPart = mainDocCopy.Add("");
                newCustomXMLPart.LoadXML(resStr);
                CustomXMLHelper.SetId(CustomPartId, newCustomXMLPart.Id, doc);
                if (deleteOld)
                {
                    // The old part is deleted only after the new one has been added and loaded,
                    // so a failure before that keeps the previous images.
                    tuple.Delete();
                }
                LogHelper.Info($"SaveToCustomXML ImageSource Success！");
                // Cleared only after every earlier step has succeeded.
                IsChanged = false;
            }
            catch (Exception ex)
            {
                LogHelper.Info($"SaveToCustomXML exception：{ex}");

            }
        }

    }
    public class CustomImageInfo
    {
        private BitmapSource _bitmapSource;
        /// <summary>
        /// Order places ClipItemId before ImageStr in the JSON.
        /// </summary>
        [JsonProperty(Order = 0)]
        public string ClipItemId { get; set; }
        [JsonProperty(Order = 1)]
        public string ImageStr
        {
            // Encodes the current bitmap on every read and returns an empty string when there is
            // none, which SaveToCustomXML treats as nothing to store.
            get
            {
                if (BitmapSource != null)
                {
                    return BitmapSource.ImageSourceToBase64Str();
                }
                return "";
            }
            set
            {
                try
                {
                    // Decodes only when no bitmap is set yet, so an existing bitmap wins over
                    // incoming text. Any decoding error is swallowed and leaves BitmapSource null.
                    if (!string.IsNullOrEmpty(value) && BitmapSource == null)
                    {
                        BitmapSource = value.Base64StrToImageSource();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Writes the bitmap passed in, not this instance's own, as a single-frame PNG.
        /// FileMode.Create overwrites any existing file at that path.
        /// </summary>
        public void SaveBitmapSourceToFile(BitmapSource bitmapSource, string filePath)
        {
            using (var fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create))
            {
                BitmapEncoder pngEncoder = new PngBitmapEncoder();
                pngEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                pngEncoder.Save(fileStream);
            }
        }
        /// <summary>
        /// Excluded from JSON, so the bitmap is stored and restored only through ImageStr.
        /// </summary>
        [JsonIgnore]
        public BitmapSource BitmapSource
        {
            get { return _bitmapSource; }
            set { _bitmapSource = value; }
        }
    }
}
