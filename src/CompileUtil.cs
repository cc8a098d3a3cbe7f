/*
 * Builds a new class at run time. The class derives from a given type and declares that it
 * implements a given interface. Each interface method gets a same-named method that forwards its
 * arguments to the base type's method and returns that result. Every call defines a fresh
 * in-memory assembly holding one uniquely named type.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace EVDANO.Common
{
    internal class CompileUtil
    {
        public static Type CreateImplementType(Type originType, Type contractType)
        {
            var myAsmName = new AssemblyName() { Name = "ProxyAsm_" + originType.Name };
            var myAsmBuilder = AssemblyBuilder.DefineDynamicAssembly(myAsmName, AssemblyBuilderAccess.Run);

            var modBuilder = myAsmBuilder.DefineDynamicModule("MyModFor_" + originType.Name);
            // The GUID suffix, with its hyphens removed, gives each generated type a distinct
            // name.
            string implementTypeName = originType.Name + "_" + Guid.NewGuid().ToString().Replace("-", "");
            var attr = TypeAttributes.Public;
            var typeBuilder = modBuilder.DefineType(implementTypeName, attr, originType, new[] { contractType });

            // Type.GetMethods on an interface returns only the members that interface declares,
            // not those of interfaces it extends.
            foreach (var mi in contractType.GetMethods())
            {
                var paras = mi.GetParameters();
                var parasType = new Type[paras.Length];

                for (int i = 0; i < paras.Length; i++)
                {
                    parasType[i] = paras[i].ParameterType;
                }

                // Lookup is by name alone, so overloads on the origin type make GetMethod throw
                // AmbiguousMatchException. A missing method stops the whole build before any type
                // is created.
                if (originType.GetMethod(mi.Name) == null)
                {
                    throw new Exception(string.Format("服务：{0}没有实现接口{1}的方法{2}", originType.Name, contractType.Name, mi.Name));
                }

                var methodInfo = typeBuilder.DefineMethod
                    (mi.Name,
                    MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Virtual | MethodAttributes.NewSlot,
                    mi.ReturnType, parasType);

                ILGenerator gen = methodInfo.GetILGenerator();
                // Argument 0 is this, and arguments 1..n follow in order. The base result is
                // returned unchanged.
                // ldarg takes a two-byte index, so the short overload is used.
                gen.Emit(OpCodes.Ldarg, (short)0);

                for (int i = 1; i <= parasType.Length; i++)
                    gen.Emit(OpCodes.Ldarg, (short)i);
                // The target is looked up by name on the base type, so it must take the same
                // argument list that was just pushed.
                gen.Emit(OpCodes.Callvirt, typeBuilder.BaseType.GetMethod(mi.Name));
                gen.Emit(OpCodes.Ret);
            }
            Type type = typeBuilder.CreateType();

            return type;
        }
    }
}
