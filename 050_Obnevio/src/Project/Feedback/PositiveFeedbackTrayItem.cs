/*
 * Turns a tray NotifyIcon into a feedback entry point. A click captures the active form to a
 * temporary PNG and shows BasicFeedbackForm. On OK it raises Submit with the file path, comments
 * and properties. The screenshot file is deleted unless a Submit handler received it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.UI;
using System.IO;

namespace Obnevio.Project.Feedback
{
  public class PositiveFeedbackTrayItem : Component
  {
    public event EventHandler<PositiveFeedbackTrayItem.SubmitArgs> Submit;
    NotifyIcon icon;
    /// <summary>
    /// Blocks a second dialog while one is open; DoEvents inside the handler could otherwise
    /// deliver another click.
    /// </summary>
    bool displayingDialog;
    
    public PositiveFeedbackTrayItem()
    {
    }

    public NotifyIcon Icon
    {
      get { return icon; }
      set
      {
        // Assigning the same icon again is ignored, so its Click handler is not added twice.
        if (!object.ReferenceEquals(icon, value))
        {
          DetachFromIcon();
          icon = value;
          AttachToIcon();
        }
      }
    }

    void DetachFromIcon()
    {
    }

    void AttachToIcon()
    {
      if (icon != null)
      {
        icon.BalloonTipIcon = ToolTipIcon.Info;
        icon.Text = BaseProject.Name;
        var settings = BaseProject.Settings.GetContentSettings("UserFeedback");
        // Visibility comes from the "UserFeedback" setting "NotifyIconsVisible", which defaults to
        // true.
        icon.Visible = settings.GetSetting("NotifyIconsVisible", true);
        icon.Click += HandleIconClicked;
      }
    }

    void HandleIconClicked(object sender, EventArgs e)
    {
      var wizard = displayingDialog;
      if (!wizard)
      {
        displayingDialog = true;
        try
        {
          Application.DoEvents();
          var screenBuilder = new ScreenShotGenerator();
          var image = screenBuilder.GenerateScreenShot(BaseProject.ActiveForm);
          string comments;
          var properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

          // Stays true on Cancel or when nobody handles Submit, so the temporary screenshot is
          // removed.
          var deleteFile = true;
          if (BasicFeedbackForm.ShowDialog(BaseProject.ActiveForm, image, properties, out comments) == DialogResult.OK)
          {
            deleteFile = OnSubmitData(image, comments, properties);
          }
          if (deleteFile)
            File.Delete(image);
        }
        catch(Exception x)
        {
          // Errors from capture, dialog or deletion go to the diagnostic handler; the finally
          // clears the flag so the icon can be clicked again.
          Obnevio.ExceptionHandler.DiagnosticException(x);
        }
        finally
        {
          displayingDialog = false;
        }
      }
    }

    /// <summary>
    /// Returns false once handlers have been given the path, so the file now belongs to them and is
    /// not deleted here; returns true when there are no subscribers.
    /// </summary>
    bool OnSubmitData(string image, string comments, Dictionary<string, object> properties)
    {
      if (Submit != null)
      {
        var e = new SubmitArgs();
        e.FilePath = image;
        e.Comments = comments;
        e.Properties = properties;
        Submit(this, e);
        return false;
      }
      return true;
    }

    public class SubmitArgs : EventArgs
    {
      public string FilePath { get; set; }
      public string Comments { get; set; }
      public Dictionary<string, object> Properties { get; set; }
    }
  }
}
