/*
 * Declares read-only colors for a thumbnail viewer: a viewer background, thumbnail colors for
 * normal, selected, focused-selection and loading states, and a separate list-mode set. Each
 * property is getter-only, so callers can only read them.
 */
using System.Drawing;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	/// <summary>
	/// Interface for accessing the Value for the ThumbnailViewerTheme
	/// </summary>
	public interface IThumbnailViewerTheme
	{
		Color ViewerBackColor
		{
			get;
		}

		Color ThumbnailBackColor
		{
			get;
		}

		Color ThumbnailBorderColor
		{
			get;
		}

		Color ThumbnailSelectionFocusColor
		{
			get;
		}

		Color ThumbnailSelectionColor
		{
			get;
		}

		Color ThumbnailTextColor
		{
			get;
		}

		Color ThumbnailSelectionTextColor
		{
			get;
		}

		Color ThumbnailLoadingTextColor
		{
			get;
		}

		/// <summary>
		/// List mode has its own background, text and selection colors, separate from the thumbnail
		/// colors above.
		/// </summary>
		Color ListModeBackColor
		{
			get;
		}

		Color ListModeTextColor
		{
			get;
		}

		Color ListModeSelectionColor
		{
			get;
		}

		Color ListModeSelectionTextColor
		{
			get;
		}
	}
}
