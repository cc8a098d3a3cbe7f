using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Reflection;

namespace EVDANO.Common
{
    /// <summary>
    /// 重建对象，利用反射原理，使用动态生成类型。用于动态添加属性
    /// ———————————————————————————————————
    /// 用IL代码实现动态添加属性
    /// IL等价代码如下：
    /// namespace DotNetSample
    /// {
    ///     public class DynamicType
    ///     {
    ///         private System.String _MyName;
    ///         public System.String MyName
    ///         {
    ///             get { return _MyName; }
    ///             set { _MyName = value; }
    ///         }
    ///     }
    /// }
    /// </summary>
    public class ObjectRebuilder
    {
        /// <summary>
        /// 给类型添加属性
        /// </summary>
        /// <param name="originType">需要添加属性的原类型</param>
        /// <param name="props">属性集合</param>
        /// <returns>返回一个Type，可根据这个Type可以new出一个对象出来。</returns>
        public static Type AppendProperty(Type originType, List<KeyValuePair<string, Type>> props)
        {
            // Every call defines a new run-only assembly and module named after originType.
            AssemblyName assemblyName = new AssemblyName() { Name = "DynAsm_" + originType.Name };
            AssemblyBuilder assemblyBuilder = AssemblyBuilder.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
            ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule("DynModuleFor_" + originType.Name);
            // The GUID suffix, 32 hex digits with the dashes removed, keeps type names from
            // colliding across calls. The new type derives from originType, so a sealed originType
            // cannot be used.
            TypeBuilder dynTypeBuilder = moduleBuilder.DefineType(originType.Name + "_" + Guid.NewGuid().ToString().Replace("-", ""), TypeAttributes.Public, originType);
            foreach (KeyValuePair<string, Type> item in props)
            {
                /*演示一个字符串属性字段* 
                .field private string '_StringProp1';
    
                .method public string get_StringProp1()
                {
                    // 方法体
                    ldarg.0
                    ldfld string DynamicType::'_StringProp1'
                
                    ret
                }

		        .method public string set_StringProp1(string 'value')
		        {
                    // 方法体
                    ldarg.0
                    ldarg.1
                    stfld string DynamicType::'_StringProp1'
                    ret
		        }
		 
		        .property string StringProp1()
		        {
                   .get instance string DynamicType::get_StringProp1()
                   .set instance void DynamicType::set_StringProp1(string)
		        }*/
                /*********定义字段********/
                FieldBuilder fieldBuilder = dynTypeBuilder.DefineField("_" + item.Key, item.Value, FieldAttributes.Private);
                /*********定义值属性********/
                PropertyBuilder propertyBuilder = dynTypeBuilder.DefineProperty(item.Key, PropertyAttributes.HasDefault, item.Value, null);


                // Accessors are plain public instance methods. They are not virtual and override
                // nothing in originType.
                MethodAttributes attr = MethodAttributes.Public;


                /*********新建一个MethodBuilder，方法名称为get_StringProp1，MethodAttributes特性为Public，返回类型为Type.String，参数类型为Type.EmptyTypes********/
                MethodBuilder getMethodBuilder = dynTypeBuilder.DefineMethod("get_" + item.Key, attr, item.Value, Type.EmptyTypes);
                /*********为方法创建IL指令流********/
                ILGenerator getIL = getMethodBuilder.GetILGenerator();
                getIL.Emit(OpCodes.Ldarg_0);//# IL_0000: ldarg.0 将索引为 0 的参数加载到计算堆栈上。 
                getIL.Emit(OpCodes.Ldfld, fieldBuilder);//# IL_0001: ldfld int32 DynamicType::'_StringdProp1'  
                getIL.Emit(OpCodes.Ret);// # IL_0006: ret 



                /*********新建一个MethodBuilder，名称为set_MyName，特性取值MethodAttributes.Public，返回类型Type.Empty，参数类型Type.String********/
                MethodBuilder setMethodBuilder = dynTypeBuilder.DefineMethod("set_" + item.Key, attr, null, new Type[] { item.Value });
                /*********为方法创建IL指令流********/
                ILGenerator setIL = setMethodBuilder.GetILGenerator();
                setIL.Emit(OpCodes.Ldarg_0);//# IL_0000: ldarg.0 将索引为 0 的参数加载到计算堆栈上。  
                setIL.Emit(OpCodes.Ldarg_1);//将索引为 1 的参数加载到计算堆栈上。
                setIL.Emit(OpCodes.Stfld, fieldBuilder);// # IL_0001:  将一个值存储到对象引用或指针的字段中。
                setIL.Emit(OpCodes.Ret);//# IL_0002: ret

                // Linking the accessors makes item.Key visible to reflection as a property, which
                // GetPropertyValue and SetPropertyValue rely on. Without it only get_ and set_
                // methods would exist.
                propertyBuilder.SetGetMethod(getMethodBuilder);
                propertyBuilder.SetSetMethod(setMethodBuilder); 
            }
            // CreateType fixes the type, and the builders cannot change it afterwards. Each call's
            // assembly stays loaded until the process ends.
            return dynTypeBuilder.CreateType();
        }

        /// <summary>
        /// 获取对象某属性的值
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="propName">属性名</param>
        /// <returns>获取到的值</returns>
        public static object GetPropertyValue(object obj, string propName)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            Type type = obj.GetType();
            // The name match is case-sensitive and covers public properties only. A name declared
            // twice in the hierarchy throws AmbiguousMatchException.
            PropertyInfo property = type.GetProperty(propName);
            if (property == null)
            {
                // A missing property and a missing getter both throw a plain Exception whose
                // message names the type or property.
                throw new Exception(string.Format("类型[{0}]找不到指定的属性[{1}]", type.Name, propName));
            }
            if (!property.CanRead)
            {
                throw new Exception(string.Format("属性[{0}]不可get", propName));
            }
            return property.GetValue(obj, null);
        }

        /// <summary>
        /// 设置对象某属性的值
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="propName">属性名</param>
        /// <param name="value">新值</param>
        public static void SetPropertyValue(object obj, string propName, object value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            Type type = obj.GetType();
            PropertyInfo property = type.GetProperty(propName);
            if (property == null)
            {
                throw new Exception(string.Format("类型[{0}]找不到指定的属性[{1}]", type.Name, propName));
            }
            if (!property.CanWrite)
            {
                throw new Exception(string.Format("属性[{0}]不可set", propName));
            }
            // value must already be assignable to the property type. No conversion is done, and a
            // mismatch throws ArgumentException.
            property.SetValue(obj, value, null);
        }
    }

}
