using System;
using System.Xml;
using Obnevio.Util;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// An activity record that represents creation of a digital document signature in a Obnevio repository.
    /// </summary>
    [Serializable]
    public sealed class CreateDocumentSignatureActivity : ActivityRecord
    {
        /// <summary>
        /// Entry ID of the document that has a digital signature created for it.
        /// </summary>
        public int EntryId { get; private set; }

        /// <summary>
        /// Entry path of the document path that has a digital signature created for it.
        /// </summary>
        public string EntryPath { get; private set; }

        /// <summary>
        /// Entry UUID of the document that has a digital signature created for it.
        /// </summary>
        public Guid EntryUuid { get; private set; }

        /// <summary>
        /// Parent ID of the document that has a digital signature created for it.
        /// </summary>
        public int ParentId { get; private set; }

        /// <summary>
        /// Signature ID of the signature that was created.
        /// </summary>
        public int SignatureId { get; private set; }

        /// <summary>
        /// Only uuid, path, tocid and id are read. No attribute maps to ParentId, so it stays 0
        /// here. A malformed or out-of-range value makes XmlConvert throw.
        /// </summary>
        internal override void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A non-matching element is ignored, and all properties keep their defaults.
            if (reader.LocalName != "documentsignature" || reader.NamespaceURI != "http://obnevio.com/namespaces/cr/")
                return;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.LocalName == "uuid") // entry UUID
                    {
                        EntryUuid = XmlConvert.ToGuid(reader.Value);
                    }
                    else if (reader.LocalName == "path") // entry path
                    {
                        EntryPath = ProtocolUtil.ToUserPath(reader.Value);
                    }
                    else if (reader.LocalName == "tocid") // entry ID
                    {
                        EntryId = XmlConvert.ToInt32(reader.Value);
                    }
                    else if (reader.LocalName == "id") // digital signature ID
                    {
                        SignatureId = XmlConvert.ToInt32(reader.Value);
                    }
                }
                while (reader.MoveToNextAttribute());
            }

        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);

            // Data takes precedence over the protobuf message. When Data is present the message is
            // never read, ParentId stays 0, and EntryPath is stored as given without ToUserPath.
            if (notification.Data != null)
            {
                EntryUuid = notification.Data.Uuid;
                EntryId = notification.Data.Id;
                EntryPath = notification.Data.EntryPath;
                SignatureId = notification.Data.SignatureId;
            }
            else if (notification.ActivityMessage != null
                && notification.ActivityMessage.DigitalSignature != null)
            {
                DigitalSignatureActivityMessage digitalSignatureActivityMessage
                    = notification.ActivityMessage.DigitalSignature;
                // An empty UUID byte string is skipped, leaving EntryUuid unchanged.
                if (digitalSignatureActivityMessage.Uuid != null
                    && !digitalSignatureActivityMessage.Uuid.IsEmpty)
                {
                    EntryUuid = GByteStringToGuid(digitalSignatureActivityMessage.Uuid);
                }
                EntryId = digitalSignatureActivityMessage.EntryId;
                if (digitalSignatureActivityMessage.Path != null)
                {
                    EntryPath = ProtocolUtil.ToUserPath(digitalSignatureActivityMessage.Path);
                }
                // ParentId is set only on this path. Unset protobuf integers arrive as 0.
                ParentId = digitalSignatureActivityMessage.ParentId;
                SignatureId = digitalSignatureActivityMessage.SignatureId;
            }
        }
    }
}
