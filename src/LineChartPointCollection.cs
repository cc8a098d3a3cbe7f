/*
 * Keeps a series' points in insertion order and gives the chart their largest and smallest value
 * and the points for one argument.
 */
using System.Collections.Generic;

namespace EVDANO.Common
{
    /// <summary>
    /// Points collection.
    /// </summary>
    public class LineChartPointCollection : List<LineChartPoint>
    {
        #region Properties

        /// <summary>
        /// Max value.
        /// </summary>
        internal decimal MaxValue
        {
            // An empty collection gives 0; otherwise this is the true largest value, which may be
            // negative.
            get
            {
                decimal max = 0;

                if (this.Count > 0)
                {
                    max = this[0].Value;

                    foreach (LineChartPoint point in this)
                    {
                        if (point.Value > max)
                            max = point.Value;
                    }
                }

                return max;
            }
        }

        /// <summary>
        /// Min value.
        /// </summary>
        internal decimal MinValue
        {
            // Same scan as MaxValue for the smallest value, again 0 when empty.
            get
            {
                decimal min = 0;

                if (this.Count > 0)
                {
                    min = this[0].Value;

                    foreach (LineChartPoint point in this)
                    {
                        if (point.Value < min)
                            min = point.Value;
                    }
                }

                return min;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Matches arguments by exact string equality and returns a new array, empty when none
        /// match.
        /// </summary>
        internal LineChartPoint[] GetByArgument(string argument)
        {
            List<LineChartPoint> points = new List<LineChartPoint>();

            foreach (LineChartPoint point in this)
            {
                if (point.Argument == argument)
                    points.Add(point);
            }

            return points.ToArray();
        }

        #endregion
    }
}
