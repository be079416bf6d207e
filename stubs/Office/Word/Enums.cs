// Stand-in for the Word enumerations (Microsoft.Office.Interop.Word) that the add-in and the Word
// stand-in use; only the named members they need.
namespace Microsoft.Office.Interop.Word
{
    public enum WdRowAlignment { wdAlignRowLeft, wdAlignRowCenter, wdAlignRowRight }
    public enum WdLineStyle { wdLineStyleNone, wdLineStyleSingle }
    public enum WdParagraphAlignment { wdAlignParagraphLeft, wdAlignParagraphCenter, wdAlignParagraphRight }
    /// <summary>
    /// wdCellAlignVerticalBottom has the value 2 in this stub, while Word gives it 3, so the two
    /// differ wherever the value is used as a number.
    /// </summary>
    public enum WdCellVerticalAlignment { wdCellAlignVerticalTop, wdCellAlignVerticalCenter, wdCellAlignVerticalBottom }
    public enum WdWindowState { wdWindowStateNormal, wdWindowStateMaximize, wdWindowStateMinimize }
    public enum WdRulerStyle { wdAdjustNone, wdAdjustProportional, wdAdjustFirstColumn, wdAdjustSameWidth }
    public enum WdPreferredWidthType { wdPreferredWidthAuto = 1, wdPreferredWidthPercent, wdPreferredWidthPoints }
    public enum WdInlineShapeType { wdInlineShapePicture = 3, wdInlineShapeChart = 12 }
    public enum WdColorIndex { wdAuto = 0, wdYellow = 7 }
    public enum WdColor { wdColorAutomatic = -16777216, wdColorBlack = 0 }
    public enum WdGoToItem { wdGoToBookmark = -1, wdGoToLine = 3 }
    public enum WdGoToDirection { wdGoToFirst = 1, wdGoToLast = -1, wdGoToNext = 2 }
    public enum WdFieldType { wdFieldEmpty = -1, wdFieldRef = 3, wdFieldSequence = 12, wdFieldPage = 33, wdFieldNumPages = 26, wdFieldPageRef = 37, wdFieldHyperlink = 88, wdFieldStyleRef = 63 }
    public enum WdUnits { wdCharacter = 1, wdWord = 2, wdParagraph = 4, wdStory = 6, wdTable = 15 }
    public enum WdRecoveryType { wdFormatOriginalFormatting = 16, wdFormatPlainText = 22, wdTableInsertAsRows = 11 }
    public enum WdStatistic { wdStatisticWords = 0, wdStatisticLines = 1, wdStatisticPages = 2, wdStatisticCharacters = 3, wdStatisticParagraphs = 4 }
    public enum WdPasteDataType { wdPasteText = 2, wdPasteHTML = 10 }
    public enum WdInformation
    {
        wdActiveEndAdjustedPageNumber = 1,
        wdActiveEndPageNumber = 3,
        wdNumberOfPagesInDocument = 4,
        wdHorizontalPositionRelativeToPage = 5,
        wdVerticalPositionRelativeToPage = 6,
        wdFirstCharacterLineNumber = 10,
        wdWithInTable = 12,
        wdStartOfRangeRowNumber = 13,
        wdEndOfRangeRowNumber = 14,
        wdStartOfRangeColumnNumber = 16,
        wdEndOfRangeColumnNumber = 17
    }
    public enum WdWordDialog { wdDialogFileOpen = 80, wdDialogFormatStyle = 180 }
}
