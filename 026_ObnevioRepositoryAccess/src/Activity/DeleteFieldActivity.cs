using Google.Protobuf;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
	/// <summary>
	/// Represents a delete-field notification.
	/// </summary>
	/// <remarks><para>Field-delete activities are generated when the Business Process Option "Notify when field types are deleted" is selected.</para>
	/// <para>The optional activity data for field-delete activities contains the ID (type:<see langword="int"/>) and name (type: <see langword="string"/>) of the deleted field.</para></remarks>
	[Serializable()]
    public sealed class DeleteFieldActivity : ActivityRecord
    {
        /// <summary>
        /// Retrieves the name of the field deleted.
        /// </summary>
        public string FieldName { get; private set; }

        /// <summary>
        /// Retrieves the ID of the field deleted.
        /// </summary>
        public int FieldId { get; private set; }

        /// <summary>
        /// Fills the field ID and name from a "prop" element in the basic namespace; any other
        /// element, or one with no attributes, leaves the properties unset.
        /// </summary>
        internal override void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if ((reader.LocalName != "prop") || (reader.NamespaceURI != ActivityRecord.BasicNs))
                return;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.LocalName == "id")
                        FieldId = XmlConvert.ToInt32(reader.Value);
                    else if (reader.LocalName == "name")
                        FieldName = reader.Value;
                }
                while (reader.MoveToNextAttribute());
            }
        }

        /// <summary>
        /// Data takes precedence over the activity message; with neither, only the base fields are
        /// set.
        /// </summary>
        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);

            if (notification.Data != null)
            {
                FieldId = notification.Data.OldId;
                // In this form the field name travels in the OldEntryPath slot.
                FieldName = notification.Data.OldEntryPath;
            }
            else if (notification.ActivityMessage != null && notification.ActivityMessage.ModifyPropdef != null)
            {
                ModifyPropdefActivityMessage am = notification.ActivityMessage.ModifyPropdef;
                FieldId = am.PropertyId;
                // A null name leaves FieldName as it was, while the ID is always taken.
                if (am.PropertyName != null)
                    FieldName = am.PropertyName;
            }
        }
    }
}
