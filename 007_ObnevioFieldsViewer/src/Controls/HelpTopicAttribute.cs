using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
  /// <summary>
  ///  Attribute to be applied to a control, class, field or property to
  ///  associate it with a help topic.
  /// </summary>

  internal class HelpTopicAttribute : System.Attribute
  {
    private string keyword;

    private string url;

    /// <summary>
    /// TableOfContents is the navigator used when a constructor does not set another one.
    /// </summary>
    private HelpNavigator navigator = HelpNavigator.TableOfContents;

    /// <summary>   Default constructor. </summary>

    public HelpTopicAttribute()
    {
    }

    /// <summary>   Constructor. </summary>
    ///
    /// <param name="keyword">  The keyword. </param>

    public HelpTopicAttribute(string keyword) : this()
    {
      int keywordAsInt;

      // Check to see if the keyword is an int
      if (int.TryParse(keyword, out keywordAsInt))
      {
        // Set the navigator to the Topic ID, and use the parsed keyword value
        Navigator = HelpNavigator.TopicId;
        Keyword = keywordAsInt.ToString();
      }
      else
      {
        // otherwise set the navigator to the KeywordIndex, and use the keyword string
        Navigator = HelpNavigator.KeywordIndex;
        Keyword = keyword;
      }
    }

    /// <summary>   Constructor. </summary>
    ///
    /// <param name="navigator">    The navigator. </param>

    public HelpTopicAttribute(HelpNavigator navigator) : this()
    {
      Navigator = navigator;
    }

    /// <summary>   Constructor. </summary>
    ///
    /// <param name="keyword">  The keyword. </param>
    /// <param name="url">      URL of the document. </param>

    public HelpTopicAttribute(string keyword, string url) : this(keyword)
    {
      Url = url;
    }

    /// <summary>   Constructor. </summary>
    ///
    /// <param name="keyword">  The keyword. </param>
    /// <param name="navigator">    The navigator. </param>

    public HelpTopicAttribute(string keyword, HelpNavigator navigator) : this(keyword)
    {
      // An explicit navigator overrides the one the keyword constructor chose, but the keyword it
      // stored is kept.
      Navigator = navigator;
    }


    /// <summary>   Constructor. </summary>
    ///
    /// <param name="keyword">  The keyword. </param>
    /// <param name="navigator">    The navigator. </param>
    /// <param name="url">      URL of the document. </param>

    public HelpTopicAttribute(string keyword, HelpNavigator navigator, string url) : this(keyword, navigator)
    {
      Url = url;
    }

    /// <summary>   Gets or sets the keyword. </summary>
    ///
    /// <value> The keyword. </value>

    public string Keyword
    {
      get { return keyword; }
      set { keyword = value; }
    }

    /// <summary>   Gets or sets URL of the document. </summary>
    ///
    /// <value> The URL. </value>

    public string Url
    {
      get { return url; }
      set { url = value; }
    }

    /// <summary>   Gets or sets the navigator. </summary>
    ///
    /// <value> The navigator. </value>

    public HelpNavigator Navigator
    {
      get { return navigator; }
      set { navigator = value; }
    }
  }
}
