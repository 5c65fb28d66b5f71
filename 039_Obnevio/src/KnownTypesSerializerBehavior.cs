using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml;

namespace Obnevio
{
    /// <summary>
    /// Serializes an operation's messages with the known types its contract and operation declare
    /// (ServiceKnownType). Mono's WCF reads them into OperationDescription.KnownTypes but gives a synchronous
    /// operation's serializers none of them, so an object reply or parameter of such a type fails. Apply it to a
    /// service endpoint's or channel factory's contract before opening.
    /// </summary>
    public class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
    {
        readonly OperationDescription operation;

        public KnownTypesSerializerBehavior(OperationDescription operation, DataContractFormatAttribute format)
            : base(operation, format)
        {
            this.operation = operation;
        }

        public static void Apply(ContractDescription contract)
        {
            foreach (OperationDescription operation in contract.Operations)
            {
                // Mono gives an operation no serializer behavior unless its contract asks for a format
                DataContractSerializerOperationBehavior serializer = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (serializer is KnownTypesSerializerBehavior)
                {
                    continue;
                }
                if (serializer != null)
                {
                    operation.Behaviors.Remove(serializer.GetType());
                }
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation, serializer == null ? new DataContractFormatAttribute() : serializer.DataContractFormatAttribute));
            }
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, (knownTypes ?? new Type[0]).Union(this.operation.KnownTypes).ToList());
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, (knownTypes ?? new Type[0]).Union(this.operation.KnownTypes).ToList());
        }
    }
}
