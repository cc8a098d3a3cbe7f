/*
 * Compares strings so that nulls come first and numeric strings precede other text, ordered by
 * value. The remaining text uses culture-sensitive comparison.
 */
using System.Collections.Generic;

namespace EVDANO.Common
{
	/// <summary>
	/// 对字符串先进行是否为数字的类型排序，然后再与数字或字符串进行比较
	/// </summary>
    internal class StringSorter : IComparer<string>
    {
        #region IComparer<string> 成员

        public int Compare(string x, string y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            decimal v1, v2;
            // decimal.TryParse uses the current culture, so which strings count as numbers, such
            // as "1,000", depends on it.
            bool isV1Number = decimal.TryParse(x, out v1);
            bool isV2Number = decimal.TryParse(y, out v2);

            //数字往上排
            if (isV1Number && !isV2Number)
            {
                return -1;
            }
            if (!isV1Number && isV2Number)
            {
                return 1;
            }

            // Numbers compare by value, so "2" against "10" gives -1, while plain text order would
            // put "10" first.
            if (isV1Number && isV2Number)
            {
                if (v1 < v2)
                {
                    return -1;
                }
                if (v1 > v2)
                {
                    return 1;
                }
                return 0;
            }
            return string.Compare(x, y);
        }

        #endregion
    }
}
