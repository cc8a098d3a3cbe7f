/*
 * Orders arbitrary objects by the value of one of their properties, for sorts that take a
 * non-generic IComparer. Either a PropertyDescriptor or a property name selects the property, and
 * the direction is fixed at construction. Compare reads both values by reflection and then picks a
 * comparison in order: nulls first, strings through StringSorter for numeric-aware order, then
 * IComparable, then equality, then ToString text. Descending order negates the result.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace EVDANO.Common
{
    /// <summary>
    /// 对对象排序，根据其某个属性
    /// </summary>
    public class ObjectPropertyCompare : IComparer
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

        #region IComparer 成员

        /// <summary>
        /// These are not part of IComparer. They defer to the objects' own overrides, so a null
        /// first argument throws NullReferenceException.
        /// </summary>
        public bool Equals(object xWord, object yWord)
        {
            return xWord.Equals(yWord);
        }

        public int GetHashCode(object obj)
        {
            return obj.GetHashCode();
        }

        public int Compare(object x, object y)
        {
            object xPropertyVal;
            object yPropertyVal;
            PropertyInfo pinfo = null;
            if (property != null)
            {               
                // Only the descriptor's Name is used, and it is looked up on each object's runtime
                // type. An object without that property yields a null PropertyInfo and a
                // NullReferenceException.
                xPropertyVal = x.GetType().GetProperty(property.Name)
                    .GetValue(x, null);
                yPropertyVal = y.GetType().GetProperty(property.Name)
                    .GetValue(y, null);
            }
            else
            {
                // The PropertyInfo comes from x's type and is reused for y, so y must be an
                // instance of the type declaring that property or GetValue throws TargetException.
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
                // A null value sorts before any other value in ascending order, e.g. null against
                // 5 gives -1.
                result = -1;
            }
            else if (yPropertyVal == null)
            {
                result = 1;
            }
            else if (property != null && property.PropertyType == typeof(string))
            {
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
                // CompareTo receives y's value as object, and built-in types such as Int32 throw
                // ArgumentException when it is of another type.
                result = ((IComparable)xPropertyVal).CompareTo(yPropertyVal);
            }
            else if (xPropertyVal.Equals(yPropertyVal))
            {
                result = 0;
            }
            else
            {
                // Unequal values that are not comparable fall back to culture-sensitive comparison
                // of their ToString text.
                result = xPropertyVal.ToString().CompareTo(yPropertyVal.ToString());
            }
            // Descending order negates the result, e.g. -1 becomes 1, which also moves nulls to
            // the end.
            if (direction == ListSortDirection.Ascending)
            {
                return result;
            }
            else
                return result * -1;
        }
        #endregion
    }
}
