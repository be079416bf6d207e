/*
 * Holds the pending copy or cut operation between the copy and paste events.
 * GetCopyAssociationInfo creates and fills it from the source range; PrePaste and Paste forward to
 * it and do nothing when none is pending. Setting IsCurrentWordCopy to false discards it.
 */
using Microsoft.Office.Interop.Word;
using System;
using WordVstoTest.Common;

namespace WordVstoTest
{
    public class WordCopyBookmarkHelper
    {
        private bool _isCurrentWordCopy = false;

        public bool IsCurrentWordCopy
        {
            get
            {
                return _isCurrentWordCopy;
            }
            set
            {
                // The change handler runs only on an actual change; setting false clears
                // CurrentPasteOperation.
                if (_isCurrentWordCopy != value)
                {
                    _isCurrentWordCopy = value;
                    IsCurrentWordCopyChange(value);
                }
            }
        }
        private void IsCurrentWordCopyChange(bool value)
        {
            if (!value)
            {
                this.CurrentPasteOperation = null;
            }
        }
        public CopyPasteBase CurrentPasteOperation { get; set; }
        public void GetCopyAssociationInfo(Range range)
        {
            try
            {
                var start = range.Start;
                var end = range.End;
                // A selection with content creates a CopyPaste, while a collapsed range (start
                // equal to end) creates a CutPaste.
                if (start != end)
                {
                    this.CurrentPasteOperation = new CopyPaste(Globals.ThisAddIn.Current);
                }
                else
                {
                    this.CurrentPasteOperation = new CutPaste(Globals.ThisAddIn.Current);
                }
                this.CurrentPasteOperation.CopyFromRange(range);
            }
            catch (Exception ex)
            {
                LogHelper.Error("GetCopyAssociationInfo exception:" + ex.Message);
                // The error is logged and rethrown, so the caller still sees the failure;
                // CurrentPasteOperation may already have been replaced.
                throw;
            }
        }
        public void PrePaste()
        {
            if (this.CurrentPasteOperation != null)
            {
                this.CurrentPasteOperation.PrePaste();
            }
        }
        public void Paste(Range range)
        {
            if (this.CurrentPasteOperation != null)
            {
                LogHelper.Info($"CurrentPasteOperation CopyFrom {this.CurrentPasteOperation.RangeStart} - {this.CurrentPasteOperation.RangeEnd}");
                // Pasted runs before MergeOleObj on the same target range.
                this.CurrentPasteOperation.Pasted(range);
                LogHelper.Info($"CurrentPasteOperation Begin MergeOleObj");
                this.CurrentPasteOperation.MergeOleObj(range);
                LogHelper.Info($"CurrentPasteOperation End MergeOleObj");
            }
        }
    }
}
