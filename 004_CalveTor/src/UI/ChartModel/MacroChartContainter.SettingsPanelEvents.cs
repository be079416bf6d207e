/*
 * Event handlers for a macro chart's settings panel. Most of them take a value the user changed in
 * a MacroSetInfo (the per-indicator IndiatorSetInfoDict, or CrossIndiatorSetInfoDict in cross
 * mode) and copy it onto the matching SeriesInfo of the current pane. They then call
 * chartManger.DrawChart. Several of them next call SetXYRSpan, which copies the pane's axis scales
 * back into the settings and panel. Shared state is the current panel's CurMacroSet, CurGraphPane,
 * SetInfo and series lists, and flags such as isUpdateDataSource, isTemplate and isChartTypeClick
 * decide whether a handler runs at all. Where both steps appear, DrawChart comes before SetXYRSpan
 * and the data-count update, so those read the pane as it stands after the redraw.
 */
using EmChart;
using EmChart.ChartControl;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
namespace CalveTor.UI.ChartModel
{
	public partial class MacroChartContainter : ChartBase
	{
		/// <summary>
		/// Rebuilds season series for one panel when its season date range changes. The switch
		/// picks that panel's settings, MacroSet, GraphPane and palette; for a PanelLoc outside the
		/// listed cases they stay null. Any exception is caught and logged.
		/// </summary>
		private void MacroRightChart_DateTimeChanged(PanelLoc panelLoc)
		{
			try
			{
				MacroSetInfo mSetInfo = null;
				MacroSet macroSet = null;
				GraphPane graphPane = null;
				List<SeriesInfo> seriesInfoList = null;
				Color[] colors = null;
				// Creates and stores an empty list for a new panel, so the lookup below can't
				// throw. The list held in seriesInfoList is then the same object held by the
				// dictionary.
				if (!this.chartManger.PanlSeriesInfoDict.ContainsKey(panelLoc))
				{
					this.chartManger.PanlSeriesInfoDict[panelLoc] = new List<SeriesInfo>();
				}
				seriesInfoList = this.chartManger.PanlSeriesInfoDict[panelLoc];
				switch (panelLoc)
				{
				case PanelLoc.Single:
					mSetInfo = this.macroDefalutData.ChartSetInfo;
					macroSet = this.singleChartSet;
					graphPane = chartManger.MainPane;
					colors = this.chartManger.CustomerColors;
					break;
				case PanelLoc.Left:
					mSetInfo = this.macroDefalutData.LeftChartSetInfo;
					macroSet = this.leftChartSet;
					graphPane = this.chartManger.LeftGraphPane;
					colors = this.chartManger.CustomerLeftColors;
					break;
				case PanelLoc.Right:
					mSetInfo = this.macroDefalutData.RightChartSetInfo;
					macroSet = this.rightChartSet;
					graphPane = this.chartManger.RightGraphPane;
					colors = this.chartManger.CustomerRightColors;
					break;
				case PanelLoc.Up:
					mSetInfo = this.macroDefalutData.UpChartSetInfo;
					macroSet = this.upChartSet;
					graphPane = this.chartManger.UpGraphPane;
					colors = this.chartManger.CustomerUpColors;
					break;
				case PanelLoc.Down:
					mSetInfo = this.macroDefalutData.DownChartSetInfo;
					macroSet = this.downChartSet;
					graphPane = this.chartManger.DownGraphPane;
					colors = this.chartManger.CustomerDownColors;
					break;
				case PanelLoc.UpLeft:
					mSetInfo = this.macroDefalutData.UpLeftChartSetInfo;
					macroSet = this.upLeftChartSet;
					graphPane = this.chartManger.UpLeftGraphPane;
					colors = this.chartManger.CustomerUpLeftColors;
					break;
				case PanelLoc.UpRight:
					mSetInfo = this.macroDefalutData.UpRightChartSetInfo;
					macroSet = this.upRightChartSet;
					graphPane = this.chartManger.UpRightGraphPane;
					colors = this.chartManger.CustomerUpRightColors;
					break;
				case PanelLoc.DownLeft:
					mSetInfo = this.macroDefalutData.DownLeftChartSetInfo;
					macroSet = this.downLeftChartSet;
					graphPane = this.chartManger.DownLeftGraphPane;
					colors = this.chartManger.CustomerDownLeftColors;
					break;
				case PanelLoc.DownRight:
					mSetInfo = this.macroDefalutData.DownRightChartSetInfo;
					macroSet = this.downRightChartSet;
					graphPane = this.chartManger.DownRightGraphPane;
					colors = this.chartManger.CustomerDownRightColors;
					break;
				}
				// Work is done only outside a chart-type change and template loading, only for
				// season chart types, not while the data source is updating, and only when a
				// season item is selected.
				if (!this.isChartTypeChanged && !this.isTemplate)
				{
					if (mSetInfo.IsSeason(mSetInfo.ChartType) && !this.isUpdateDataSource)
					{
						if (macroSet.SelectedItem != null)
						{
							// UpdateSeason returns the count later passed to SetDataCount. The
							// last argument is true only for SeasonBar.
							int curNumber = this.UpdateSeason(graphPane, macroSet, mSetInfo, seriesInfoList, colors, mSetInfo.ChartType == ChartType.SeasonBar);
							Dictionary<string, List<DataRow>> seasonDataRowDict = graphPane.SeasonDataRowDict;
							foreach (string indicatorId in mSetInfo.IndiatorSetInfoDict.Keys)
							{
								if (macroSet.DataTagDict.ContainsKey(indicatorId))
								{
									// Data tags are shown only when there are at most 20 points.
									// The count is the indicator's own season rows when it has
									// some, otherwise the whole table. For example, 24 season rows
									// gives false and 12 gives true. Only indicators already in
									// DataTagDict are changed.
									mSetInfo.IndiatorSetInfoDict[indicatorId].IsShowDataTag = ((!seasonDataRowDict.ContainsKey(indicatorId)) ? (this.table.Rows.Count <= 20) : (seasonDataRowDict[indicatorId].Count <= 20));
								}
							}
							// Used as a set of the ids still drawn, so DataTagDict entries for
							// other ids can be pruned below.
							Dictionary<string, string> seriesIdDic = new Dictionary<string, string>();
							foreach (SeriesInfo seriesInfo in seriesInfoList)
							{
								seriesIdDic[seriesInfo.Id] = seriesInfo.Id;
								// The indexer throws if a series id has no entry in
								// IndiatorSetInfoDict; that exception goes to the catch.
								seriesInfo.IsShowDataTag = mSetInfo.IndiatorSetInfoDict[seriesInfo.Id].IsShowDataTag;
								seriesInfo.IsShowOnlyMaxMin = mSetInfo.IndiatorSetInfoDict[seriesInfo.Id].IsOnlyMaxMin;
								// A series with neither full tags nor max/min tags keeps no
								// DataTagDict entry.
								if (!seriesInfo.IsShowDataTag && !seriesInfo.IsShowOnlyMaxMin)
								{
									if (macroSet.DataTagDict.ContainsKey(seriesInfo.Id))
									{
										macroSet.DataTagDict.Remove(seriesInfo.Id);
									}
								}
							}
							// Stale keys are gathered first and removed afterwards. Removing from
							// a Dictionary while enumerating its Keys throws
							// InvalidOperationException.
							List<string> staleKeyList = new List<string>();
							foreach (string key in macroSet.DataTagDict.Keys)
							{
								if (!seriesIdDic.ContainsKey(key))
								{
									staleKeyList.Add(key);
								}
							}
							foreach (string key in staleKeyList)
							{
								macroSet.DataTagDict.Remove(key);
							}
							macroSet.SetDataCount(curNumber);
							this.chartManger.DrawChart();
							if (mSetInfo.IsSeason(mSetInfo.ChartType))
							{
								// The pane's scale is written back into the settings only when the
								// Y axis is automatic, so user-fixed limits are left alone.
								if (mSetInfo.XYAxis.Y_IsAuto)
								{
									this.SetXYRSpan(graphPane, mSetInfo, macroSet);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogUtility.LogTableMessage("画图工具 季节图时间 变化---" + ex.Message + ex.StackTrace);
			}
		}
		/// <summary>
		/// Rebuilds season series when the season list selection changes. The UpdateSeason flag is
		/// false for BySeasonRegress and true for SeasonBar; any other chart type only redraws.
		/// Nothing runs while isUpdateDataSource is set.
		/// </summary>
		private void MacroRightChart_ListboxSelectedItemChanged()
		{
			if (!this.isUpdateDataSource)
			{
				if (this.SetInfo.ChartType == ChartType.BySeasonRegress)
				{
					int curNumber = this.UpdateSeason(this.CurGraphPane, this.CurMacroSet, this.SetInfo, this.CurSeriesInfoList, this.CurColorList, false);
					this.CurMacroSet.SetDataCount(curNumber);
					// The min/max/span are reset before DrawChart, and SetXYRSpan after it copies
					// back whatever scale the pane then holds.
					this.ResetXYMinMaxSpan(this.CurGraphPane);
				}
				else if (this.SetInfo.ChartType == ChartType.SeasonBar)
				{
					int curNumber = this.UpdateSeason(this.CurGraphPane, this.CurMacroSet, this.SetInfo, this.CurSeriesInfoList, this.CurColorList, true);
					this.CurMacroSet.SetDataCount(curNumber);
					this.ResetXYMinMaxSpan(this.CurGraphPane);
				}
				this.chartManger.DrawChart();
				this.SetXYRSpan(this.CurGraphPane, this.SetInfo, this.CurMacroSet);
				this.CurMacroSet.SetDataTagSelectedStatus();
			}
		}
		/// <summary>
		/// Applies the selected indicator's symbol type and fill. Cross mode uses the cross id,
		/// dictionary and series list; other modes use the normal ones. Only the first series with
		/// that id is updated, because of the break.
		/// </summary>
		private void MacroRightChart_EndpointTypeChanged()
		{
			if (this.CurShowDataType == ShowDataType.Cross)
			{
				string crossIndicatorId = this.GetCrossIndicatorId(this.CurMacroSet);
				this.CurGraphPane.LineType = LineType.Normal;
				foreach (SeriesInfo seriesInfo in this.CurCrossSeriesInfoList)
				{
					if (seriesInfo.Id == crossIndicatorId)
					{
						seriesInfo.SymbolType = this.SetInfo.CrossIndiatorSetInfoDict[crossIndicatorId].SymbolType;
						seriesInfo.IsSymbolFill = this.SetInfo.CrossIndiatorSetInfoDict[crossIndicatorId].IsSymbolFill;
						break;
					}
				}
			}
			else
			{
				string indicatorId = this.GetIndicatorId(this.CurMacroSet);
				this.CurGraphPane.LineType = LineType.Normal;
				foreach (SeriesInfo seriesInfo in this.CurSeriesInfoList)
				{
					if (seriesInfo.Id == indicatorId)
					{
						seriesInfo.SymbolType = this.SetInfo.IndiatorSetInfoDict[indicatorId].SymbolType;
						seriesInfo.IsSymbolFill = this.SetInfo.IndiatorSetInfoDict[indicatorId].IsSymbolFill;
						break;
					}
				}
			}
			this.chartManger.DrawChart();
		}
		/// <summary>
		/// Applies the selected indicator's line width. barBorderVisible is applied only when IsBar
		/// reports the series type as a bar.
		/// </summary>
		private void MacroRightChart_LineCoarseandFine(bool barBorderVisible)
		{
			if (this.CurShowDataType == ShowDataType.Cross)
			{
				string crossIndicatorId = this.GetCrossIndicatorId(this.CurMacroSet);
				this.CurGraphPane.LineType = LineType.Normal;
				foreach (SeriesInfo seriesInfo in this.CurCrossSeriesInfoList)
				{
					if (seriesInfo.Id == crossIndicatorId)
					{
						seriesInfo.LineWidth = this.SetInfo.CrossIndiatorSetInfoDict[crossIndicatorId].Line_Width;
						if (this.SetInfo.IsBar(seriesInfo.ChartType))
						{
							seriesInfo.BarBorderVisible = barBorderVisible;
						}
						break;
					}
				}
			}
			else
			{
				// In SeasonBar and BySeasonRegress modes the id comes from the season combo box's
				// selected item name. Otherwise GetIndicatorId supplies it.
				string selectedId = (this.SetInfo.ChartType == ChartType.SeasonBar || this.SetInfo.ChartType == ChartType.BySeasonRegress) ? this.CurMacroSet.SeasonComboxSelectedItem.Name : this.GetIndicatorId(this.CurMacroSet);
				this.CurGraphPane.LineType = LineType.Normal;
				foreach (SeriesInfo seriesInfo in this.CurSeriesInfoList)
				{
					if (seriesInfo.Id == selectedId)
					{
						seriesInfo.LineWidth = this.SetInfo.IndiatorSetInfoDict[selectedId].Line_Width;
						if (this.SetInfo.IsBar(seriesInfo.ChartType))
						{
							seriesInfo.BarBorderVisible = barBorderVisible;
						}
						break;
					}
				}
			}
			this.chartManger.DrawChart();
		}
		/// <summary>
		/// Updates a legend label from LegedName for the panel chosen by GetPanelLoc. Ids missing
		/// from the relevant dictionary are ignored, with no redraw here.
		/// </summary>
		private void MacroRightChart_LengedValueChanged(string id)
		{
			if (this.CurShowDataType == ShowDataType.Cross)
			{
				if (this.SetInfo.CrossIndiatorSetInfoDict.ContainsKey(id))
				{
					this.chartManger.SetCrossLegendText(this.GetPanelLoc(), id, this.SetInfo.CrossIndiatorSetInfoDict[id].LegedName);
				}
			}
			else if (this.SetInfo.IndiatorSetInfoDict.ContainsKey(id))
			{
				this.chartManger.SetLegendText(this.GetPanelLoc(), id, this.SetInfo.IndiatorSetInfoDict[id].LegedName);
			}
		}
		/// <summary>
		/// Maps the current DoubleChartType to its selected panel through CurrentSelectSetDic. The
		/// indexer throws KeyNotFoundException if that type has no entry.
		/// </summary>
		private PanelLoc GetPanelLoc()
		{
			return this.macroDefalutData.CurrentSelectSetDic[this.macroDefalutData.DoubleChartType];
		}
		/// <summary>
		/// isMatched records whether a matching series was found; the chart is redrawn only in that
		/// case.
		/// </summary>
		private void MacroRightChart_LineStypeChange(bool barBorderVisible)
		{
			bool isMatched = false;
			if (this.CurShowDataType == ShowDataType.Cross)
			{
				string crossIndicatorId = this.GetCrossIndicatorId(this.CurMacroSet);
				foreach (SeriesInfo seriesInfo in this.CurCrossSeriesInfoList)
				{
					if (seriesInfo.Id == crossIndicatorId)
					{
						isMatched = true;
						// Border visibility changes only for the six bar types listed. Dash style,
						// on and off lengths are copied for any type.
						if (seriesInfo.ChartType == ChartType.Bar || seriesInfo.ChartType == ChartType.VirticalBar || seriesInfo.ChartType == ChartType.SmallBar || seriesInfo.ChartType == ChartType.VirticalStackedBar || seriesInfo.ChartType == ChartType.StackedBar || seriesInfo.ChartType == ChartType.MovAvgBar)
						{
							seriesInfo.BarBorderVisible = barBorderVisible;
						}
						seriesInfo.DashStyle = this.SetInfo.CrossIndiatorSetInfoDict[crossIndicatorId].DashStyle;
						seriesInfo.DashOn = this.SetInfo.CrossIndiatorSetInfoDict[crossIndicatorId].DashOn;
						seriesInfo.DashOff = this.SetInfo.CrossIndiatorSetInfoDict[crossIndicatorId].DashOff;
						break;
					}
				}
			}
			else
			{
				string selectedId = (this.SetInfo.ChartType == ChartType.SeasonBar || this.SetInfo.ChartType == ChartType.BySeasonRegress) ? this.CurMacroSet.SeasonComboxSelectedItem.Name : this.GetIndicatorId(this.CurMacroSet);
				foreach (SeriesInfo seriesInfo in this.CurSeriesInfoList)
				{
					if (seriesInfo.Id == selectedId)
					{
						isMatched = true;
						if (seriesInfo.ChartType == ChartType.Bar || seriesInfo.ChartType == ChartType.VirticalBar || seriesInfo.ChartType == ChartType.SmallBar || seriesInfo.ChartType == ChartType.VirticalStackedBar || seriesInfo.ChartType == ChartType.StackedBar || seriesInfo.ChartType == ChartType.MovAvgBar)
						{
							seriesInfo.BarBorderVisible = barBorderVisible;
						}
						seriesInfo.DashStyle = this.SetInfo.IndiatorSetInfoDict[selectedId].DashStyle;
						seriesInfo.DashOn = this.SetInfo.IndiatorSetInfoDict[selectedId].DashOn;
						seriesInfo.DashOff = this.SetInfo.IndiatorSetInfoDict[selectedId].DashOff;
						break;
					}
				}
			}
			if (isMatched)
			{
				this.chartManger.DrawChart();
			}
		}
		/// <summary>
		/// Switches the date shown by a panel. With a Dynamic source, the date text keys
		/// crossDataTableDic; a missing key passes null data to UpdateCrossData. Otherwise the
		/// item's Tag is taken as a DataRow for pie data.
		/// </summary>
		private void MacroRightChart_PieDateTimeChanged(Item item, PanelLoc panelLoc)
		{
			try
			{
				if (this._source == Source.Dynamic)
				{
					// setDynamicData(false, null) runs before the null check on item, so it
					// happens even when item is null.
					this.setDynamicData(false, null);
					if (item != null)
					{
						MacroSetInfo macroSetInfoByLoc = this.getMacroSetInfoByLoc(panelLoc);
						GraphPane panelByLoc = this.getPanelByLoc(panelLoc);
						macroSetInfoByLoc.Pie_DateTime = item.ItemText;
						DataTable curData = this.crossDataTableDic.ContainsKey(item.ItemText) ? this.crossDataTableDic[item.ItemText] : null;
						this.chartManger.UpdateCrossData(panelByLoc, curData);
						this.ResetSeriesInfoDataTag(panelByLoc, macroSetInfoByLoc, panelLoc);
						// Only the current panel is redrawn. The data count and axis sync that
						// follow always target the current panel, even when panelLoc is another
						// one.
						if (panelLoc == this.CurpanelLoc)
						{
							this.chartManger.DrawChart();
						}
						this.CurMacroSet.SetDataCount(this.chartManger.LabelCountDic[this.CurpanelLoc]);
						this.SetXYRSpan(this.CurGraphPane, this.SetInfo, this.CurMacroSet);
					}
				}
				else if (item != null && item.Tag != null)
				{
					MacroSetInfo macroSetInfoByLoc = this.getMacroSetInfoByLoc(panelLoc);
					GraphPane panelByLoc = this.getPanelByLoc(panelLoc);
					macroSetInfoByLoc.Pie_DateTime = item.ItemText;
					// Pie data is updated in both branches, but the chart is redrawn only when the
					// panel's chart type is a pie type.
					if (macroSetInfoByLoc.IsPie(macroSetInfoByLoc.ChartType))
					{
						this.chartManger.UpdatePieData(panelByLoc, item.Tag as DataRow);
						this.chartManger.DrawChart();
					}
					else
					{
						this.chartManger.UpdatePieData(panelByLoc, item.Tag as DataRow);
					}
				}
			}
			catch (Exception ex)
			{
				LogUtility.LogTableMessage("画图工具：" + ex.Message + ex.StackTrace);
			}
		}
		/// <summary>
		/// Adds or removes a series on the current panel when an indicator's check box changes. The
		/// early returns, taken while the data source is updating or when a series with that id
		/// already exists, skip the redraw and everything after it. Duplicates therefore never
		/// enter the list.
		/// </summary>
		private void MacroRightChart_IndicatorCheckedChanged(Item item, PanelLoc panelLoc)
		{
			try
			{
				if (item.Checked)
				{
					// Runs on every check before the isUpdateDataSource test, so it still happens
					// when the handler returns early.
					this.setDynamicData(false, null);
					if (this.isUpdateDataSource)
					{
						return;
					}
					foreach (SeriesInfo seriesInfo in this.CurSeriesInfoList)
					{
						if (seriesInfo.Id == item.Name)
						{
							return;
						}
					}
					// Season chart types get no new SeriesInfo here; their series come from
					// UpdateSeason.
					if (!this.SetInfo.IsSeason(this.SetInfo.ChartType))
					{
						SeriesInfo seriesInfo = this.CreateSeriesInfo(item.Name, item.ItemText, item.Name, this.SetInfo, this.CurColorList);
						seriesInfo.SeasonType = this.GetSeasonType(this.CurMacroSet);
						seriesInfo.Unit = ((item.Tag == null) ? "" : item.Tag.ToString());
						// For pie types, data tags and max/min tags are on exactly when
						// PieDataPostion is not None. For any other type a leftover pie position
						// is reset to None in the shared settings.
						if (this.SetInfo.ChartType == ChartType.Pie || this.SetInfo.ChartType == ChartType.StackedPie)
						{
							seriesInfo.IsShowDataTag = (this.SetInfo.PieDataPostion != PieDataPostion.None);
							seriesInfo.IsShowOnlyMaxMin = (this.SetInfo.PieDataPostion != PieDataPostion.None);
							seriesInfo.PieTagPostion = this.SetInfo.PieDataPostion;
						}
						else if (this.SetInfo.PieDataPostion != PieDataPostion.None)
						{
							this.SetInfo.PieDataPostion = PieDataPostion.None;
						}
						this.CurSeriesInfoList.Add(seriesInfo);
					}
					if (this._source == Source.Static)
					{
						// With a Static source, pie data is refreshed from the DataRow held by the
						// selected date's Tag. A Tag that is not a DataRow gives null.
						DataRow curData = this.CurMacroSet.SelectedDateTimeForReason.Tag as DataRow;
						this.chartManger.UpdatePieData(this.CurGraphPane, curData);
					}
				}
				else
				{
					// After removal the Y2 axis state is recomputed from the series that remain.
					this.RemoveSeriesInfo(item.Name);
					this.SetY2AxiesStatus(this.CurMacroSet, this.CurGraphPane, this.CurSeriesInfoList);
				}
				this.ResetXYMinMaxSpan(this.CurGraphPane);
				this.ResetSeriesInfoDataTag(this.CurGraphPane, this.SetInfo, this.CurpanelLoc);
				this.chartManger.DrawChart();
				// Season charts recompute their count through setCurrentDataCount. Other types
				// read the label count stored for the manager's current panel.
				if (this.CurMacroSet.SetInfo.IsSeason(this.CurMacroSet.SetInfo.ChartType))
				{
					this.setCurrentDataCount();
				}
				else
				{
					this.CurMacroSet.SetDataCount(this.chartManger.LabelCountDic[this.chartManger.CurPanelLoc]);
				}
				this.SetXYRSpan(this.CurGraphPane, this.SetInfo, this.CurMacroSet);
				this.CurMacroSet.SetDataTagSelectedStatus();
				this.setIsQuartile(this.SetInfo.ChartType);
			}
			catch (Exception ex)
			{
				LogUtility.LogTableMessage("画图工具：" + ex.Message + ex.StackTrace);
			}
		}
		/// <summary>
		/// Same check/uncheck flow, but for a panel passed in explicitly rather than the current
		/// one. Unlike the other overload it calls no setDynamicData, ResetSeriesInfoDataTag or
		/// DrawChart. SetXYRSpan therefore copies the pane's scale as it stands, and the panel is
		/// told of the item through SetSelectItemChange.
		/// </summary>
		private void MacroRightChart_IndicatorCheckedChanged(Item item, MacroSet macroSet, GraphPane graphPane, List<SeriesInfo> seriesInfos, MacroSetInfo setInfo, Color[] colors)
		{
			try
			{
				if (item.Checked)
				{
					if (this.isUpdateDataSource)
					{
						return;
					}
					foreach (SeriesInfo seriesInfo in seriesInfos)
					{
						if (seriesInfo.Id == item.Name)
						{
							return;
						}
					}
					if (!setInfo.IsSeason(setInfo.ChartType))
					{
						SeriesInfo seriesInfo = this.CreateSeriesInfo(item.Name, item.ItemText, item.Name, setInfo, colors);
						seriesInfo.SeasonType = this.GetSeasonType(macroSet);
						seriesInfo.Unit = ((item.Tag == null) ? "" : item.Tag.ToString());
						if (setInfo.ChartType == ChartType.Pie || setInfo.ChartType == ChartType.StackedPie)
						{
							seriesInfo.IsShowDataTag = (setInfo.PieDataPostion != PieDataPostion.None);
							seriesInfo.IsShowOnlyMaxMin = (setInfo.PieDataPostion != PieDataPostion.None);
							seriesInfo.PieTagPostion = setInfo.PieDataPostion;
						}
						else if (setInfo.PieDataPostion != PieDataPostion.None)
						{
							setInfo.PieDataPostion = PieDataPostion.None;
						}
						seriesInfos.Add(seriesInfo);
					}
					if (this._source == Source.Static)
					{
						DataRow curData = macroSet.SelectedDateTimeForReason.Tag as DataRow;
						this.chartManger.UpdatePieData(graphPane, curData);
					}
				}
				else
				{
					this.RemoveSeriesInfo(item.Name, setInfo, seriesInfos);
					this.SetY2AxiesStatus(macroSet, graphPane, seriesInfos);
				}
				this.ResetXYMinMaxSpan(graphPane);
				this.setCurrentDataCount(macroSet, graphPane);
				this.SetXYRSpan(graphPane, setInfo, macroSet);
				macroSet.SetDataTagSelectedStatus();
				macroSet.SetSelectItemChange(item);
			}
			catch (Exception ex)
			{
				LogUtility.LogTableMessage("画图工具：" + ex.Message + ex.StackTrace);
			}
		}
		/// <summary>
		/// Copies the pane's current axis scales into the settings as floats, then lets the panel
		/// refresh its axis fields. When bars are based on Y, the value axis is the X axis, so X's
		/// max, min and major step fill the Y_* fields. Y2 is always copied into the Y_R_* fields.
		/// </summary>
		private void SetXYRSpan(GraphPane gp, MacroSetInfo macroSetInfo, MacroSet set)
		{
			try
			{
				if (gp.BarSettings.Base == BarBase.Y)
				{
					if (macroSetInfo.XYAxis.Y_Max != gp.XAxis.Scale.Max)
					{
						macroSetInfo.XYAxis.Y_Max = (float)gp.XAxis.Scale.Max;
					}
					if (macroSetInfo.XYAxis.Y_Min != gp.XAxis.Scale.Min)
					{
						macroSetInfo.XYAxis.Y_Min = (float)gp.XAxis.Scale.Min;
					}
					if (macroSetInfo.XYAxis.Y_Span != gp.XAxis.Scale.MajorStep)
					{
						macroSetInfo.XYAxis.Y_Span = (float)gp.XAxis.Scale.MajorStep;
					}
				}
				else
				{
					if (macroSetInfo.XYAxis.Y_Max != gp.YAxis.Scale.Max)
					{
						macroSetInfo.XYAxis.Y_Max = (float)gp.YAxis.Scale.Max;
					}
					if (macroSetInfo.XYAxis.Y_Min != gp.YAxis.Scale.Min)
					{
						macroSetInfo.XYAxis.Y_Min = (float)gp.YAxis.Scale.Min;
					}
					if (macroSetInfo.XYAxis.Y_Span != gp.YAxis.Scale.MajorStep)
					{
						macroSetInfo.XYAxis.Y_Span = (float)gp.YAxis.Scale.MajorStep;
					}
				}
				if (macroSetInfo.XYAxis.Y_R_Max != gp.Y2Axis.Scale.Max)
				{
					macroSetInfo.XYAxis.Y_R_Max = (float)gp.Y2Axis.Scale.Max;
				}
				if (macroSetInfo.XYAxis.Y_R_Min != gp.Y2Axis.Scale.Min)
				{
					macroSetInfo.XYAxis.Y_R_Min = (float)gp.Y2Axis.Scale.Min;
				}
				if (macroSetInfo.XYAxis.Y_R_Span != gp.Y2Axis.Scale.MajorStep)
				{
					macroSetInfo.XYAxis.Y_R_Span = (float)gp.Y2Axis.Scale.MajorStep;
				}
				// Called after the fields are updated, so the panel reads the new values.
				set.SetXYRSpan();
			}
			catch (Exception ex)
			{
				LogUtility.LogTableMessage("画图工具：" + ex.Message + ex.StackTrace);
			}
		}
		/// <summary>
		/// Delegates layout of the axis controls to the MacroSet.
		/// </summary>
		private void SetXYSetLayout(MacroSet set)
		{
			set.SetXYSetLayout();
		}
		/// <summary>
		/// Applies data-tag position settings. For pie types every series in the relevant list gets
		/// the pie position, and tags are on exactly when that position is not None. Other types
		/// copy tag flags and bar/line tag positions from the selected indicator's settings.
		/// </summary>
		private void MacroRightChart_DataTagPostionChanged()
		{
			try
			{
				if (this.CurMacroSet.SetInfo.ShowDataType == ShowDataType.Cross)
				{
					if (this.SetInfo.ChartType == ChartType.Pie || this.SetInfo.ChartType == ChartType.StackedPie)
					{
						foreach (SeriesInfo current in this.CurCrossSeriesInfoList)
						{
							current.PieTagPostion = this.SetInfo.PieDataPostion;
							current.IsShowDataTag = (this.SetInfo.PieDataPostion != PieDataPostion.None);
							current.IsShowOnlyMaxMin = (this.SetInfo.PieDataPostion != PieDataPostion.None);
						}
					}
					else
					{
						string selectedId = (this.SetInfo.ChartType == ChartType.SeasonBar || this.SetInfo.ChartType == ChartType.BySeasonRegress) ? this.CurMacroSet.SeasonComboxSelectedItem.Name : this.GetCrossIndicatorId(this.CurMacroSet);
						// The indexer throws if the selected id is missing; the catch logs it and
						// the chart is not redrawn.
						MacroIndicatorDataSet macroIndicatorDataSet = this.SetInfo.CrossIndiatorSetInfoDict[selectedId];
						foreach (SeriesInfo seriesInfo in this.CurCrossSeriesInfoList)
						{
							if (seriesInfo.Id == selectedId)
							{
								seriesInfo.IsShowDataTag = macroIndicatorDataSet.IsShowDataTag;
								seriesInfo.IsShowOnlyMaxMin = macroIndicatorDataSet.IsOnlyMaxMin;
								seriesInfo.BarDataTagPosition = macroIndicatorDataSet.BarDataTagPosition;
								seriesInfo.LineTagPosition = macroIndicatorDataSet.LineDataTagType;
								break;
							}
						}
					}
				}
				else
				{
					if (this.SetInfo.ChartType == ChartType.Pie || this.SetInfo.ChartType == ChartType.StackedPie)
					{
						foreach (SeriesInfo current in this.CurSeriesInfoList)
						{
							current.PieTagPostion = this.SetInfo.PieDataPostion;
							current.IsShowDataTag = (this.SetInfo.PieDataPostion != PieDataPostion.None);
							current.IsShowOnlyMaxMin = (this.SetInfo.PieDataPostion != PieDataPostion.None);
						}
					}
					else
					{
						string selectedId = (this.SetInfo.ChartType == ChartType.SeasonBar || this.SetInfo.ChartType == ChartType.BySeasonRegress) ? this.CurMacroSet.SeasonComboxSelectedItem.Name : this.GetIndicatorId(this.CurMacroSet);
						MacroIndicatorDataSet macroIndicatorDataSet = this.SetInfo.IndiatorSetInfoDict[selectedId];
						// Unlike the cross branch there is no break here, so every series with the
						// selected id is updated.
						foreach (SeriesInfo seriesInfo in this.CurSeriesInfoList)
						{
							if (seriesInfo.Id == selectedId)
							{
								seriesInfo.IsShowDataTag = macroIndicatorDataSet.IsShowDataTag;
								seriesInfo.IsShowOnlyMaxMin = macroIndicatorDataSet.IsOnlyMaxMin;
								seriesInfo.BarDataTagPosition = macroIndicatorDataSet.BarDataTagPosition;
								seriesInfo.LineTagPosition = macroIndicatorDataSet.LineDataTagType;
							}
						}
					}
				}
				this.chartManger.DrawChart();
			}
			catch (Exception ex)
			{
				LogUtility.LogTableMessage("画图工具：" + ex.Message + ex.StackTrace);
			}
		}
		/// <summary>
		/// Applies a per-indicator chart type change. It is skipped while isChartTypeClick is set,
		/// and otherwise marks combChartTypeChanged.
		/// </summary>
		private void MacroRightChart_ChartTypeChanged(string id)
		{
			if (!this.isChartTypeClick)
			{
				this.combChartTypeChanged = true;
				if (this.CurMacroSet.SetInfo.ShowDataType == ShowDataType.Cross)
				{
					foreach (SeriesInfo seriesInfo in this.CurCrossSeriesInfoList)
					{
						if (seriesInfo.Id == id)
						{
							if (!this.SetInfo.CrossIndiatorSetInfoDict.ContainsKey(id))
							{
								// A matching series whose id is absent from the dictionary is
								// skipped, and the scan goes on.
								continue;
							}
							seriesInfo.ChartType = this.SetInfo.CrossIndiatorSetInfoDict[id].ChartType;
							// A series that shows only max/min tags and becomes a bar also gets
							// IsShowDataTag turned on.
							if (seriesInfo.IsShowOnlyMaxMin && this.SetInfo.IsBar(seriesInfo.ChartType))
							{
								seriesInfo.IsShowDataTag = true;
							}
							seriesInfo.BarDataTagPosition = this.SetInfo.CrossIndiatorSetInfoDict[id].BarDataTagPosition;
							seriesInfo.LineTagPosition = this.SetInfo.CrossIndiatorSetInfoDict[id].LineDataTagType;
							// Bar types also take the indicator's line width and dash style.
							if (this.SetInfo.IsBar(seriesInfo.ChartType))
							{
								seriesInfo.LineWidth = this.SetInfo.CrossIndiatorSetInfoDict[id].Line_Width;
								seriesInfo.DashStyle = this.SetInfo.CrossIndiatorSetInfoDict[id].DashStyle;
							}
							break;
						}
					}
				}
				else
				{
					foreach (SeriesInfo seriesInfo in this.CurSeriesInfoList)
					{
						if (seriesInfo.Id == id)
						{
							if (!this.SetInfo.IndiatorSetInfoDict.ContainsKey(id))
							{
								continue;
							}
							seriesInfo.ChartType = this.SetInfo.IndiatorSetInfoDict[id].ChartType;
							if (seriesInfo.IsShowOnlyMaxMin && this.SetInfo.IsBar(seriesInfo.ChartType))
							{
								seriesInfo.IsShowDataTag = true;
							}
							seriesInfo.BarDataTagPosition = this.SetInfo.IndiatorSetInfoDict[id].BarDataTagPosition;
							seriesInfo.LineTagPosition = this.SetInfo.IndiatorSetInfoDict[id].LineDataTagType;
							if (this.SetInfo.IsBar(seriesInfo.ChartType))
							{
								seriesInfo.LineWidth = this.SetInfo.IndiatorSetInfoDict[id].Line_Width;
								seriesInfo.DashStyle = this.SetInfo.IndiatorSetInfoDict[id].DashStyle;
							}
							break;
						}
					}
				}
				this.chartManger.DrawChart();
				this.CurMacroSet.SetDataCount(this.chartManger.LabelCountDic[this.CurpanelLoc]);
				this.SetXYRSpan(this.CurGraphPane, this.SetInfo, this.CurMacroSet);
			}
		}
		/// <summary>
		/// Moves the selected series to or from the Y2 axis. It is skipped during template loading,
		/// including the first template.
		/// </summary>
		private void MacroRightChart_XYAxisChanged()
		{
			try
			{
				if (!this.isFirstTemplate && !this.isTemplate)
				{
					bool isMatched = false;
					bool isY2Axis = false;
					// isY2Axis ends up true if any series in the list is on Y2 after the update,
					// not just the selected one. For example, if the selected series moves off Y2
					// while another stays on it, the Y2 axis stays visible.
					if (this.CurShowDataType == ShowDataType.Cross)
					{
						string crossIndicatorId = this.GetCrossIndicatorId(this.CurMacroSet);
						foreach (SeriesInfo seriesInfo in this.CurCrossSeriesInfoList)
						{
							if (seriesInfo.Id == crossIndicatorId)
							{
								if (this.SetInfo.CrossIndiatorSetInfoDict.ContainsKey(crossIndicatorId))
								{
									seriesInfo.IsY2Axis = this.SetInfo.CrossIndiatorSetInfoDict[crossIndicatorId].IsY2Axis;
									if (seriesInfo.IsY2Axis)
									{
										isY2Axis = true;
									}
								}
								isMatched = true;
							}
							else if (seriesInfo.IsY2Axis)
							{
								isY2Axis = true;
							}
						}
					}
					else
					{
						string selectedId = (this.SetInfo.ChartType == ChartType.SeasonBar || this.SetInfo.ChartType == ChartType.BySeasonRegress) ? this.CurMacroSet.SeasonComboxSelectedItem.Name : this.GetIndicatorId(this.CurMacroSet);
						foreach (SeriesInfo seriesInfo in this.CurSeriesInfoList)
						{
							if (seriesInfo.Id == selectedId)
							{
								if (this.SetInfo.IndiatorSetInfoDict.ContainsKey(selectedId))
								{
									seriesInfo.IsY2Axis = this.SetInfo.IndiatorSetInfoDict[selectedId].IsY2Axis;
									if (seriesInfo.IsY2Axis)
									{
										isY2Axis = true;
									}
								}
								isMatched = true;
							}
							else if (seriesInfo.IsY2Axis)
							{
								isY2Axis = true;
							}
						}
					}
					this.CurGraphPane.Y2Axis.IsVisible = isY2Axis;
					this.SetInfo.XYAxis.IsHasY2Axixs = isY2Axis;
					// The redraw happens only when a series matched the selected id. The scale
					// copy below runs either way.
					if (isMatched)
					{
						this.chartManger.DrawChart();
					}
					// Unlike SetXYRSpan, the fields are overwritten without comparison, and SetXy
					// refreshes the panel afterwards.
					if (this.CurGraphPane.BarSettings.Base == BarBase.Y)
					{
						this.SetInfo.XYAxis.Y_Max = (float)this.CurGraphPane.XAxis.Scale.Max;
						this.SetInfo.XYAxis.Y_Min = (float)this.CurGraphPane.XAxis.Scale.Min;
						this.SetInfo.XYAxis.Y_Span = (float)this.CurGraphPane.XAxis.Scale.MajorStep;
					}
					else
					{
						this.SetInfo.XYAxis.Y_Max = (float)this.CurGraphPane.YAxis.Scale.Max;
						this.SetInfo.XYAxis.Y_Min = (float)this.CurGraphPane.YAxis.Scale.Min;
						this.SetInfo.XYAxis.Y_Span = (float)this.CurGraphPane.YAxis.Scale.MajorStep;
					}
					this.SetInfo.XYAxis.Y_R_Max = (float)this.CurGraphPane.Y2Axis.Scale.Max;
					this.SetInfo.XYAxis.Y_R_Min = (float)this.CurGraphPane.Y2Axis.Scale.Min;
					this.SetInfo.XYAxis.Y_R_Span = (float)this.CurGraphPane.Y2Axis.Scale.MajorStep;
					this.CurMacroSet.SetXy();
				}
			}
			catch (Exception ex)
			{
				LogUtility.LogTableMessage("画图工具：" + ex.Message + ex.StackTrace);
			}
		}
		/// <summary>
		/// On a multi-panel layout, the toolbar selection only follows the current set's chart
		/// type, and cType is ignored. On the single layout, cType becomes both the container's and
		/// the manager's chart type before the toolbar updates.
		/// </summary>
		private void Set_ChangedToLineType(ChartType cType)
		{
			if (this.CurpanelLoc != PanelLoc.Single)
			{
				this.tool.UpdateChartTypeSelectedStatus(this.CurMacroSet.SetInfo.ChartType);
				return;
			}
			this.chartType = cType;
			this.chartManger.ChartType = this.chartType;
			this.tool.SetChartTypeSelected();
		}
		/// <summary>
		/// The settings argument is unused; the current panel's data count is recomputed.
		/// </summary>
		private void Set_SeasonLegendChanged(MacroSetInfo mSetInfo)
		{
			this.setCurrentDataCount();
		}
		/// <summary>
		/// The start time is stored both in the current set's settings and in the manager's
		/// per-panel dictionary for its current panel. Data tags are reset before the redraw. The
		/// label count for SetDataCount is read only after DrawChart.
		/// </summary>
		private void Set_SetDataStartTime(DateTime dateTime)
		{
			this.CurMacroSet.SetInfo.DataStartDateTime = dateTime;
			this.chartManger.StartDateTimeDic[this.chartManger.CurPanelLoc] = dateTime;
			this.ResetSeriesInfoDataTag(this.CurGraphPane, this.SetInfo, this.CurpanelLoc);
			this.chartManger.DrawChart();
			this.setIsQuartile(this.SetInfo.ChartType);
			this.CurMacroSet.SetDataCount(this.chartManger.LabelCountDic[this.chartManger.CurPanelLoc]);
			this.SetXYRSpan(this.CurGraphPane, this.SetInfo, this.CurMacroSet);
		}
	}
}
