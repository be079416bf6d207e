/*
 * Keys DocumentDataManagerBase entries by a tuple of DocID and window Hwnd, so one document open
 * in two windows gets two keys.
 */
using WordVstoTest.Unities;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Concurrent;

namespace WordVstoTest.Common
{
    public class DocumentDataManager : DocumentDataManagerBase<Tuple<int, int>>
    {
        public override Func<Document, Window, Tuple<int, int>> GetKey => (doc, wind) => new Tuple<int, int>(doc.DocID, wind.Hwnd);
    }
}
