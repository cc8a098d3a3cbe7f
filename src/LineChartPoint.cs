namespace EVDANO.Common
{
    /// <summary>
    /// 点
    /// </summary>
    public class LineChartPoint
    {
        #region Construct

        /// <summary>
        /// Initializes a new instance of the T:LineChartPoint class.
        /// </summary>
        public LineChartPoint() { }

        /// <summary>
        /// The argument is the X-axis label and key; points in different series with the same
        /// argument share an X position.
        /// </summary>
        public LineChartPoint(string argument, decimal val)
        {
            this.Argument = argument;
            this.Value = val;
        }


        #endregion


        #region Properties

        /// <summary>
        /// Argument.
        /// </summary>
        public string Argument { get; set; }

        /// <summary>
        /// Value.
        /// </summary>
        public decimal Value { get; set; }

        #endregion
    }
}
