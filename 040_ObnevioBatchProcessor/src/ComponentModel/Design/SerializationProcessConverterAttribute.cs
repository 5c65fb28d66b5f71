/*
 * Declares, as an attribute, a SerializationProcessConverter for a process type, given either as a
 * type name string or as a Type.
 */
using Obnevio.BatchProcessor.ComponentModel;
using System;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class SerializationProcessConverterAttribute : ProcessTypeConverterAttribute
    {
        public SerializationProcessConverterAttribute(ProcessCategoryTypes sourceTypes, ProcessCategoryTypes targetTypes, string processType)
            : base(typeof(SerializationProcessConverter))
        {
            // The arguments keep the order of the converter's constructor whose last parameter has
            // the matching type.
            this.ActivationArgs = new object[] { sourceTypes, targetTypes, processType };
        }

        public SerializationProcessConverterAttribute(ProcessCategoryTypes sourceTypes, ProcessCategoryTypes targetTypes, Type processType)
            : base(typeof(SerializationProcessConverter))
        {
            this.ActivationArgs = new object[] { sourceTypes, targetTypes, processType };
        }
    }
}
