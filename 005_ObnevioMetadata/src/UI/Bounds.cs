/*
 * Holds a mutable rectangle as four integer properties and converts it to and from the
 * System.Drawing Point, Size and Rectangle structs, or copies it from a Windows Forms control's
 * position and size.
 */
namespace Obnevio.Metadata.UI;

#region Using Namespaces

using System.Drawing;
using System.Windows.Forms;

#endregion

public class Bounds
{
	#region Constructors

	public Bounds()
	{
	}

	public Bounds(Rectangle rectangle)
	{
		X = rectangle.X;
		Y = rectangle.Y;
		Width = rectangle.Width;
		Height = rectangle.Height;
	}

	/// <summary>
	/// A null control leaves all four values at zero, the same as the parameterless constructor.
	/// </summary>
	public Bounds(Control control)
	{
		if (control != null)
		{
			X = control.Left;
			Y = control.Top;
			Width = control.Width;
			Height = control.Height;
		}
	}

	#endregion

	#region Properties

	public int X { get; set; }

	public int Y { get; set; }

	public int Width { get; set; }

	public int Height { get; set; }

	/// <summary>
	/// Location, Size and Rectangle are views over the same four properties, so setting Location
	/// changes only X and Y and Rectangle then reflects it.
	/// </summary>
	public Point Location
	{
		get
		{
			return new Point(X, Y);
		}
		set
		{
			X = value.X;
			Y = value.Y;
		}
	}

	public Size Size
	{
		get
		{
			return new Size(Width, Height);
		}
		set
		{
			Width = value.Width;
			Height = value.Height;
		}
	}

	public Rectangle Rectangle
	{
		get
		{
			return new Rectangle(X, Y, Width, Height);
		}
		set
		{
			X = value.X;
			Y = value.Y;
			Width = value.Width;
			Height = value.Height;
		}
	}

	#endregion
	}
