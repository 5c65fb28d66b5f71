using System.Drawing.Design;
using System.Windows.Forms;

using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.BatchProcessor.UI.Conditions
{
  /// <summary>
  /// Represents the behavior of the visual designer associated with a 
  /// <see cref="Obnevio.BatchProcessor.UI.Conditions.ConditionExControl"/> 
  /// class.
  /// </summary>
  public interface IConditionExEditControlDesigner : IEditPanelControlDesigner
  {
    /// <summary>
    /// Gets a value indicating whether or not the formatting for Tokens is implemented.
    /// </summary>
    bool SupportsTokenFormatting
    { get; }

    /// <summary>
    /// Gets a value indicating whether or not the <see cref="ConditionExControl"/> should show categories in token selection dialogs
    /// </summary>
    bool ShowCategories
    { get; }

    /// <summary>
    /// Displays a GUI editor for formatting a the specified token. 
    /// Returns the modified value from the editor.
    /// </summary>
    string FormatTokenValue(IWin32Window parent, string token);

    /// <summary>
    /// Displays a GUI editor for changing the TokenType of the specified token. 
    /// Returns the new token type.
    /// </summary>
    TokenType ChangeTokenType(IWin32Window parent, TokenType tokenType);
  }
}
