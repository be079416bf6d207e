/*
 * Holds one indicator category row, which may be tied to an indicator code, and classifies the
 * row's data type; IndicatorCategoryCollection groups child rows under a parent category code.
 */
using System.Collections.Generic;

namespace CalveTor.Data.DataPacket
{
  public class IndicatorCategoryInfo
  {
    public string CATEGORYCODE { get; set; }
    public string PCATEGORYCODE { get; set; }
    public string CATEGORYNAME { get; set; }
    public int ORDERNUM { get; set; }
    public int ISPCODE { get; set; }
    public int VERSION { get; set; }
    public string INDICATORCODE { get; set; }
    public string INDDATATYPE { get; set; }
    public string ISVISIBLE { get; set; }

    public bool IsNum
    {
      get
      {
        // The match is exact and case-sensitive: "int" counts as numeric, but "Int" or "integer"
        // does not. A null INDDATATYPE throws here.
        switch (INDDATATYPE.ToString())
        {
          case "byte":
          case "ushort":
          case "short":
          case "uint":
          case "int":
          case "long":
          case "ulong":
          case "double":
          case "float":
          case "decimal":
            return true;
          default:
            return false;
        }
      }
    }
    public bool IsDateTime
    {
      get
      {
        // Uses the same exact match, so only the lowercase "datetime" counts.
        return this.INDDATATYPE.ToString() == "datetime";
      }
    }

  }
  public class IndicatorCategoryCollection
  {
    public string PCATEGORYCODE { get; set; }
    public List<IndicatorCategoryInfo> Children { get; set; }
  }
}
