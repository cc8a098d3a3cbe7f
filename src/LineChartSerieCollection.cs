/*
 * Holds the chart's series and gives each one its colours as it is added. It supplies the chart
 * with the extreme values over all series and with the ordered list of distinct arguments that
 * fixes the x positions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace EVDANO.Common
{
    /// <summary>
    /// LineChartSerieCollection.
    /// </summary>
    public class LineChartSerieCollection : List<LineChartSerie>
    {
        #region Properties.

        /// <summary>
        /// Line color table.
        /// </summary>
        private List<Color> LineColorTable
        {
            // A new list is built on every read; Add only indexes into it.
            get
            {
                return new List<Color>()    
                {
                    Color.Red,
                    Color.Blue
                };
            }
        }

        /// <summary>
        /// Point color table.
        /// </summary>
        private List<Color> PointColorTable
        {
            get
            {
                return new List<Color>()    
                {
                    Color.Pink,
                    Color.Brown
                };
            }
        }

        /// <summary>
        /// Starts at 0 and only rises, so the result is never negative: series whose values are all
        /// below zero give 0.
        /// </summary>
        internal decimal TotalMaxValue 
        {
            get 
            {
                decimal max = 0;

                if (this.Count > 0)
                {
                    foreach (LineChartSerie serie in this)
                    {
                        if (serie.Points.MaxValue > max)
                            max = serie.Points.MaxValue;
                    }
                }

                return max;
            }
        }

        /// <summary>
        /// Starts at 0 and only falls, so the result is never positive: series whose values are all
        /// above zero give 0.
        /// </summary>
        internal decimal TotalMinValue
        {
            get
            {
                decimal min = 0;

                if (this.Count > 0)
                {
                    foreach (LineChartSerie serie in this)
                    {
                        if (serie.Points.MinValue < min)
                            min = serie.Points.MinValue;
                    }
                }

                return min;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Adds a serie and assigns its line and point colors.
        /// </summary>
        /// <param name="item"></param>
        new public void Add(LineChartSerie item)
        {
            // Colours are indexed by the current count and start over past the end of each table,
            // so a third series is red again.
            item.LineColor = this.LineColorTable[this.Count % this.LineColorTable.Count];
            item.PointColor = this.PointColorTable[this.Count % this.PointColorTable.Count];
            // The colours are set before the series joins the list, while Count is still its
            // future index. This method hides List.Add rather than overriding it, so a series
            // added through a List<LineChartSerie> reference gets no colours.
            base.Add(item);
        }

        new public void Insert(int index, LineChartSerie item)
        {

        }

        new public void InsertRange(int index, IEnumerable<LineChartSerie> collection)
        {

        }

        /// <summary>
        /// All arguments
        /// </summary>
        /// <returns></returns>
        internal List<string> GetAllArguments()
        {
            // Arguments appear in the order first met, series by series and point by point, and
            // this order sets their left-to-right positions in the chart. Duplicates are dropped
            // with a linear search for each point.
            List<string> arguments = new List<string>();

            foreach (LineChartSerie serie in this)
            {
                foreach (LineChartPoint point in serie.Points)
                {
                    if (!arguments.Contains(point.Argument))
                        arguments.Add(point.Argument);
                }
            }

            return arguments;
        }

        #endregion
    }
}
