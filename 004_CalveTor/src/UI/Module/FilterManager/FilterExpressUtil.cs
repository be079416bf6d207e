/*
 * Turns a tokenized filter expression either into text or into one combined filter object. Each
 * public method splits its input into marks through GetMarkList and walks them in order.
 * FilterToString and FilterToStringForCalc replace column variables with their text from a
 * dictionary. UpdateFilterExpress drops variables that are not in a kept list. Filter folds the
 * per-column FilterEntity objects together with AND, OR and parentheses, then passes the result to
 * DataCore.Matching. The public methods catch and log exceptions and return empty or partial
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress;
using CalveTor.Data.DataCore.FilterManager.Entity;

namespace CalveTor.UI.Module.FilterManager
{
	public class FilterExpressUtil
	{
		/// <summary>
		/// 将括号内的筛选条件表达式解析为自然语言
		/// </summary>
		public string FilterToString(string express, Dictionary<string, string> dict, List<string> comIdList = null)
		{
			string result = "";

			try
			{
				// An empty expression or dictionary yields an empty string; a null dictionary
				// throws here, is caught, and also yields an empty string.
				if (string.IsNullOrEmpty(express) || dict.Count == 0) return result;

				List<Mark> marks = GetMarkList(express);
				for (int i = 0; i < marks.Count; i++)
				{
					Mark mk = marks[i];
					if (mk.type == MarkType.ALGEBRA)
					{
						// Variables missing from dict are skipped silently, which can leave a
						// dangling operator; the trailing AND/OR strip after the loop removes one
						// at the end.
						if (dict.ContainsKey(mk.value))
						{
							// Right after a > or <, a variable listed in comIdList is written as
							// its own id, so "PRICE>" followed by #2 gives "PRICE>#2" rather than
							// #2's condition text.
							if ((result.EndsWith(">") || result.EndsWith("<")) && (comIdList != null && comIdList.Contains(mk.value)))
							{
								result += mk.value;
							}
							else
								result += dict[mk.value];
						}
					}
					else // 非变量
					{
						// A leading AND or OR, in any letter case, is dropped, so the text never
						// starts with an operator.
						if (string.IsNullOrEmpty(result))
						{
							string check = mk.value.ToUpper();
							if (check != "AND" && check != "OR")
								result = mk.value;
						}
						else
						{
							// The operator was already written with a trailing space, so a
							// repeated AND or OR is not doubled and any other token is appended
							// unquoted.
							if (result.EndsWith("AND ") || result.EndsWith("OR "))
							{
								if (mk.value == "AND" || mk.value == "OR")
								{
									if (result.Trim().ToUpper().EndsWith(mk.value.ToUpper())) { } else result += mk.value;
								}
								else
									result += mk.value;
							}
							else
							{
								DateTime dt;
								double d;
								// Date-like text is quoted; numbers, which DateTime can also
								// parse, fail the double check and stay bare.
								if (DateTime.TryParse(mk.value, out dt) && !double.TryParse(mk.value, out d))
								{
									result += "'"+mk.value+"'";
								}
								else
								{
									switch (mk.value.ToUpper())
									{
										case "AND":
										case "OR":
										case "CONTAIN":
										case "NOTCONTAIN":
											result += " " + mk.value + " ";
											break;
										case "NULLVALUE":
											result += "null";
											break;
										default:
											if (mk.type == MarkType.STRING)
												result += "'" + mk.value + "'";
											else
												result += mk.value;
											break;
									}
								}
							}
						}
					}
				}

				marks.Clear();
				marks.TrimExcess();
				marks = null;

			}
			catch (Exception exc)
			{
				// Whatever was built before the exception still goes through the normalisation
				// below.
				Global.LogUtility.LogTableMessage("数据筛选：" + exc.Message + Environment.NewLine + exc.StackTrace);
			}

			// Example: marks #1, AND, #9 with only #1 mapped to "PRICE>10" build "PRICE>10 AND ";
			// trimming and stripping give "PRICE>10".
			result = result.ToUpper().Trim();
			// AND is checked before OR, and each is removed at most once.
			if (result.EndsWith("AND"))
				result = result.Substring(0, result.Length - "AND".Length);
			if (result.EndsWith("OR"))
				result = result.Substring(0, result.Length - "OR".Length);
			return result.Trim();
		}
        
		/// <summary>
		/// 获取用于计算的筛选条件表达式（与自然语言表示的区别在于不转换为大写）
		/// </summary>
		public string FilterToStringForCalc(string express, Dictionary<string, string> dict, List<string> comIdList = null)
		{
			string result = "";

			try
			{
				if (string.IsNullOrEmpty(express) || dict.Count == 0) return result;

				List<Mark> marks = GetMarkList(express);
				for (int i = 0; i < marks.Count; i++)
				{
					Mark mk = marks[i];
					if (mk.type == MarkType.ALGEBRA)
					{
						if (dict.ContainsKey(mk.value))
						{
							if ((result.EndsWith(">") || result.EndsWith("<")) && (comIdList != null && comIdList.Contains(mk.value)))
							{
								result += mk.value;
							}
							else
								result += dict[mk.value];
						}
					}
					else // 非变量
					{
						if (string.IsNullOrEmpty(result))
						{
							string check = mk.value.ToUpper();
							if (check != "AND" && check != "OR")
								result = mk.value;
						}
						else
						{
							if (result.EndsWith("AND ") || result.EndsWith("OR "))
							{
								if (mk.value == "AND" || mk.value == "OR")
								{
									if (result.Trim().ToUpper().EndsWith(mk.value.ToUpper())) { } else result += mk.value;
								}
								else
									result += mk.value;
							}
							else
							{
								DateTime dt;
								double d;
								if (DateTime.TryParse(mk.value, out dt) && !double.TryParse(mk.value, out d))
								{
									result += "'" + mk.value + "'";
								}
								else
								{
									switch (mk.value.ToUpper())
									{
										case "AND":
										case "OR":
										case "CONTAIN":
										case "NOTCONTAIN":
											result += " " + mk.value + " ";
											break;
										case "NULLVALUE":
											result += "null";
											break;
										default:
											if (mk.type == MarkType.STRING)
												result += "'" + mk.value + "'";
											else
												result += mk.value;
											break;
									}
								}
							}
						}
					}
				}

				marks.Clear();
				marks.TrimExcess();
				marks = null;

			}
			catch (Exception exc)
			{
				Global.LogUtility.LogTableMessage("数据筛选：" + exc.Message + Environment.NewLine + exc.StackTrace);
			}

			// Letter case is kept here, so the strip below only removes trailing AND or OR written
			// in upper case.
			result = result.Trim();
			if (result.EndsWith("AND"))
				result = result.Substring(0, result.Length - "AND".Length);
			if (result.EndsWith("OR"))
				result = result.Substring(0, result.Length - "OR".Length);
			return result.Trim();
		}

		public string UpdateFilterExpress(string expressText, List<string> colNumList)
		{
			string result = "";

			try
			{
				// The result holds only the kept column ids and the tokens between them, and it is
				// uppercased like the natural-language form.
				if (string.IsNullOrEmpty(expressText) || colNumList.Count == 0) return result;

				List<Mark> marks = GetMarkList(expressText);
				for (int i = 0; i < marks.Count; i++)
				{
					Mark mk = marks[i];
					if (mk.type == MarkType.ALGEBRA)
					{
						if (colNumList.Contains(mk.value))
							result += mk.value;
						else
						{
							// Dropping a variable also skips the operator mark right after it.
							// Example: "#1 AND #2 OR #3" with #1 and #3 kept gives "#1 AND #3".
							if (i < marks.Count - 1) // 去掉一个And或Or
							{
								if (marks[i + 1].type == MarkType.OPER) i++;
							}
						}
					}
					else
					{
						// Every non-variable mark, parentheses included, is copied with a space on
						// each side; the final trim and strip remove the spaces and operator left
						// at the end.
						result += " " + mk.value + " ";
					}

				}

				marks.Clear();
				marks.TrimExcess();
				marks = null;
			}
			catch (Exception exc)
			{
				Global.LogUtility.LogTableMessage("数据筛选：" + exc.Message + Environment.NewLine + exc.StackTrace);
			}

			result = result.ToUpper().Trim();
			if (result.EndsWith("AND"))
				result = result.Substring(0, result.Length - "AND".Length);
			if (result.EndsWith("OR"))
				result = result.Substring(0, result.Length - "OR".Length);
			return result.Trim();
		}

		public string UpdateTemplateFilterExpress(string expressText, Dictionary<string, string> dict)
		{
			return FilterToString(expressText, dict);
		}

		public List<string> Filter(Global.BrowserType browserType, string express, Dictionary<int, FilterEntity> dict, List<string> codeList, Dictionary<string, CalveTor.UI.Module.Analysis.BlockBrowser.Node> nodeDict,Dictionary<string,string> selfDict)
		{
			try
			{
				List<Mark> list = GetMarkList(express);
				string colNum = "";
				int id = 0;
				FilterEntity ft = null;
				for (int i = 0; i < list.Count; i++)
				{
					Mark mk = list[i];
					switch (mk.type)
					{
						case MarkType.ALGEBRA:
							colNum = mk.value;
							string numStr = colNum.Replace("#", "");
							// Variables are expected as "#" plus an integer key into dict; a
							// non-numeric id throws and the catch returns an empty list.
							id = Convert.ToInt32(numStr);
							if (dict.ContainsKey(id))
							{
								if (ft == null)
									ft = dict[id];
								else
								{
									// A variable joins the running filter only through an AND or
									// OR mark directly before it; with any other preceding mark it
									// is ignored.
									if (list[i - 1].type == MarkType.OPER)
									{
										if (list[i - 1].value == "AND")
											ft = FilterEntity.And(ft, dict[id]);
										if (list[i - 1].value == "OR")
											ft = FilterEntity.Or(ft, dict[id]);
									}
								}
							}
							break;
						case MarkType.LRP:
							// Both ASCII and full-width parentheses open a group, which is scanned
							// forward from here and merged into ft at its matching close.
							if (mk.value == "(" || mk.value == "（")
							{
								int idx = i;
								FilterEntity childFt = null;
								// Each nested "(" saves the partial group filter and the mark
								// before that "(", which is the operator joining the inner group
								// to it.
								Stack<KeyValuePair<FilterEntity, Mark>> outerFts = new Stack<KeyValuePair<FilterEntity, Mark>>();
								while ((idx=idx+1) < list.Count)
								{
									Mark mk2 = list[idx];
									if (mk2.type == MarkType.ALGEBRA)
									{
										colNum = mk2.value;
										string numStr2 = colNum.Replace("#", "");
										id = Convert.ToInt32(numStr2);
										if (dict.ContainsKey(id))
										{
											if (childFt == null)
												childFt = dict[id];
											else
											{
												if (list[idx - 1].type == MarkType.OPER)
												{
													if (list[idx - 1].value == "AND")
														childFt = FilterEntity.And(childFt, dict[id]);
													if (list[idx - 1].value == "OR")
														childFt = FilterEntity.Or(childFt, dict[id]);
												}
											}
										}
									}
									else if (mk2.value == "(" || mk2.value == "（")
									{
										outerFts.Push(new KeyValuePair<FilterEntity, Mark>(childFt, list[idx - 1]));
										childFt = null;
									}
									else if ((mk2.value == ")" || mk2.value == "）") && outerFts.Count > 0)
									{
										KeyValuePair<FilterEntity, Mark> outer = outerFts.Pop();
										if (outer.Key != null)
										{
											// If the inner group is empty or was not joined by an
											// operator, the saved outer filter is restored
											// unchanged. Example: in "(#2 OR (#3 AND #4))" the pop
											// gives Or(F2, And(F3, F4)).
											if (childFt == null || outer.Value.type != MarkType.OPER)
												childFt = outer.Key;
											else if (outer.Value.value == "AND")
												childFt = FilterEntity.And(outer.Key, childFt);
											else if (outer.Value.value == "OR")
												childFt = FilterEntity.Or(outer.Key, childFt);
											else
												childFt = outer.Key;
										}
									}
									else if (mk2.value == ")" || mk2.value == "）")
									{
										// With the stack empty, this ")" closes the group, which
										// joins ft through the mark before its opening "(".
										if (ft == null)
											ft = childFt;
										else if (list[i - 1].type == MarkType.OPER)
										{
											if (list[i - 1].value == "AND")
												ft = FilterEntity.And(ft, childFt);
											if (list[i - 1].value == "OR")
												ft = FilterEntity.Or(ft, childFt);
										}
										// Resumes the outer loop after the closing parenthesis, so
										// marks inside the group are not read again at top level.
										i = idx;
										break;

									}

								}
							}
							break;
						default:
							break;
					}
				}

				list.Clear();
				list.TrimExcess();
				list = null;

				// No matched column filter means no matching is run and an empty list is returned.
				if (ft == null) return new List<string>();
				return CalveTor.Data.DataCore.DataCore.CreateInstance().Matching(browserType, codeList, ft, nodeDict,selfDict);

			}
			catch (Exception exc)
			{
				Global.LogUtility.LogTableMessage("数据筛选：" + exc.Message + Environment.NewLine + exc.StackTrace);
				return new List<string>();
			}
		}

		private List<Mark> GetMarkList(string exp)
		{
			List<Mark> list = new List<Mark>();
			// The tree is disposed once GetMarks has returned the mark list.
			using (ExpTree tree = new ExpTree())
			{
				list = tree.GetMarks(exp);
			}
			return list;
		}
	}
}
