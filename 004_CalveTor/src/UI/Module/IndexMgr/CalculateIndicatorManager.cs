/*
 * Keeps one shared table that gives each indicator in the current formula context a short letter
 * token, and turns formulas written with those tokens into the stored forms of a custom indicator.
 * LoadCurrentIndicators must run first, because it fills the table that creation, editing and
 * expression expansion all read; without it, CreateNewCustomIndicator returns null and expansion
 * does nothing. Creating or editing a formula runs in a fixed order: collect the referenced
 * indicators, expand the tokens into evaluable, display and internal expressions, check or infer
 * the result type through the shared ExpTree, then derive the formula's parameter list. The grid
 * helpers turn indicator parameters into editable rows, and CombineParameter folds the edited rows
 * back into parameter objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ScintillaNET;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress;
using CalveTor.Data.Define;

namespace CalveTor.UI.Module.IndexMgr
{
    /// <summary>
    /// There is one shared instance, reached through Instance; its letter table and expression tree
    /// are state seen by every caller until Dispose.
    /// </summary>
    public class CalculateIndicatorManager
    {
        /// <summary>
        /// These are the three option texts a grid row can hold in ConstParmValue.
        /// CreateBindParamter writes them and CombineParameter switches on them, so any other code
        /// setting that field must use these constants for the rows to be recognised.
        /// </summary>
        public const string SETASCONST = "设置为常量";
        public const string SETNEWPARA = "设置为新指标参数";
        public const string MERGETONEWPARA = "合并至新指标参数";

        /// <summary>
        /// Lock object that guards the lazy creation in Instance.
        /// </summary>
        private static readonly object objIni = new object();
        /// <summary>
        /// The letter table, with one entry per loaded indicator in input order. It is null until
        /// LoadCurrentIndicators runs and again after Dispose, and while it is null
        /// CreateNewCustomIndicator returns null.
        /// </summary>
        private List<CalculateIndicator> _calculateIndicators = null;
        public static CalculateIndicatorManager instance = null;
        /// <summary>
        /// Expression engine used for token marks, syntax validation and result type inference;
        /// Dispose releases it.
        /// </summary>
        private ExpTree tree = null;

        private CalculateIndicatorManager()
        {
            tree = new ExpTree();
        }

        public static CalculateIndicatorManager Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test stops a thread that waited on the lock from building a second
                // instance.
                if (instance == null)
                {
                    lock (objIni)
                    {
                        if (instance == null)
                            instance = new CalculateIndicatorManager();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Releases the letter table and the expression tree and clears the shared instance, so the
        /// next read of Instance builds a fresh manager with a new ExpTree and no table.
        /// </summary>
        public void Dispose()
        {
            if(_calculateIndicators!=null)
            {
                _calculateIndicators.Clear();
                _calculateIndicators.TrimExcess();
                _calculateIndicators = null;
            }
            if(tree!=null)
            {
                tree.Dispose();
                tree = null;
            }
            instance = null;
        }
        /// <summary>
        /// 定义为指标的Indicator，转换成Letter代表
        /// </summary>
        /// <param name="indicators"></param>
        /// <returns></returns>
        public List<CalculateIndicator> LoadCurrentIndicators(List<IndicatorEntity> indicators, bool isIndManage = false)
        {
            // The table is replaced on every call, so letters from an earlier load no longer
            // resolve. A null input leaves an empty table, which GetIndicatorList and
            // AnalysisExpress treat the same as no table.
            _calculateIndicators = new List<CalculateIndicator>();
            if (indicators == null)
                return _calculateIndicators;
            int index = 1;
            foreach (IndicatorEntity indicator in indicators)
            {
                // Letters count from 1 in input order, so the third indicator gets "#3".
                // GetCalculateIndicator stores the caller's own entity in Indicator, so writing NO
                // here renumbers the entities that were passed in.
                string letter = "#" + index;
                CalculateIndicator cIndicator = GetCalculateIndicator(indicator, null);
                // In manage mode, formulas name indicators by ExpressName, so that name becomes
                // the letter; NO still receives the numbered token.
                cIndicator.SLetter = isIndManage ? indicator.ExpressName : letter;
                cIndicator.Indicator.NO = letter;
                _calculateIndicators.Add(cIndicator);
                index++;
            }
            return _calculateIndicators;
        }

        /// <summary>
        /// Builds the display pieces of an indicator from its parameter caption text and fills the
        /// given object, or a new one when null is passed.
        /// </summary>
        public CalculateIndicator GetCalculateIndicator(IndicatorEntity indicator, CalculateIndicator cIndicator)
        {
            string caption = IndicatorParamUtil.GetParaCaption(indicator);

            // The caption is split into lines and the first line is skipped. Each later line is
            // either a unit line or a parameter line of the form "[name]value".
            string[] captions = caption.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder sb = new StringBuilder();
            StringBuilder paramNamesb = new StringBuilder();
            string unit = string.Empty;
            for (int i = 1; i < captions.Length; i++)
            {
                // A unit line sets the unit with its prefix removed; if several unit lines appear,
                // the last one wins.
                if (captions[i].StartsWith("[单位]"))
                {
                    unit = captions[i].Replace("[单位]", "");
                }
                else
                {
                    // A comma goes only between entries and is never doubled. For example, the
                    // lines "[Period]5" and "[Type]A" build the values "5,A" and the names
                    // "Period,Type".
                    if (sb.Length > 0 && !sb.ToString().EndsWith(","))
                        sb.Append(",");
                    if (paramNamesb.Length > 0 && !paramNamesb.ToString().EndsWith(","))
                        paramNamesb.Append(",");
                    // The name is the text between the first character and the first ']', and the
                    // value is the rest of the line. A line with no ']' adds its whole text to
                    // both lists.
                    int indexOf = captions[i].IndexOf(']');
                    if (indexOf > -1)
                    {
                        string s1 = captions[i].Substring(indexOf + 1, captions[i].Length - indexOf - 1);
                        sb.Append(s1);
                        string s2 = captions[i].Substring(1, indexOf - 1);
                        paramNamesb.Append(s2);
                    }
                    else
                    {
                        sb.Append(captions[i]);
                        paramNamesb.Append(captions[i]);
                    }

                }

            }
            // The entity itself, not a copy, is stored in Indicator, so later changes to NO on the
            // result also change the caller's entity.
            if (cIndicator == null)
                cIndicator = new CalculateIndicator();
            cIndicator.Name = indicator.CategoryName;
            // Values are wrapped in square brackets and names in parentheses, so the example gives
            // Param "[5,A]" and ParamName "(Period,Type)". With no parameter lines, both stay
            // empty.
            cIndicator.Param = string.IsNullOrEmpty(sb.ToString()) ? "" : "[" + sb.ToString() + "]";
            cIndicator.ParamName = string.IsNullOrEmpty(paramNamesb.ToString()) ? "" : "(" + paramNamesb.ToString() + ")";
            cIndicator.Unit = unit;
            cIndicator.Id = indicator.IndicatorCode;
            cIndicator.Indicator = indicator;
            // A plain indicator's expressions are its name followed by its parameter text, and the
            // calculation forms equal the display forms. A custom indicator's four expressions are
            // copied unchanged from its stored formula.
            if (indicator.CustomIndicator == null)
            {
                cIndicator.ParamExp = cIndicator.Name + cIndicator.Param;
                cIndicator.ParamNameExp = cIndicator.Name + cIndicator.ParamName;
                cIndicator.ParamExpForCalculate = cIndicator.ParamExp;
                cIndicator.ParamNameExpForCalculate = cIndicator.ParamNameExp;
            }
            else
            {
                cIndicator.ParamExp = indicator.CustomIndicator.ParamExp;
                cIndicator.ParamNameExp = indicator.CustomIndicator.ParamNameExp;
                cIndicator.ParamExpForCalculate = indicator.CustomIndicator.ParamExpForCalculate;
                cIndicator.ParamNameExpForCalculate = indicator.CustomIndicator.ParamNameExpForCalculate;
            }
            return cIndicator;
        }

        /// <summary>
        /// Uses the same caption parsing as GetCalculateIndicator, but produces only the combined
        /// name-plus-parameter strings and the unit.
        /// </summary>
        public MyCalculateIndicator GetMyCalculateIndicator(IndicatorEntity indicator, MyCalculateIndicator cIndicator)
        {
            string caption = IndicatorParamUtil.GetParaCaption(indicator);
            string[] captions = caption.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder sb = new StringBuilder();
            StringBuilder paramNamesb = new StringBuilder();
            string unit = string.Empty;
            for (int i = 1; i < captions.Length; i++)
            {
                if (captions[i].StartsWith("[单位]"))
                {
                    unit = captions[i].Replace("[单位]", "");
                }
                else
                {
                    if (sb.Length > 0 && !sb.ToString().EndsWith(","))
                        sb.Append(",");
                    if (paramNamesb.Length > 0 && !paramNamesb.ToString().EndsWith(","))
                        paramNamesb.Append(",");
                    int indexOf = captions[i].IndexOf(']');
                    if (indexOf > -1)
                    {
                        string s1 = captions[i].Substring(indexOf + 1, captions[i].Length - indexOf - 1);
                        sb.Append(s1);
                        string s2 = captions[i].Substring(1, indexOf - 1);
                        paramNamesb.Append(s2);
                    }
                    else
                    {
                        sb.Append(captions[i]);
                        paramNamesb.Append(captions[i]);
                    }
                }
            }
            if (cIndicator == null)
                cIndicator = new MyCalculateIndicator();
            string name = indicator.CategoryName;
            string param = string.IsNullOrEmpty(sb.ToString()) ? "" : "[" + sb.ToString() + "]";
            string paraName = string.IsNullOrEmpty(paramNamesb.ToString()) ? "" : "(" + paramNamesb.ToString() + ")";
            // For a custom indicator, the stored ParamNameExp and ParamExp are also overwritten
            // with the freshly built strings, so this call changes the entity as well as the
            // returned object.
            if (indicator.CustomIndicator == null)
            {
                cIndicator.ParamName = name + paraName;
                cIndicator.ParamValue = name + param;
            }
            else
            {
                indicator.CustomIndicator.ParamNameExp = name + paraName;
                indicator.CustomIndicator.ParamExp = name + param;
                cIndicator.ParamName = name + paraName;
                cIndicator.ParamValue = name + param;
            }
            cIndicator.Name = name;
            cIndicator.Unit = unit;
            cIndicator.Indicator = indicator;
            return cIndicator;
        }

        /// <summary>
        /// Builds or refills a custom indicator from a formula. It returns null when no letter
        /// table is loaded. Each later step reads fields written by the step before it: the
        /// referenced indicators, then the expanded formula, then the result type in normal mode,
        /// then the parameter list.
        /// </summary>
        public CustomIndicatorEntity CreateNewCustomIndicator(string name, string inputExp,
            bool isIndMange = false, List<IndicatorEntity> indicatorList = null,
            CustomIndicatorEntity custom = null)
        {
            if (_calculateIndicators == null)
                return null;
            CustomIndicatorEntity entity = null;
            // A passed-in entity keeps its IndicatorCode; a new entity gets a code made of a fresh
            // GUID in braces.
            if (custom != null)
            {
                entity = custom;
                entity.IndicatorName = name;
                entity.IndexType = 1;
                entity.IndexDescription = string.Empty;
                entity.SimpleExp = isIndMange ? inputExp : GetNoSpace(inputExp);
            }
            else
            {
                entity = new CustomIndicatorEntity();
                entity.IndicatorCode = "{" + Guid.NewGuid().ToString() + "}";
                entity.IndicatorName = name;
                entity.IndexType = 1;
                entity.IndexDescription = string.Empty;
                entity.SimpleExp = isIndMange ? inputExp : GetNoSpace(inputExp);  //公式保存的为真实的名称;
            }
            entity.CategoryCode = "0";
            // In manage mode, the referenced indicators come from the caller's list, and an
            // existing list on the entity supplies earlier NO values by position. Otherwise the
            // referenced indicators are found by scanning the formula for letter tokens.
            if (isIndMange)
            {
                if (entity.IndicatorList == null || entity.IndicatorList.Count == 0)
                    entity.IndicatorList = GetIndicatorList(indicatorList);
                else
                    entity.IndicatorList = GetIndicatorList(indicatorList, entity.IndicatorList);
            }
            else
                entity.IndicatorList = GetIndicatorList(entity.SimpleExp, false);
            // Manage mode only swaps names for NO values. Normal mode builds all three expression
            // forms and then infers the result type.
            if (isIndMange)
                AnalysisExpressForIndManage(entity);
            else
            {
                // The data type is read from DefaultValue after AnalysisExpress has expanded it.
                AnalysisExpress(entity);
                GetParamterDataType(entity);
            }
            // Parameters are derived last because they depend on IndicatorList and on
            // DefaultValue; a '/' or '*' in DefaultValue decides whether parameters of type "261"
            // are kept.
            entity.IndicatorPara = CreateCustomerIndicatorParam(entity);
            return entity;
        }

        /// <summary>
        /// Updates the indicator's custom formula in place, renaming both the custom entity and the
        /// indicator. References are collected in edit mode, so indicators that already carry a
        /// GUID NO from an earlier save are reused rather than copied again. The result type is not
        /// inferred here.
        /// </summary>
        public void EditCustomIndicator(IndicatorEntity indicator, string name, string inputExp)
        {
            CustomIndicatorEntity entity = indicator.CustomIndicator;
            entity.IndicatorName = name;
            indicator.CategoryName = name;
            entity.SimpleExp = GetNoSpace(inputExp);  //公式保存的为真实的名称;
            entity.IndicatorList = GetIndicatorList(entity.SimpleExp, true);
            // The result type is taken from the first referenced indicator; a formula naming none
            // keeps its previous type.
            if (entity.IndicatorList != null && entity.IndicatorList.Count > 0)
                entity.DataType = entity.IndicatorList[0].IndDataType;
            AnalysisExpress(entity);
            entity.IndicatorPara = CreateCustomerIndicatorParam(entity);
        }

        /// <summary>
        /// Validates the expanded formula in DefaultValue, so one of the Analysis methods must have
        /// filled it first. The expected type is the entity's own DataType when isSelectedData is
        /// true; otherwise it is the first referenced indicator's type, which requires a non-empty
        /// IndicatorList. STRING, BOOL and DATE map to their ParaType, and every other type is
        /// checked as a number.
        /// </summary>
        public bool CheckSyntax(CustomIndicatorEntity customIndicator, out StringBuilder sbOut, bool isSelectedData = false)
        {
            EmCore.Utils.DataType dataType = isSelectedData? customIndicator.DataType : customIndicator.IndicatorList[0].IndDataType;
            ParaType paraType = ParaType.NUM;
            switch (dataType)
            {
                case EmCore.Utils.DataType.STRING:
                    paraType = ParaType.STRING;
                    break;
                case EmCore.Utils.DataType.BOOL:
                    paraType = ParaType.BOOL;
                    break;
                case EmCore.Utils.DataType.DATE:
                    paraType = ParaType.DATETIME;
                    break;
                default:
                    paraType = ParaType.NUM;
                    break;
            }
            // The lookup handed to the validator is keyed by NO, which is what the expanded
            // formula contains in place of letters. With no referenced indicators, the check fails
            // with a message and the tree is never called.
            Dictionary<string, IndicatorEntity> dic = RefreshDicIndicator(customIndicator);
            if(dic==null||dic.Count==0)
            {
                sbOut = new StringBuilder();
                sbOut.Append("表达式中缺少指标");
                return false;
            }
            return tree.Validate(customIndicator.DefaultValue, dic, paraType, out sbOut);
        }

        /// <summary>
        /// A null or empty expression gives an empty list without touching the tree.
        /// </summary>
        public List<Mark> GetMarkList(string exp)
        {
            if (string.IsNullOrEmpty(exp))
                return new List<Mark>();
            return tree.GetMarks(exp);
        }
        /// <summary>
        /// Returns the value of every ALGEBRA mark in order, duplicates included; marks of any
        /// other type are skipped.
        /// </summary>
        public List<string> GetExpressNo(string exp)
        {
            List<string> indList = new List<string>();
            if (string.IsNullOrEmpty(exp))
                return indList;
            List<Mark> markList = GetMarkList(exp);
            foreach (Mark  mark in markList)
            {
                if (mark.type != MarkType.ALGEBRA)
                    continue;
                indList.Add(mark.value);
            }
            return indList;
        }

        /// <summary>
        /// Asks the tree for the type of the expanded formula and maps it back to a data type: NUM
        /// becomes DOUBLE and the other three map one to one. DataType stays unchanged when there
        /// are no referenced indicators, when the tree returns null, or when the type has no
        /// mapping.
        /// </summary>
        public void GetParamterDataType(CustomIndicatorEntity customIndicator)
        {
            Dictionary<string, IndicatorEntity> dic = RefreshDicIndicator(customIndicator);
            if (dic == null || dic.Count == 0)
                return;
            CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress.Parameter parameter = tree.GetParameterType(customIndicator.DefaultValue, dic);
            if (parameter == null)
                return;
            switch (parameter.type)
            {
                case ParaType.BOOL:
                    customIndicator.DataType = EmCore.Utils.DataType.BOOL;
                    break;
                case ParaType.DATETIME:
                    customIndicator.DataType = EmCore.Utils.DataType.DATE;
                    break;
                case ParaType.NUM:
                    customIndicator.DataType = EmCore.Utils.DataType.DOUBLE;
                    break;
                case ParaType.STRING:
                    customIndicator.DataType = EmCore.Utils.DataType.STRING;
                    break;
                default:
                    break;
            }
        }

        private string GetNoSpace(string sExp)
        {
            string expression = string.Empty;
            for (int i = 0; i < sExp.Length; i++)
            {
                string word = sExp[i].ToString();
                if (string.IsNullOrEmpty(word))
                    continue;
                expression += word;
            }
            return expression;
        }

        /// <summary>
        /// Returns copies of the given indicators, and writes each copy's NO back onto the original
        /// so that both carry the same identifier. Position i reuses old[i].NO when the old list is
        /// long enough; the rest get a new GUID in braces. For example, three indicators with an
        /// old list of two keep the first two NO values and give the third a fresh one. A null or
        /// empty input gives an empty list.
        /// </summary>
        private List<IndicatorEntity> GetIndicatorList(List<IndicatorEntity> indicatorList, List<IndicatorEntity> old = null)
        {
            if (indicatorList == null || indicatorList.Count == 0)
                return new List<IndicatorEntity>();
            List<IndicatorEntity> resultList = new List<IndicatorEntity>();
            for (int i = 0; i < indicatorList.Count; i++)
            {
                IndicatorEntity temp = indicatorList[i].Copy();
                if (old != null && old.Count > i)
                {
                    temp.NO = old[i].NO;
                    indicatorList[i].NO = old[i].NO;
                }
                else
                {
                    string guid = Guid.NewGuid().ToString();
                    temp.NO = "{" + guid + "}";
                    indicatorList[i].NO = "{" + guid + "}";
                }
                resultList.Add(temp);
            }
            return resultList;
        }

        /// <summary>
        /// Resolves each token from GetLetterNo through the letter table. Tokens with no entry,
        /// including the empty strings GetLetterNo can return, are skipped. Returns null when no
        /// table is loaded.
        /// </summary>
        private List<IndicatorEntity> GetIndicatorList(string exp, bool isEdit)
        {
            if (_calculateIndicators == null || _calculateIndicators.Count == 0)
                return null;
            List<IndicatorEntity> resultList = new List<IndicatorEntity>();
            List<string> noList = GetLetterNo(exp);
            foreach (string no in noList)
            {
                IndicatorEntity entity = GetIndicatorFormListByLetter(no, _calculateIndicators);
                if (entity == null)
                    continue;
                // A plain indicator is copied, and the copy and the table entry get the same new
                // GUID NO. Because AnalysisExpress later reads NO from the table entry, the
                // expanded formula then names the copy stored in IndicatorList. In edit mode, an
                // entity whose NO no longer starts with '#' already has an identifier and is added
                // as it is.
                if (entity.CustomIndicator == null)
                {
                    //编辑界面区分。
                    //1、编辑时自定义指标，New指标时需要复制，编辑时不需要
                    //2、编辑时编辑指标加入list。new时不需要考虑编辑
                    if (isEdit)
                    {
                        if (entity.NO.StartsWith("#"))
                        {
                            IndicatorEntity temp = entity.Copy();
                            string guid = Guid.NewGuid().ToString();
                            temp.NO = "{" + guid + "}";
                            entity.NO = "{" + guid + "}";
                            resultList.Add(temp);
                        }
                        else
                        {
                            resultList.Add(entity);
                        }
                    }
                    else
                    {
                        IndicatorEntity temp = entity.Copy();
                        string guid = Guid.NewGuid().ToString();
                        temp.NO = "{" + guid + "}";
                        entity.NO = "{" + guid + "}";
                        resultList.Add(temp);
                    }
                }
                else
                {
                    // A custom indicator contributes the indicators its own formula references,
                    // not itself, so nested formulas flatten to their base indicators.
                    resultList.AddRange(entity.CustomIndicator.IndicatorList);
                }
            }
            return resultList;
        }

        //#123456#(#1234)+#30+#12+#aabs();#23()+/*fadjsfj*/
        //name();#1()+#32()
        private List<string> GetLetterNo(string letter)
        {
            // Splits text into tokens: '#' starts a token, digits extend it, and any other
            // character closes the current token and adds it, even when it is empty. For example,
            // "#12+#3" adds "#12" at '+' and "#3" at the end, giving ["#12", "#3"], while "(#1)"
            // gives ["", "#1"]. Digits without a leading '#' also form tokens, and only the final
            // token is checked for duplicates.
            List<string> result = new List<string>();
            string word = "";
            foreach (char c in letter)
            {
                if (c == '#')
                    word = "#";
                else if (c < ':' && c > '/')
                {
                    word = word + c.ToString();
                }
                else
                {
                    result.Add(word);
                    word = "";
                }
            }
            if (!result.Contains(word))
                result.Add(word);
            return result;
        }

        /// <summary>
        /// Linear search for the first table entry whose SLetter equals the token exactly; returns
        /// that entry's entity, or null.
        /// </summary>
        private IndicatorEntity GetIndicatorFormListByLetter(string letter, List<CalculateIndicator> calculateIndicators)
        {
            if (calculateIndicators == null || calculateIndicators.Count == 0)
                return null;
            foreach (CalculateIndicator cIndicator in calculateIndicators)
            {
                if (cIndicator.SLetter == letter)
                    return cIndicator.Indicator;
            }
            return null;

        }

        /// <summary>
        /// Sorts by SLetter length, longest first, so "#12" is replaced before "#1". Replacing "#1"
        /// first would turn "#12" into the NO of "#1" followed by "2".
        /// </summary>
        private List<CalculateIndicator> OrderByLetterLength(List<CalculateIndicator> calculateIndicators)
        {
            return calculateIndicators.OrderByDescending(c => c.SLetter.Length).ToList();
        }

        /// <summary>
        /// Produces DefaultValue by replacing each ExpressName letter with its indicator's current
        /// NO; SimpleExp stays as typed. With no table loaded, DefaultValue becomes empty.
        /// </summary>
        private void AnalysisExpressForIndManage(CustomIndicatorEntity customIndicator)
        {
            if (_calculateIndicators == null || _calculateIndicators.Count == 0)
            {
                customIndicator.DefaultValue = "";
                return;
            }
            string expression = customIndicator.SimpleExp;
            foreach (CalculateIndicator cIndicator in OrderByLetterLength(_calculateIndicators))
            {
                if (!expression.Contains(cIndicator.SLetter))
                    continue;
                // Replacement is plain substring replacement, longest letter first, so a letter
                // contained in a longer one is not replaced inside it.
                expression = expression.Replace(cIndicator.SLetter, cIndicator.Indicator.NO);
            }
            customIndicator.DefaultValue = expression;
        }

        /// <summary>
        /// Expands the letter formula in SimpleExp into three forms in one longest-first pass.
        /// DefaultValue inlines nested formulas for evaluation, SimpleExp is rewritten for display,
        /// and CalculateIndicatorExp uses NO for plain indicators and IndicatorCode for custom
        /// ones. DependIndicatorNoList receives the Id of each referenced custom indicator once.
        /// </summary>
        private void AnalysisExpress(CustomIndicatorEntity customIndicator)
        {
            string default_Value = customIndicator.SimpleExp;
            string display_value = customIndicator.SimpleExp;
            string inner_value = customIndicator.SimpleExp;
            List<string> ids = new List<string>();
            // With no table loaded, the entity is left untouched, so SimpleExp still holds letters
            // and DefaultValue keeps its earlier value.
            if (_calculateIndicators == null || _calculateIndicators.Count == 0)
                return;
            string unit = string.Empty;
            foreach (CalculateIndicator cIndicator in OrderByLetterLength(_calculateIndicators))
            {
                if (default_Value.Contains(cIndicator.SLetter))
                {

                    // A plain letter becomes its NO, and a custom letter becomes that indicator's
                    // own DefaultValue in parentheses. For example, with "#1" a plain indicator
                    // whose NO is "{g1}" and "#2" a custom one whose DefaultValue is "{g2}*2", the
                    // formula "#1+#2" becomes "{g1}+({g2}*2)".
                    string word = cIndicator.Indicator.NO;
                    if (cIndicator.Indicator.CustomIndicator != null)
                    {
                        if (!ids.Contains(cIndicator.Id))
                            ids.Add(cIndicator.Id);
                        inner_value = inner_value.Replace(cIndicator.SLetter, cIndicator.Indicator.IndicatorCode);
                        word = "(" + cIndicator.Indicator.CustomIndicator.DefaultValue + ")";
                    }
                    else
                    {
                        inner_value = inner_value.Replace(cIndicator.SLetter, cIndicator.Indicator.NO);
                    }
                    default_Value = default_Value.Replace(cIndicator.SLetter, word);
                }
                if (!display_value.Contains(cIndicator.SLetter))
                    continue;
                if (cIndicator.Indicator.CustomIndicator != null)
                {
                    if (!ids.Contains(cIndicator.Id))
                        ids.Add(cIndicator.Id);
                    inner_value = inner_value.Replace(cIndicator.SLetter, cIndicator.Indicator.IndicatorCode);
                }
                else
                {
                    inner_value = inner_value.Replace(cIndicator.SLetter, cIndicator.Indicator.NO);
                }
                // Display text uses ExpressName for a plain indicator and the nested display
                // formula in parentheses for a custom one.
                string w = cIndicator.Indicator.ExpressName;

                if (cIndicator.Indicator.CustomIndicator != null)
                    w = "(" + cIndicator.Indicator.CustomIndicator.SimpleExp + ")";
                display_value = display_value.Replace(cIndicator.SLetter, w);
            }
            customIndicator.DefaultValue = default_Value;
            customIndicator.SimpleExp = display_value;
            customIndicator.CalculateIndicatorExp = inner_value;
            customIndicator.DependIndicatorNoList = ids;
        }

        /// <summary>
        /// Works on a formula that already holds NO values rather than letters. SimpleExp is
        /// rewritten with each indicator's ExpressName, DefaultValue inlines each custom
        /// indicator's DefaultValue in parentheses, and CalculateIndicatorExp receives the
        /// unchanged input. Replacement follows list order with no length sorting.
        /// </summary>
        public void AnalysisCalculateExpress(CustomIndicatorEntity customIndicator, List<MyCalculateIndicator> calculateIndicators)
        {
            string default_Value = customIndicator.SimpleExp;
            string display_value = customIndicator.SimpleExp;
            string inner_value = customIndicator.SimpleExp;
            foreach (MyCalculateIndicator cIndicator in calculateIndicators)
            {
                if (default_Value.Contains(cIndicator.Indicator.NO))
                {
                    inner_value = inner_value.Replace(cIndicator.Indicator.NO, cIndicator.Indicator.ExpressName);
                    if (cIndicator.Indicator.CustomIndicator != null)
                    {
                        default_Value = default_Value.Replace(cIndicator.Indicator.NO, "(" + cIndicator.Indicator.CustomIndicator.DefaultValue + ")");
                    }
                }
            }
            customIndicator.DefaultValue = default_Value;
            customIndicator.SimpleExp = inner_value;
            customIndicator.CalculateIndicatorExp = display_value;
        }

        /// <summary>
        /// 计算公式时，指标的参数转换成公式的参数
        /// </summary>
        /// <param name="customIndicator"></param>
        /// <returns></returns>
        public List<ParamterObject> CreateCustomerIndicatorParam(CustomIndicatorEntity customIndicator)
        {
            // Collects the parameters of every referenced indicator into one list, merging those
            // that share a type and default value. For example, indicators "{a}" and "{b}" that
            // each have a parameter of type T with default 5 give one parameter whose IndicatorNo
            // is "{a}{b}". IndicatorNo therefore holds every owner's NO, concatenated in order.
            List<ParamterObject> paramList = new List<ParamterObject>();
            Dictionary<string, ParamterObject> dic = new Dictionary<string, ParamterObject>();
            if (customIndicator.IndicatorList == null)
                return paramList;
            // When the expanded formula contains '/' or '*', parameters of type "261" are left out
            // entirely.
            bool isMod = !string.IsNullOrEmpty(customIndicator.DefaultValue) && (customIndicator.DefaultValue.Contains("/") || customIndicator.DefaultValue.Contains("*"));
            foreach (IndicatorEntity indicator in customIndicator.IndicatorList)
            {
                if (indicator.ParameterList == null || indicator.ParameterList.Count == 0)
                    continue;
                List<ParamterObject> relationList = indicator.ParameterList;
                for (int i = 0; i < relationList.Count; i++)
                {
                    if (isMod && relationList[i].Type == "261") //百分数特殊处理
                        continue;
                    //不显示的参数，不是设置为常量的不进行计算，设置为常量的需要将常量拼接到表达式中
                    if (relationList[i].IsHide && !relationList[i].IsSetConst)
                        continue;

                    // The key is the type text followed by the default value text, and a null
                    // default adds nothing to it. The first parameter seen for a key supplies
                    // every copied field; later ones only append their indicator's NO.
                    string keyValue = relationList[i].Type + relationList[i].DefaultValue?.ToString();
                    if (dic.ContainsKey(keyValue))
                    {
                        dic[keyValue].IndicatorNo += indicator.NO;
                    }
                    else
                    {
                        ParamterObject pObject = new ParamterObject();
                        pObject.Description = relationList[i].Description;
                        // A null default is stored as an empty string.
                        pObject.DefaultValue = relationList[i].DefaultValue == null ? "" : relationList[i].DefaultValue.ToString();
                        pObject.Name = relationList[i].Name;
                        pObject.Sign = relationList[i].Sign;
                        pObject.Type = relationList[i].Type;
                        pObject.ParaType = relationList[i].ParaType;
                        pObject.IsHide = relationList[i].IsHide;
                        pObject.IndicatorNo = indicator.NO;
                        pObject.ShowNewDescription = relationList[i].Description;
                        paramList.Add(pObject);
                        dic.Add(keyValue, pObject);
                    }
                }
            }
            return paramList;
        }

        /// <summary>
        /// Merges parameters the same way as the entity overload, but takes the formula and the
        /// indicator list directly and keeps hidden parameters whether or not they are set as
        /// constants.
        /// </summary>
        public List<ParamterObject> CreateCustomerIndicatorParam(string defaultValue, List<IndicatorEntity> indicatorList)
        {
            List<ParamterObject> paramList = new List<ParamterObject>();
            Dictionary<string, ParamterObject> dic = new Dictionary<string, ParamterObject>();
            if (indicatorList == null)
                return paramList;
            bool isMod = !string.IsNullOrEmpty(defaultValue) && (defaultValue.Contains("/") || defaultValue.Contains("*"));
            foreach (IndicatorEntity indicator in indicatorList)
            {
                if (indicator.ParameterList == null || indicator.ParameterList.Count == 0)
                    continue;
                List<ParamterObject> relationList = indicator.ParameterList;
                for (int i = 0; i < relationList.Count; i++)
                {
                    if (isMod && relationList[i].Type == "261") //百分数特殊处理
                        continue;
                    string keyValue = relationList[i].Type + relationList[i].DefaultValue?.ToString();
                    if (dic.ContainsKey(keyValue))
                    {
                        dic[keyValue].IndicatorNo += indicator.NO;
                    }
                    else
                    {
                        ParamterObject pObject = new ParamterObject();
                        pObject.Description = relationList[i].Description;
                        pObject.DefaultValue = relationList[i].DefaultValue == null ? "" : relationList[i].DefaultValue.ToString();
                        pObject.Name = relationList[i].Name;
                        pObject.Sign = relationList[i].Sign;
                        pObject.Type = relationList[i].Type;
                        pObject.ParaType = relationList[i].ParaType;
                        pObject.IsHide = relationList[i].IsHide;
                        pObject.IndicatorNo = indicator.NO;
                        pObject.ShowNewDescription = relationList[i].Description;
                        paramList.Add(pObject);
                        dic.Add(keyValue, pObject);
                    }
                }
            }
            return paramList;
        }

        /// <summary>
        /// Maps NO to indicator for the referenced list, keeping the first entry when NO values
        /// repeat. A null list gives an empty map.
        /// </summary>
        private Dictionary<string, IndicatorEntity> RefreshDicIndicator(CustomIndicatorEntity customIndicatorEntity)
        {
            Dictionary<string, IndicatorEntity> dic = new Dictionary<string, IndicatorEntity>();
            if (customIndicatorEntity.IndicatorList == null)
                return dic;
            foreach (IndicatorEntity indicatorEntity in customIndicatorEntity.IndicatorList)
            {
                if (!dic.ContainsKey(indicatorEntity.NO))
                    dic.Add(indicatorEntity.NO, indicatorEntity);
            }
            return dic;
        }

        /// <summary>
        /// Inserts text into the editor and moves the selection start. To wrap a selection in
        /// parentheses, ')' is inserted at the end before '(' at the start, so the start offset is
        /// still valid for the second insert; the selection start then moves to the end of the
        /// text.
        /// </summary>
        public void InsertExp(string exp, Scintilla txtBox)
        {
            if (exp == "()" && txtBox.Selection.Length > 0)
            {
                int start = txtBox.Selection.Start;
                int end = txtBox.Selection.End;
                txtBox.InsertText(end, ")");
                txtBox.InsertText(start, "(");
                txtBox.Selection.Start = txtBox.TextLength;
            }
            else
            {
                // Otherwise the text goes right after the selection, which is not replaced, and
                // the inserted length is measured from TextLength before and after. For example,
                // inserting "f(,)" at 10 adds 4, so the start moves to 12, between '(' and ',';
                // inserting "f()" at 10 also gives 12, between the parentheses.
                int selectIndex = txtBox.Selection.Start + txtBox.Selection.Length;
                int oldLength = txtBox.TextLength;
                txtBox.InsertText(selectIndex, exp);
                int newLength = txtBox.TextLength;
                int lengthInsert = newLength - oldLength;

                if (exp.EndsWith("()"))
                    txtBox.Selection.Start = selectIndex + lengthInsert - 1;
                else if (exp.EndsWith("(,)"))
                    txtBox.Selection.Start = selectIndex + lengthInsert - 2;
                else
                    txtBox.Selection.Start = selectIndex + lengthInsert;
            }
            txtBox.Focus();
        }

        /// <summary>
        /// Flattens every indicator's parameters into grid rows in the dictionary's key order;
        /// indicators without parameters add no rows.
        /// </summary>
        public List<BindParamter> CreateGridParam(Dictionary<string, IndicatorEntity> dic)
        {
            List<BindParamter> bindParamterList = new List<BindParamter>();
            if (dic == null || dic.Count == 0)
                return bindParamterList;
            foreach (string key in dic.Keys)
            {
                List<BindParamter> bParams = CreateBindParamter(dic[key]);
                if (bParams.Count > 0)
                    bindParamterList.AddRange(bParams);
            }
            return bindParamterList;
        }

        /// <summary>
        /// 指标转换成Grid显示参数
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        private List<BindParamter> CreateBindParamter(IndicatorEntity indicator)
        {
            // Row numbers restart at 1 for each indicator because the list is local to this call.
            // A row's name is ExpressName, a dot, and the parameter's new description if one was
            // set, otherwise its description; CombineParameter later groups rows by this name.
            List<BindParamter> bindList = new List<BindParamter>();
            if (indicator.ParameterList == null || indicator.ParameterList.Count == 0)
                return bindList;
            List<ParamterObject> tList = indicator.ParameterList;
            if (tList == null || tList.Count == 0)
                return bindList;
            for (int i = 0; i < tList.Count; i++)
            {
                string newDescription = string.IsNullOrEmpty(tList[i].ShowNewDescription) ? tList[i].Description : tList[i].ShowNewDescription;
                BindParamter bindParam = new BindParamter()
                {
                    No = (bindList.Count + 1).ToString(),
                    IndicatorName = indicator.ExpressName + "." + newDescription,
                    BaseIndicatorName = indicator.CategoryName,
                    BaseIndicatorParam = newDescription,
                    Description = tList[i].Description,
                    DataType = tList[i].Type,
                    IndicatorNo = indicator.NO,
                    Paramter_object = tList[i]
                };
                // A constant parameter shows its default value as the row's constant, and a merged
                // one shows its stored ShowMergeParmDescription. Any other row leaves
                // ConstParmValue unset and shows the new name, falling back to the description.
                if (tList[i].IsSetConst)
                {
                    bindParam.ConstParmValue = SETASCONST;
                    //参数值等于原始值（例如色彩）
                    bindParam.ConstValue = tList[i].DefaultValue.ToString();
                    bindParam.ShowNewParamterName = "";
                    bindParam.ShowMergedParam = "";
                }
                else if (tList[i].IsMerge)
                {
                    bindParam.ConstParmValue = MERGETONEWPARA;
                    bindParam.ShowNewParamterName = "";
                    bindParam.ShowMergedParam = bindParam.Paramter_object.ShowMergeParmDescription;
                    bindParam.ConstValue = "";
                }
                else
                {
                    bindParam.ConstValue = "";
                    bindParam.ShowMergedParam = "";
                    bindParam.ShowNewParamterName = string.IsNullOrEmpty(bindParam.Paramter_object.ShowNewDescription) ? bindParam.Description : bindParam.Paramter_object.ShowNewDescription;

                }
                bindList.Add(bindParam);
            }
            return bindList;
        }

        /// <summary>
        /// Turns edited grid rows back into one parameter per group. Returns null for a null or
        /// empty list, and also when any merge row has no MergeBindParamter, in which case all work
        /// done so far is discarded.
        /// </summary>
        public List<ParamterObject> CombineParameter(List<BindParamter> bindParamters)
        {
            List<ParamterObject> resultList = new List<ParamterObject>();
            if (bindParamters == null || bindParamters.Count == 0)
                return null;
            Dictionary<string, List<BindParamter>> dictionary = new Dictionary<string, List<BindParamter>>();
            List<BindParamter> mergeList = new List<BindParamter>();
            foreach (BindParamter pa in bindParamters)
            {
                // Merged rows get no group of their own; they join the group of the row they merge
                // into, once every other row has been grouped.
                if (!dictionary.ContainsKey(pa.IndicatorName) && pa.ConstParmValue != MERGETONEWPARA)
                {
                    dictionary.Add(pa.IndicatorName, new List<BindParamter>());
                }
                // Constant and new-parameter rows join their own group, and merge rows are held
                // back until every group exists.
                switch (pa.ConstParmValue)
                {
                    case MERGETONEWPARA:
                        if (pa.MergeBindParamter == null)
                            return null;
                        mergeList.Add(pa);
                        break;
                    case SETASCONST:
                    case SETNEWPARA:
                        dictionary[pa.IndicatorName].Add(pa);
                        break;
                    default:
                        break;
                }
            }
            // A merged row whose target has no group is silently dropped.
            foreach (BindParamter pa in mergeList)
            {
                if (dictionary.ContainsKey(pa.MergeBindParamter.IndicatorName))
                    dictionary[pa.MergeBindParamter.IndicatorName].Add(pa);
            }
            // Within a group, the first row defines the parameter and each later row only appends
            // its IndicatorNo and replaces the merged description. Merge rows are added after the
            // loop, so the first row is the target row. For example, row "A.x" with NO "{a}" set
            // as a new parameter, plus a row merged into it with NO "{b}", give one parameter
            // built from A.x with IndicatorNo "{a}{b}".
            foreach (string key in dictionary.Keys)
            {
                bool mergeParam = false;
                List<BindParamter> tList = dictionary[key];
                ParamterObject paramter = new ParamterObject();
                foreach (BindParamter bindParam in tList)
                {
                    if (mergeParam)
                    {
                        //合并的参数只增加指标编号
                        paramter.IndicatorNo += bindParam.IndicatorNo;
                        paramter.ShowMergeParmDescription = bindParam.ShowMergedParam;
                    }
                    else
                    {
                        paramter.Name = bindParam.Paramter_object.Name;
                        paramter.Sign = bindParam.Paramter_object.Sign;
                        paramter.Type = bindParam.Paramter_object.Type;
                        paramter.ParaType = bindParam.Paramter_object.ParaType;
                        paramter.IndicatorNo = bindParam.IndicatorNo;
                        // A constant is marked hidden even if its source parameter was visible.
                        paramter.IsHide = (bindParam.ConstParmValue == CalculateIndicatorManager.SETASCONST || bindParam.Paramter_object.IsHide);
                        paramter.IsSetConst = bindParam.ConstParmValue == CalculateIndicatorManager.SETASCONST;
                        paramter.IsMerge = bindParam.ConstParmValue == CalculateIndicatorManager.MERGETONEWPARA;
                        if (bindParam.ConstParmValue == CalculateIndicatorManager.SETNEWPARA)
                        {
                            paramter.ShowNewDescription = bindParam.ShowNewParamterName;
                            //新参数描述不为空，则描述为新描述
                            paramter.Description = string.IsNullOrEmpty(paramter.ShowNewDescription) ? bindParam.Description : paramter.ShowNewDescription;
                        }
                        else
                        {
                            paramter.Description = bindParam.Description;
                        }
                        if (paramter.IsMerge)
                        {
                            paramter.ShowMergeParmDescription = bindParam.ShowMergedParam;
                        }
                        // A constant's default becomes the constant value entered in the row; any
                        // other row keeps the default of its source parameter.
                        paramter.DefaultValue = paramter.IsSetConst ? bindParam.ConstValue : bindParam.Paramter_object.DefaultValue.ToString();
                        mergeParam = true;
                    }

                }
                resultList.Add(paramter);
            }
            return resultList;
        }
    }
}
