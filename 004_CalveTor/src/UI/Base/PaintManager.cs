/*
 * Keeps a lock-protected list of pending paint requests, which producers add to and the painter
 * drains. AddPaintObject merges requests as they arrive. A full redraw replaces everything queued,
 * a single-chart redraw is dropped when something queued already covers it and it supersedes the
 * same chart's foreground redraw, and a foreground redraw is dropped only when a full redraw is
 * pending. GetAllPaintObject takes the whole list at once; GetOnePaintObject takes the oldest
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalveTor.Global;

namespace CalveTor.UI.Base
{
    public class PaintManager
    {
        public PaintManager()
        {
            _objLock=new Object();
            _queuePaintObject=new List<PaintObject>();
        }

        /// <summary>
        /// Copies every queued request into a new list in queue order and empties the queue; it
        /// returns null, not an empty list, when nothing is pending.
        /// </summary>
        public List<PaintObject> GetAllPaintObject()
        {
            lock (_objLock)
            {
                List<PaintObject> ls = null;
                try
                {
                    if (_queuePaintObject.Count > 0)
                    {
                        ls = new List<PaintObject>(_queuePaintObject.Count);
                        ls.AddRange(_queuePaintObject);
                        _queuePaintObject.Clear();
                        _queuePaintObject.TrimExcess();
                    }
                }
                catch (Exception ex)
                {
                    LogUtility.LogMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
                return ls;
            }

        }

        /// <summary>
        /// Removes and returns the oldest request, or null when the queue is empty.
        /// </summary>
        public  PaintObject GetOnePaintObject()
        {
            lock (_objLock)
            {
                PaintObject result = null;
                try
                {
                    if (_queuePaintObject.Count > 0)
                    {
                        result = _queuePaintObject[0];
                        _queuePaintObject.RemoveAt(0);
                    }
                }
                catch (Exception ex)
                {
                    LogUtility.LogMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
                return result;
            }

        }
        
        /// <summary>
        /// Example: the queue [Foreground(A), Chart(B)] plus Chart(A) becomes [Chart(B), Chart(A)],
        /// because a full chart redraw also draws A's foreground.
        /// </summary>
        public  void AddPaintObject(PaintObject paintObject)
        {
            lock (_objLock)
            {
                try
                {
                    if (paintObject.ChartPaintType == PaintType.All)
                    {
                        _queuePaintObject.Clear();
                        _queuePaintObject.Add(paintObject);
                        return;
                    }
                    for (int i = 0; i < _queuePaintObject.Count; i++)
                    {
                        if (paintObject.ChartPaintType == PaintType.SingleChart)
                        {
                            switch (_queuePaintObject[i].ChartPaintType)
                            {
                                case PaintType.All:
                                    return;
                                case PaintType.SingleChart:
                                    // Charts are matched by ChartID, not by reference.
                                    if (_queuePaintObject[i].Chart.ChartID == paintObject.Chart.ChartID)
                                        return;
                                    break;
                                case PaintType.SingleChartForeground:
                                    if (_queuePaintObject[i].Chart.ChartID == paintObject.Chart.ChartID)
                                    {
                                        _queuePaintObject.RemoveAt(i);
                                        _queuePaintObject.Add(paintObject);
                                        return;
                                    }
                                    break;
                            }
                        }
                        else if (paintObject.ChartPaintType == PaintType.SingleChartForeground)
                        {
                            // A foreground request is still appended when the same chart already
                            // has one queued.
                            switch (_queuePaintObject[i].ChartPaintType)
                            {
                                case PaintType.All:
                                    return;
                            }

                        }
                    }
                    _queuePaintObject.Add(paintObject);
                }
                catch (Exception ex)
                {
                    LogUtility.LogMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
            }



        }

        /// <summary>
        /// Empties and releases the queue list.
        /// </summary>
        public void Dispose()
        {
            if (_queuePaintObject != null)
            {
                _queuePaintObject.Clear();
                _queuePaintObject.TrimExcess();
                _queuePaintObject = null;
            }
        }

        private List<PaintObject> _queuePaintObject;

        private Object _objLock;
    }
}
