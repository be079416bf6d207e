/*
 * Event data pairing an ID with a file URI. Both are set only in the constructor and exposed
 * through getter-only properties, so handlers cannot change them.
 */
using System;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// 参数结对值
    /// </summary>
    public class FileUploadEventArgs : EventArgs
    {
        private string _id;

        public string Id
        {
            get { return this._id; }
        }

        private string _fileUri;

        public string FileUri
        {
            get { return this._fileUri; }
        }

        /// <summary>
        /// 参数结对值
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fileUri"></param>
        public FileUploadEventArgs(string id, string fileUri)
        {
            this._id = id;
            this._fileUri = fileUri;
        }
    }
}
