using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Permissions;
using Obnevio.UI;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.Project.Feedback
{
  /// <summary>
  /// Provides a utility method to generate a screen shot of the given form and form
  /// tree. Generally this will be the current active form.
  /// </summary>
  public class ScreenShotGenerator
  {
    /// <summary>
    /// Generates a png formatted screen shot of the given form.
    /// </summary>
    /// <param name="form"></param>
    /// <returns></returns>
    public string GenerateScreenShot(Form form)
    {
      // Printing form seemed to have intermitent 1 or 2 pixel vertical and horizontal shifts,
      // this is a very rare problem, but happened a number of times during max-web testing
      
      form.Activate();
      // Lets the form repaint after activation so the screen copy shows current content.
      Application.DoEvents();
      string filePath = String.Empty;
      Rectangle bounds = GenerateBounds(form);
      // With empty bounds no file is written and an empty path is returned.
      if (bounds != Rectangle.Empty)
      {
        // The image starts at 0,0 while bounds keep screen coordinates; each form is copied at its
        // offset from the union's top-left corner.
        var imageBounds = new Rectangle(0, 0, bounds.Width, bounds.Height);
        using (Bitmap screenshot = new Bitmap(imageBounds.Width, imageBounds.Height))
        {
          using (Graphics graphics = Graphics.FromImage(screenshot))
          {
            GenerateBitmap(graphics, imageBounds, bounds, form);
          }
          // A random name in the temp folder; the caller owns deleting it.
          filePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
          screenshot.Save(filePath, ImageFormat.Png);
        }
      }
      return filePath;
    }

    void GenerateBitmap(Graphics graphics, Rectangle imageBounds, Rectangle windowBounds, Form form)
    {
      // Gray fills gaps in the union rectangle that no form covers.
      graphics.FillRectangle(Brushes.LightGray, imageBounds);
      // Walks owned forms breadth first, so owners are drawn before the forms they own and owned
      // windows end up on top.
      Queue<Form> formQueue = new Queue<Form>();
      formQueue.Enqueue(form);
      while (formQueue.Count > 0)
      {
        Form currentForm = formQueue.Dequeue();
        Rectangle currentFormBounds = currentForm.DesktopBounds;
        graphics.CopyFromScreen(currentFormBounds.X,
          currentFormBounds.Y,
          currentFormBounds.X - windowBounds.X,
          currentFormBounds.Y - windowBounds.Y,
          currentFormBounds.Size);
        foreach (Form ownedForm in currentForm.OwnedForms)
        {
          if (ownedForm.Visible)
            formQueue.Enqueue(ownedForm);
        }
      }
    }

    /// <summary>
    /// Generates the bounds for the image.
    /// </summary>
    /// <param name="form"></param>
    /// <returns></returns>
    Rectangle GenerateBounds(Form form)
    {
      // Starts from extreme values so the first form sets all four edges; the result is the union
      // of the form and its visible owned forms, e.g. 10,10,100,50 and 80,40,60,60 give
      // 10,10,130,90.
      int left = Int32.MaxValue;
      int right = Int32.MinValue;
      int top = Int32.MaxValue;
      int bottom = Int32.MinValue;
      Queue<Form> formQueue = new Queue<Form>();
      formQueue.Enqueue(form);
      while (formQueue.Count > 0)
      {
        Form currentForm = formQueue.Dequeue();
        Rectangle currentFormBounds = currentForm.DesktopBounds;
        if (currentFormBounds.Left < left) left = currentFormBounds.Left;
        if (currentFormBounds.Right > right) right = currentFormBounds.Right;
        if (currentFormBounds.Top < top) top = currentFormBounds.Top;
        if (currentFormBounds.Bottom > bottom) bottom = currentFormBounds.Bottom;
        foreach (Form ownedForm in currentForm.OwnedForms)
        {
          if (ownedForm.Visible)
            formQueue.Enqueue(ownedForm);
        }
      }

      if ((left == Int32.MaxValue) || (right == Int32.MinValue) || (top == Int32.MaxValue) || (bottom == Int32.MinValue))
        return Rectangle.Empty;

      return new Rectangle(left, top, right - left, bottom - top);
    }

  }
}
