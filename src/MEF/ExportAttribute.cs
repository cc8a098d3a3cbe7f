/*
 * Marks a class as an export with an optional contract name and a set of contract types, which
 * CompositionContainer matches lookups against.
 */
using System;

namespace EVDANO.Common.MEF
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(string contractName)
        {
            this.ContractName = contractName;
        }

        public ExportAttribute(Type contractType)
        {
            this.ContractType = new Type[] { contractType };
        }

        public ExportAttribute(Type[] contractType)
        {
            this.ContractType = contractType;
        }
        public ExportAttribute(string contractName, Type contractType)
        {
            this.ContractType = new Type[] { contractType };
            this.ContractName = contractName;
        }

        public ExportAttribute(string contractName, params Type[] contractType)
        {
            this.ContractType = contractType;
            this.ContractName = contractName;
        }

        public string ContractName { get; private set; }
        public Type[] ContractType { get; private set; }



        /// <summary>
        /// Returns true when any contract type has the same FullName as type, so the comparison
        /// works by name rather than by Type identity. With no contract types, as after Export() or
        /// Export("name"), the result is always false. Every CompositionContainer export lookup
        /// requires this check, so such classes are never returned by those lookups.
        /// </summary>
        public bool ExistType(Type type)
        {
            bool result = false;
            if (this.ContractType != null)
            {
                foreach (Type item in ContractType)
                {

                    if (item.FullName == type.FullName)
                    {
                        result = true;
                        break;
                    }

                }
            }
            return result;
        }
    }
}
