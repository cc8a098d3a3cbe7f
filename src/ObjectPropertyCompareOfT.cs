/*
 * Generic counterpart of the non-generic property comparer, ordering instances of T by one
 * property's value. A descriptor or a property name selects the property, and the direction is
 * fixed at construction. Each comparison reads both values by reflection and puts nulls first.
 * Strings go through StringSorter for numeric-aware order; other values try IComparable, then
 * equality, then ToString text. The outcome is negated for descending order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace EVDANO.Common
{
    /// <summary>
    /// 对对象排序，根据其某个属性
    /// </summary>
    public class ObjectPropertyCompare<T> : IComparer<T>
    {
        /// <summary>
        /// 要排序的系统属性
        /// </summary>
        private PropertyDescriptor property;

        /// <summary>
        /// 排序方向
        /// </summary>
        private System.ComponentModel.ListSortDirection direction;

        /// <summary>
        /// 要排序的自定义属性
        /// </summary>
        private string propertyName;

        /// <summary>
        /// 构造函数，使用系统的 System.ComponentModel.PropertyDescriptor 对象为排序依据
        /// </summary>
        /// <param name="property">要排序的属性</param>
        /// <param name="direction">排序方向</param>
        public ObjectPropertyCompare(PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
        {            
            this.property = property;
            this.direction = direction;
        }

        /// <summary>
        /// 构造函数，使用自定义的属性名称为排序依据
        /// </summary>
        /// <param name="propertyName">要排序的自定义属性</param>
        /// <param name="direction">排序方向</param>
        public ObjectPropertyCompare(string propertyName, System.ComponentModel.ListSortDirection direction)
        {
            this.propertyName = propertyName;
            this.direction = direction;
        }

        #region IComparer<T> 成员

        public int Compare(T x, T y)
        {
            object xPropertyVal;
            object yPropertyVal;
            PropertyInfo pinfo = null;

            if (property != null)
            {
              
                // The property is looked up by name on each argument's runtime type, which also
                // works for a boxed value-type T. A null argument, or an object lacking the
                // property, throws NullReferenceException.
                xPropertyVal = x.GetType().GetProperty(property.Name)
                    .GetValue(x, null);
                yPropertyVal = y.GetType().GetProperty(property.Name)
                    .GetValue(y, null);
            }
            else
            {
           
                // x's PropertyInfo is reused for y, so y must be an instance of the type declaring
                // that property, otherwise GetValue throws TargetException.
                pinfo = x.GetType().GetProperty(propertyName);
                xPropertyVal = pinfo.GetValue(x, null);
                yPropertyVal = pinfo.GetValue(y, null);
            }

            int result;
            if (xPropertyVal == null && yPropertyVal == null)
            {
                result = 0;
            }
            else if (xPropertyVal == null)
            {
                result = -1;
            }
            else if (yPropertyVal == null)
            {
                // A value against null gives 1 before direction is applied, so nulls lead in
                // ascending order and trail in descending order.
                result = 1;
            }
            else if (property != null && property.PropertyType == typeof(string))
            {
                // Numeric-looking strings sort by value ahead of other text, e.g. "100" before
                // "abc" and "9" before "10".
                StringSorter sorter = new StringSorter();
                result = sorter.Compare(xPropertyVal as string, yPropertyVal as string);
            }
            else if (pinfo != null && pinfo.PropertyType == typeof(string))
            {
                StringSorter sorter = new StringSorter();
                result = sorter.Compare(xPropertyVal as string, yPropertyVal as string);
            }
            else if (xPropertyVal is IComparable)
            {
                // For built-in comparables, a y value of a different type makes CompareTo throw
                // ArgumentException.
                result = ((IComparable)xPropertyVal).CompareTo(yPropertyVal);
            }
            else if (xPropertyVal.Equals(yPropertyVal))
            {
                result = 0;
            }
            else
            {
                // Unequal values without IComparable fall back to culture-sensitive comparison of
                // their ToString output.
                result = xPropertyVal.ToString().CompareTo(yPropertyVal.ToString());
            }
            if (direction == ListSortDirection.Ascending)
            {
                return result;
            }
            else
                return result * -1;
        }

        /// <summary>
        /// These members go beyond IComparer&lt;T&gt;. They defer to T's own Equals and GetHashCode
        /// and throw on a null reference argument.
        /// </summary>
        public bool Equals(T xWord, T yWord)
        {
            return xWord.Equals(yWord);
        }

        public int GetHashCode(T obj)
        {
            return obj.GetHashCode();
        }

        #endregion
    }
}
