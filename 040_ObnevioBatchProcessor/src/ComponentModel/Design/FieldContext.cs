/*
 * Bundles the field, the session item and the source object that a field verb acts on; the three
 * values are set once in the constructor and only read afterwards.
 */
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	public class FieldContext
	{
		FieldProperties field;
		ISessionItem sessionItem;
		object source;

		public FieldContext(FieldProperties field, ISessionItem sessionItem, object source)
		{
			this.field = field;
			this.sessionItem = sessionItem;
			this.source = source;
		}

		public FieldProperties Field
		{
			get { return field; }
		}

		public ISessionItem SessionItem
		{
			get { return sessionItem; }
		}

		public object Source
		{
			get { return source; }
		}
	}
}
