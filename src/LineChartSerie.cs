using System.Drawing;

namespace EVDANO.Common
{
    /// <summary>
    /// Series object for LineChart.
    /// </summary>
    public class LineChartSerie
    {
        #region Construct

        /// <summary>
        /// Initializes a new instance of the T:LineChartSerie class.
        /// </summary>
        public LineChartSerie()
        {
            // Points starts empty and cannot be replaced, only filled.
            Points = new LineChartPointCollection();
            // LineWidth defaults to 2, matching the pen width GenerateImage uses for segments.
            LineWidth = 2;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Line color
        /// </summary>
        public Color LineColor { get; set; }

        /// <summary>
        /// Point color
        /// </summary>
        public Color PointColor { get; set; }

        /// <summary>
        /// Line width
        /// </summary>
        public float LineWidth { get; set; }

        /// <summary>
        /// Points.
        /// </summary>
        public LineChartPointCollection Points { get; private set; }

        #endregion
    }
}
