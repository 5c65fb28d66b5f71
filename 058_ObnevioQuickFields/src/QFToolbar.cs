/*
 * Provides a toolbar whose text and icon-size settings come from static defaults read in the
 * constructor, and whose items are built by an overridable ConstructItems that runs after base
 * initialization.
 */
using System;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using Obnevio.Project.Design;

namespace Obnevio.QuickFields
{
	public class QFToolbar : BPToolbar
	{
        private static bool loadingShowText = false; 
        private static bool loadingLargeIcons = true;

        public static bool LoadingShowText { get { return loadingShowText; } set { loadingShowText = value; } }
        public static bool LoadingLargeIcons { get { return loadingLargeIcons; } set { loadingLargeIcons = value; } }

        /// <summary>
        /// Changing LoadingShowText or LoadingLargeIcons affects only toolbars created afterwards,
        /// because the values are copied here.
        /// </summary>
        public QFToolbar(string id) : base(id)
        {
            this.ShowText = loadingShowText;
            this.LargeIcon = loadingLargeIcons;
        }

        protected virtual bool AllowExtensionItems { get { return true; } }

        protected override void OnInitialize(IServiceProvider provider)
        {
            base.OnInitialize(provider);
            ConstructItems();
        }

        protected virtual void ConstructItems()
        {
        }
	}
}
