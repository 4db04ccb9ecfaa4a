/*
 * Defines a method attribute that holds a contract text in FDT and a ForceFullStates flag; it may
 * be applied several times and is inherited.
 */
using System;

namespace DBMDataModels.Annotations
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public sealed class ContractAnnotationAttribute : Attribute
    {
        /// <summary>
        /// This form leaves ForceFullStates false.
        /// </summary>
        public ContractAnnotationAttribute([NotNull] string fdt) : this(fdt, false) {}

        public ContractAnnotationAttribute([NotNull] string fdt, bool forceFullStates)
        {
            FDT = fdt;
            ForceFullStates = forceFullStates;
        }

        public string FDT { get; private set; }
        public bool ForceFullStates { get; private set; }
    }
}
