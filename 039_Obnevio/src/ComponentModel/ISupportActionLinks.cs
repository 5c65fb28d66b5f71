using System;
using Obnevio.Collections;
using System.Drawing;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Provides support for displaying and interacting with a set of links.
    /// </summary>
    public interface ISupportActionLinks
    {
        /// <summary>
        /// Signals that links were added or removed, signalling a change between <see cref="Obnevio.ComponentModel.ISupportActionLinks.Links"/> values.
        /// </summary>
        event EventHandler<EventArgs<string>> ShowLinkChanged;
        /// <summary>
        /// Signals that links were added or removed, signalling a change between segments of <see cref="Obnevio.ComponentModel.ISupportActionLinks.Links"/>.
        /// </summary>
        event EventHandler<EventArgs<string>> EnableLinkChanged;
        /// <summary>
        /// Signals that link names were altered.
        /// </summary>
        event EventHandler<EventArgs<string>> LinkTextChanged;
        /// <summary>
        /// Gets a string array of links that are supported by this instance. This property should not be changing after the instance is created.
        /// </summary>
        string[] Links { get; }
        /// <summary>
        /// Gets whether the specified link should be displayed.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool ShouldShowLink(string key);
        /// <summary>
        /// Gets whether the specified link should be enabled.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool ShouldEnableLink(string key);
        /// <summary>
        /// Gets the name of the link.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        string GetLinkText(string key);
        /// <summary>
        /// Gets the icon associated with the link. This method is called each time the value is required.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        Image GetLinkImage(string key);
        /// <summary>
        /// Called when a link is clicked. This method may be called an arbitrary number of times with the same link key.
        /// </summary>
        /// <param name="key"></param>
        void HandleLinkClicked(string key);
    }
}
