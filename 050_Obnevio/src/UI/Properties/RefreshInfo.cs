/*
 * Carries one refresh or notification request for a named property. The four-flag constructor says
 * what to refresh or update and leaves notification off. The message/data constructor turns
 * SendNotification on and leaves every refresh flag false. Only SendNotification can change after
 * construction.
 */
using System.Drawing.Design;
using System.Windows.Forms;
namespace Obnevio.UI.Properties
{
	public class RefreshInfo
	{
		private string propertyName;
		private bool refreshValue;
		private bool refreshContext;
		private bool updateValue;
		private bool sendNotification;
		private object notificationMessage;
		private object notificationData;
		/// <summary>
		/// Notification message and data stay null with this constructor.
		/// </summary>
		public RefreshInfo(string propertyName, bool refreshValue, bool refreshContext, bool updateValue)
		{
			this.propertyName = propertyName;
			this.refreshValue = refreshValue;
			this.refreshContext = refreshContext;
			this.updateValue = updateValue;
		}
		public RefreshInfo(string propertyName, object message, object data)
		{
			this.propertyName = propertyName;
			this.sendNotification = true;
			this.notificationMessage = message;
			this.notificationData = data;
		}
		public string PropertyName
		{
			get
			{
				return this.propertyName;
			}
		}
		public bool RefreshValue
		{
			get
			{
				return this.refreshValue;
			}
		}
		public bool RefreshContext
		{
			get
			{
				return this.refreshContext;
			}
		}
		public bool UpdateValue
		{
			get
			{
				return this.updateValue;
			}
		}
		public bool SendNotification
		{
			get
			{
				return this.sendNotification;
			}
			set
			{
				this.sendNotification = value;
			}
		}
		public object NotificationMessage
		{
			get
			{
				return this.notificationMessage;
			}
		}
		public object NotificationData
		{
			get
			{
				return this.notificationData;
			}
		}
	}
}
