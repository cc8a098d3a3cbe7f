/*
 * Draws the series onto a new white bitmap of Width by Height. Each distinct argument gets an
 * evenly spaced x position, and the axes, argument labels and plotted points all use those
 * positions. Each series is drawn as line segments between its points in list order, with a round
 * marker on every point. The y scale runs from a padded minimum to a padded maximum over all
 * values, and the caller owns the returned image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVDANO.Common
{
    /// <summary>
    /// A chart for lines of values mapping to multiple series.
    /// </summary>
    public class LineChart
    {

        #region Construct

        /// <summary>
        /// Initializes a new instance of the T:LineChart class.
        /// </summary>
        public LineChart()
        {
            Series = new LineChartSerieCollection();
            Width = 640;
            Height = 480;

            this.LeftMargin = 30;
            this.RightMargin = 30;
            this.BottomMargin = 30;
            this.TopMargin = 30;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Width of chart.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height of chars.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Title of chart.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Series.
        /// </summary>
        public LineChartSerieCollection Series { get; private set; }

        /// <summary>
        /// Left margin.
        /// </summary>
        public float LeftMargin { get; set; }

        /// <summary>
        /// Right margin.
        /// </summary>
        public float RightMargin { get; set; }

        /// <summary>
        /// Bottom margin.
        /// </summary>
        public float BottomMargin { get; set; }

        /// <summary>
        /// Top margin.
        /// </summary>
        public float TopMargin { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Generate image.
        /// </summary>
        /// <returns></returns>
        public Image GenerateImage()
        {
            Bitmap bmp = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.White);

            ///抗锯齿
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.CompositingQuality = CompositingQuality.AssumeLinear;
            ///文字抗锯齿
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // Positions are computed once and shared by the axis labels and the plotted points, so
            // each argument's label sits under its points.
            Dictionary<string, float> argumentXPosition = GetArgumentPosition();

            BuildBackGround(g, argumentXPosition);

            // Values are cut to whole numbers and widened by a fifth, at least 1 on each side: a
            // maximum of 47 gives 56, a minimum of 0 gives -1, and -23 gives -27. The series
            // totals never put the maximum below 0 or the minimum above 0, so zero always lies
            // inside the scale and the span is never zero.
            int maxValue = (int)(this.Series.TotalMaxValue);
            int intervalMaxValue = maxValue / 5;
            if (intervalMaxValue == 0)
                intervalMaxValue++;

            int minValue = (int)(this.Series.TotalMinValue);
            int intervalMinValue = minValue / 5;
            if (intervalMinValue == 0)
                intervalMinValue--;

            maxValue += intervalMaxValue;
            minValue += intervalMinValue;

            float chartHeight = Height - TopMargin - BottomMargin;
            
            foreach (LineChartSerie serie in Series)
            {
                for (int i = 0; i < serie.Points.Count; i++)
                {
                    if (i + 1 < serie.Points.Count)
                    {
                        float X1 = argumentXPosition[serie.Points[i].Argument];
                        // The maximum maps to TopMargin and the minimum to Height - BottomMargin,
                        // the x axis. With the scale -1 to 56 and the default 420-pixel plot
                        // height, a value of 0 lands at 56 × 420 / 57 + 30 ≈ 442.6.
                        float Y1 = (float)((maxValue - (float)serie.Points[i].Value) * chartHeight / ((maxValue - minValue))) + TopMargin;

                        float X2 = argumentXPosition[serie.Points[i + 1].Argument];
                        float Y2 = (float)((maxValue - (float)serie.Points[i + 1].Value) * chartHeight / ((maxValue - minValue))) + TopMargin;

                        Pen pen = new Pen(serie.LineColor);
                        pen.Width = 2;
                        g.DrawLine(pen, X1, Y1, X2, Y2);
                        pen.Dispose();
                    }
                }

                // Markers are drawn after all of the series' lines so they cover the line ends: a
                // 10-pixel disc in PointColor centred on the point, outlined in LineColor.
                foreach (LineChartPoint p in serie.Points)
                {
                    float X1 = argumentXPosition[p.Argument];
                    float Y1 = (float)((maxValue - (float)p.Value) * chartHeight / ((maxValue - minValue))) + TopMargin;

                    SolidBrush br = new SolidBrush(serie.PointColor);
                    g.FillPie(br, X1 - 5, Y1 - 5, 10, 10, 0, 360);
                    br.Dispose();

                    Pen pen = new Pen(serie.LineColor);
                    pen.Width = 1;
                    g.DrawArc(pen, X1 - 5, Y1 - 5, 10, 10, 0, 360);
                    pen.Dispose();
                }
            }

            // Only the Graphics is released here; the bitmap goes to the caller.
            g.Dispose();
            return bmp;
        }

        private Dictionary<string, float> GetArgumentPosition()
        {
            List<string> arguments = Series.GetAllArguments();
            Dictionary<string, float> result = new Dictionary<string, float>();
            // Dividing the plot width by one more than the argument count leaves one gap at each
            // end. With the default 640 width, 30 margins and 3 arguments, the gap is 580 / 4 =
            // 145 and the positions are 175, 320 and 465.
            float interval = (Width - LeftMargin - RightMargin) / (arguments.Count + 1);
            for (int i = 0; i < arguments.Count; i++)
            {
                result.Add(arguments[i], interval * (i + 1) + LeftMargin);
            }
            
            return result;
        }

        /// <summary>
        /// Draws the x axis along the bottom margin, with a 6-pixel tick and a label starting at
        /// each argument's x, then the y axis along the left margin.
        /// </summary>
        private void BuildBackGround(Graphics g, Dictionary<string, float> argumentXPosition)
        {
            Pen pen = new Pen(Color.Black);
            pen.Width = 2;
            Font font = new Font("宋体", 10.5f);
            g.DrawLine(pen, LeftMargin, Height - BottomMargin, Width - RightMargin, Height - BottomMargin);

            foreach (string arg in argumentXPosition.Keys)
            {
                g.DrawLine(pen,
                    argumentXPosition[arg], Height - BottomMargin - 3,
                    argumentXPosition[arg], Height - BottomMargin + 3);

                g.DrawString(arg,
                    font,
                    Brushes.Black,
                    argumentXPosition[arg], Height - BottomMargin + 5);
            }

            g.DrawLine(pen, LeftMargin, TopMargin, LeftMargin, Height - BottomMargin);
            font.Dispose();
            pen.Dispose();
        }

        #endregion
    }
}
