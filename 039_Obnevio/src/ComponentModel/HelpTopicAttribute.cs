using System.Windows.Forms;
using System.ComponentModel;

namespace Obnevio.ComponentModel
{
	/// <summary>
	/// An attribute to attach to an object referring to a topic in an object's help file.
	/// </summary>
	public class HelpTopicAttribute : System.Attribute
	{
		/// <summary>
		/// Instantiate a new instance of <c>HelpTopicAttribute</c>.
		/// </summary>
		public HelpTopicAttribute()
		{
		}
		/// <summary>
		/// Instantiate a new instance of <c>HelpTopicAttribute</c> from a keyword.
		/// </summary>
		/// <param name="keyword">The keyword to send to the target help file.  WinHelp or HTMLHelp</param>
		public HelpTopicAttribute(string keyword)
			: this()
		{
			int topicId;
			// TryParse allows surrounding whitespace and a sign, so " +42 " becomes TopicId with
			// keyword "42".
			if(int.TryParse(keyword, out topicId))
			{
				this.Navigator = HelpNavigator.TopicId;
				this.Keyword = topicId.ToString();
			}
			else
			{
				// Non-numeric or null keywords use Topic navigation and keep the keyword
				// unchanged.
				this.Navigator = HelpNavigator.Topic;
				this.Keyword = keyword;
			}
		}
		/// <summary>
		/// Instantiate an attribute which uses a HelpNavigator.
		/// </summary>
		/// <param name="navigator">the help navigator.</param>
		public HelpTopicAttribute(System.Windows.Forms.HelpNavigator navigator)
		{
			// This form leaves Keyword and Url null.
			this.Navigator = navigator;
		}
		/// <summary>
		/// Instantiate a new HelpTopic attribute with a given keyword and url for a custom Help Containe.
		/// </summary>
		/// <param name="keyword">the help keyword.</param>
		/// <param name="url">the url of the help container.</param>
		public HelpTopicAttribute(string keyword, string url) : this(keyword)
		{
			Url = url;
		}
		/// <summary>
		/// Instantiate an attribute by specifying a keyword and HelpNavigator.
		/// </summary>
		/// <param name="keyword">the help keyword.</param>
		/// <param name="navigator">the help navigator.</param>
		public HelpTopicAttribute(string keyword, HelpNavigator navigator) : this (keyword)
		{
			// The explicit navigator replaces whichever one the keyword parsing chose, but the
			// keyword keeps its normalized form.
			this.Navigator = navigator;
		}
		/// <summary>
		/// Instantiate an attribute from a keyword, navigator, and url of a custom help container.
		/// </summary>
		/// <param name="keyword">the help keyword.</param>
		/// <param name="navigator">the help navigator.</param>
		/// <param name="url">the url of the help container.</param>
		public HelpTopicAttribute(string keyword, HelpNavigator navigator, string url) : this (keyword, navigator)
		{
			Url = url;
		}
		/// <summary>
		/// The help keyword for the target Help Container.
		/// </summary>
		public string Keyword
		{
			get
			{
				return keyword;
			}
            set
            {
                keyword = value;
            }
        }
		/// <summary>
		/// The URL of the target Help Container for a custom Help Container.
		/// </summary>
		public string Url
		{
			get
			{
				return url;
			}
            set
            {
                url = value;
            }
        }
		/// <summary>
		/// The type of navigation with this Help file.  TableOfContents, Topic, TopicId...
		/// </summary>
		public HelpNavigator Navigator
		{
			get
			{
				return navigator;
			}
            set
            {
                navigator = value;
            }
        }

		#region private fields
		private string keyword;
		private string url;
		/// <summary>
		/// This default remains only with the parameterless and navigator-less paths that never
		/// assign Navigator.
		/// </summary>
		private HelpNavigator navigator = HelpNavigator.TableOfContents;
		#endregion
	}
}
