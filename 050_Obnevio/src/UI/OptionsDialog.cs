/*
 * Lets the user edit application options on pages built from types found by reflection.
 * BuildPageList scans assemblies for subclasses of OptionsPageBase and caches the resulting type
 * list per key in a static dictionary shared by every dialog. Each ShowOptionsDialog overload
 * funnels into the keyed overload, which fills the cache first, creates one page instance per
 * cached type, picks a start page and shows the form modally. The static LoadOptionsType event can
 * veto a type during the scan, and ShowOptionsDialogWithPages replaces the default-key list with
 * one the caller supplies. OK applies the container's changes and Cancel discards them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;

using Obnevio;
using Obnevio.Project;


namespace Obnevio.UI
{
	/// <summary>
	/// Summary description for OptionsDialog.
	/// </summary>
	public class OptionsDialog : AbstractDialogForm
	{
		#region Private Members

        private IContainer components;
		private System.Windows.Forms.Button uxOK;
		private System.Windows.Forms.Button uxCancel;
		private OptionsContainer uxOptionsContainer;
        /// <summary>
        /// Static, so every dialog and every call shares it. An entry is built once per key and
        /// reused until BuildPageList is called with resetPageCache or ShowOptionsDialogWithPages
        /// replaces the default entry.
        /// </summary>
        private static Dictionary<string, List<Type>> cachedPages = new Dictionary<string, List<Type>>();
        /// <summary>
        /// Key used by Pages, by every ShowOptionsDialog overload that takes no key, and by
        /// ShowOptionsDialogWithPages.
        /// </summary>
        private static string defaultKey = string.Empty;
        private System.Windows.Forms.Button uxHelp;

		#endregion Private Members

		#region Constructor/destructor

		/// <summary>
		/// Protected, so instances are made only through the static Show methods, which fill the
		/// container before showing.
		/// </summary>
		protected OptionsDialog()
		{
			InitializeComponent();
		}

		#endregion Constructor/destructor

		#region Public Members

        /// <summary>
        /// Occurs when [load options type].
        /// </summary>
        public static event CancelEventHandler LoadOptionsType;

        /// <summary>
        /// Gets the pages.
        /// </summary>
        /// <value>The pages.</value>
        public static List<Type> Pages
        {
            get
            {
                // Scans all assemblies loaded in the current AppDomain, but only if the default
                // key has no entry yet. After that it returns the cached list, including any list
                // put there by ShowOptionsDialogWithPages.
                BuildPageList(defaultKey, false, null);
                return cachedPages[defaultKey];
            }
        }

        /// <summary>
        /// Shows the options dialog.
        /// </summary>
        /// <returns>DialogResult.</returns>
        public static DialogResult ShowOptionsDialog()
        {
            // The active form, if any, becomes the owner. The other overloads likewise fill in
            // null or defaults for what they omit.
            return ShowOptionsDialog(Form.ActiveForm, null, null, null);
        }

        /// <summary>
        /// Shows the options dialog.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <returns>DialogResult.</returns>
        public static DialogResult ShowOptionsDialog(IServiceProvider provider)
        {
            return ShowOptionsDialog(Form.ActiveForm, provider, null, null);
        }

		/// <summary>
		/// Shows the options dialog.
		/// </summary>
		/// <returns>DialogResult.</returns>
        public static DialogResult ShowOptionsDialog(IWin32Window window)
		{
            return ShowOptionsDialog(window, null, null, null);
		}

		/// <summary>
		/// Shows the options dialog.
		/// </summary>
		/// <returns>DialogResult.</returns>
        public static DialogResult ShowOptionsDialog(IWin32Window ownerWindow, IServiceProvider provider)
		{
            return ShowOptionsDialog(ownerWindow, provider, null, null);
		}

        /// <summary>
        /// Shows the options dialog.
        /// </summary>
        /// <param name="ownerWindow">The owner window.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="assemblies">The assemblies.</param>
        /// <returns>DialogResult.</returns>
        public static DialogResult ShowOptionsDialog(IWin32Window ownerWindow, IServiceProvider provider, Assembly[] assemblies)
        {
            return ShowOptionsDialog(ownerWindow, provider, assemblies, null);
        }

		/// <summary>
		/// Shows the options dialog.
		/// </summary>
		/// <param name="initialPage">The initial page.</param>
		/// <returns>DialogResult.</returns>
        public static DialogResult ShowOptionsDialog(Type initialPage)
		{
            return ShowOptionsDialog(Form.ActiveForm, null, null, initialPage);
		}

        /// <summary>
        /// Shows the options dialog.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="initialPage">The initial page.</param>
        /// <returns>DialogResult.</returns>
        public static DialogResult ShowOptionsDialog(IServiceProvider provider, Type initialPage)
        {
            return ShowOptionsDialog(Form.ActiveForm, provider, null, initialPage);
        }

        /// <summary>
        /// Shows the options dialog.
        /// </summary>
        /// <param name="ownerWindow">The owner window.</param>
        /// <param name="initialPage">The initial page.</param>
        /// <returns>DialogResult.</returns>
        public static DialogResult ShowOptionsDialog(IWin32Window ownerWindow, Type initialPage)
		{
			return ShowOptionsDialog(ownerWindow, null, null, initialPage);
		}

        /// <summary>
        /// Shows the options dialog.
        /// </summary>
        /// <param name="ownerWindow">The owner window.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="initialPage">The initial page.</param>
        /// <returns>DialogResult.</returns>
        public static DialogResult ShowOptionsDialog(IWin32Window ownerWindow, IServiceProvider provider, Type initialPage)
        {
            return ShowOptionsDialog(ownerWindow, provider, null, initialPage);
        }

        /// <summary>
        /// Shows the options dialog.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="assemblies">The assemblies.</param>
        /// <param name="initialPage">The initial page.</param>
        /// <returns>System.Windows.Forms.DialogResult.</returns>
        public static DialogResult ShowOptionsDialog(IWin32Window window, IServiceProvider provider, Assembly[] assemblies, Type initialPage, bool onlyExpandInitialPageGroup = false)
        {
            // All key-less overloads end here, so they share the default-key cache entry.
            return ShowOptionsDialog(defaultKey, window, provider, assemblies, initialPage, onlyExpandInitialPageGroup);
        }

        /// <summary>
        /// Shows the options dialog.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="ownerWindow">The owner window.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="assemblies">The assemblies.</param>
        /// <param name="initialPage">The initial page.</param>
        /// <returns>DialogResult.</returns>
        public static DialogResult ShowOptionsDialog(string key, IWin32Window ownerWindow, IServiceProvider provider, Assembly[] assemblies, Type initialPage, bool onlyExpandCurrentPageGroup = false)
        {
            // The assemblies only matter the first time a key is built. A later call with a
            // different array for the same key reuses the earlier list without rescanning.
            BuildPageList(key, false, assemblies);

            OptionsDialog dlg = new OptionsDialog();
            dlg.uxOptionsContainer.Provider = provider;

            OptionsPageBase startPage = null;
            // The flag is in effect only while pages are added and the start page is chosen. It is
            // cleared again before the dialog is shown.
            dlg.uxOptionsContainer.OnlyExpandCurrentPageGroup = onlyExpandCurrentPageGroup;
            // The key is missing only if BuildPageList's outer catch fired. In that case no dialog
            // is shown and Cancel is returned.
            if (cachedPages.ContainsKey(key))
            {
                foreach (Type optionPage in cachedPages[key])
                {
                    try
                    {
                        // Activator.CreateInstance(Type) needs a public parameterless constructor,
                        // and abstract types fail here. A failure is reported for that type only,
                        // and the loop goes on with the remaining pages.
                        OptionsPageBase page = (OptionsPageBase)Activator.CreateInstance(optionPage);
                        dlg.uxOptionsContainer.Pages.Add(page);

                        // Only an exact type match counts; a subclass of initialPage is not
                        // selected. If the type is listed twice, the last created instance wins.
                        if (optionPage == initialPage)
                        {
                            startPage = page;
                        }
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ER.NewException(112, ex, optionPage.FullName));
                    }
                }

                // The start page falls back to the first page that was created. If every page
                // failed to construct, CurrentPage stays null.
                if (startPage != null)
                {
                    dlg.uxOptionsContainer.CurrentPage = startPage;
                }
                else if (dlg.uxOptionsContainer.Pages.Count > 0)
                {
                    dlg.uxOptionsContainer.CurrentPage = dlg.uxOptionsContainer.Pages[0];
                }

                dlg.uxOptionsContainer.OnlyExpandCurrentPageGroup = false;
                return dlg.ShowDialogRtl(ownerWindow);
            }
            else
            {
                return DialogResult.Cancel;
            }
        }


        public static DialogResult ShowOptionsDialogWithPages(IWin32Window ownerWindow, IServiceProvider provider, Type[] optionPages, Type initialPage)
        {
            // Replaces the default entry rather than adding to it. For example, after this call
            // with two types, Pages and the key-less ShowOptionsDialog overloads show those two
            // types until BuildPageList is called with resetPageCache for that key.
            if (cachedPages.ContainsKey(defaultKey))
            {
                cachedPages.Remove(defaultKey);
            }
            // The array is copied into a new list, so later changes to optionPages do not affect
            // the cache. A null array makes the List constructor throw.
            cachedPages.Add(defaultKey, new List<Type>(optionPages));

            using (OptionsDialog dlg = new OptionsDialog())
            {
                dlg.uxOptionsContainer.Provider = provider;
                // Right-to-left settings are copied only when the owner is a Control. Otherwise
                // the designer defaults stay.
                if (ownerWindow is Control)
                {
                    dlg.RightToLeftLayout = true;
                    dlg.RightToLeft = ((Control)ownerWindow).RightToLeft;
                }

                foreach (Type optionPage in cachedPages[defaultKey])
                {
                    try
                    {
                        OptionsPageBase page = (OptionsPageBase)Activator.CreateInstance(optionPage);
                        dlg.uxOptionsContainer.Pages.Add(page);

                        if (optionPage == initialPage)
                        {
                            // The current page is set as soon as a match is found. With duplicate
                            // types, the later instance replaces the earlier one.
                            dlg.uxOptionsContainer.CurrentPage = page;
                        }
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ER.NewException(112, ex, optionPage.FullName));
                    }
                }

                // The first page is used when initialPage was null, absent, or failed to
                // construct.
                if (dlg.uxOptionsContainer.CurrentPage == null && dlg.uxOptionsContainer.Pages.Count > 0)
                {
                    dlg.uxOptionsContainer.CurrentPage = dlg.uxOptionsContainer.Pages[0];
                }

                return dlg.ShowDialogRtl(ownerWindow);
            }
        }
		#region Static Helper Functions

        /// <summary>
        /// Builds the page list.
        /// </summary>
        /// <param name="key">Page options key.</param>
        /// <param name="resetPageCache">if set to <c>true</c> [reset page cache].</param>
        /// <param name="assemblies">The assemblies.</param>
        public static void BuildPageList(string key, bool resetPageCache, Assembly[] assemblies)
        {
            // Removing the entry forces the scan below to run again for this key.
            if (resetPageCache && cachedPages.ContainsKey(key))
            {
                cachedPages.Remove(key);
            }

            if (!cachedPages.ContainsKey(key))
            {
                List<Type> pages = new List<Type>();

                try
                {
                    List<string> assemblyIds = new List<string>();

                    // A null array means every assembly currently loaded in the AppDomain.
                    // Assemblies loaded later are picked up only after a reset.
                    if (assemblies == null)
                    {
                        assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    }

                    if (assemblies != null && assemblies.Length > 0)
                    {
                        foreach (Assembly assembly in assemblies)
                        {
                            // This is a prefix test on the full name, so any assembly whose name
                            // begins with "System" is skipped, not only framework ones. Repeated
                            // full names are scanned once.
                            if (!assembly.FullName.StartsWith("mscorlib") &&
                                !assembly.FullName.StartsWith("System") &&
                                !assemblyIds.Contains(assembly.FullName))
                            {
                                assemblyIds.Add(assembly.FullName);

                                Type[] assemblyTypes = null;
                                try
                                {
                                    // When some types fail to load, GetTypes throws
                                    // ReflectionTypeLoadException. Its Types array holds the
                                    // loaded types and null for the failed ones, which is why each
                                    // type is checked for null below.
                                    assemblyTypes = assembly.GetTypes();
                                }
                                catch (ReflectionTypeLoadException ex)
                                {
                                    ExceptionHandler.DiagnosticException(ex);

                                    assemblyTypes = ex.Types;
                                }
                                catch (Exception ex2)
                                {
                                    // Any other failure leaves assemblyTypes null, so the assembly
                                    // is skipped after the message.
                                    BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(201, ex2, assembly.FullName));
                                }
                                try
                                {
                                    if (assemblyTypes != null && assemblyTypes.Length > 0)
                                    {
                                        foreach (Type type in assemblyTypes)
                                        {
                                            // IsSubclassOf is strict, so OptionsPageBase itself is
                                            // excluded. Abstract subclasses pass this test and
                                            // fail later at CreateInstance. Each type is offered
                                            // to LoadOptionsType before it is added.
                                            if (type != null &&
                                                type.IsSubclassOf(typeof(OptionsPageBase))
                                                && OnLoadOptionType(type))
                                            {
                                                pages.Add(type);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    BaseProject.ShowErrorMessage(ex, true);
                                }
                            }
                        }
                    }

                    // An empty list is still stored, so a scan that found nothing is not repeated.
                    // If an exception escapes to the outer catch, no entry is stored and the next
                    // call scans again.
                    cachedPages.Add(key, pages);
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(202, ex, null));
                }
            }
        }

		#endregion Static Helper Functions

        #region Event Firing

        /// <summary>
        /// Raises LoadOptionsType with the type as sender and returns true unless a handler set
        /// Cancel. All handlers share one args object, so a later handler can clear a Cancel set by
        /// an earlier one.
        /// </summary>
        protected static bool OnLoadOptionType(Type type)
        {
            CancelEventArgs args = new CancelEventArgs(false);
            // With no subscribers, every candidate type is accepted.
            if (LoadOptionsType != null)
            {
                LoadOptionsType(type, args);
            }
            return !args.Cancel;
        }

        #endregion Event Firing

		/// <summary>
		/// Moving focus to OK makes the previously focused page control raise its leave and
		/// validation events before ApplyChanges runs.
		/// </summary>
		private void HandleOKClicked(object sender, System.EventArgs e)
		{
            uxOK.Focus();
            uxOptionsContainer.ApplyChanges();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void HandleCancelClicked(object sender, System.EventArgs e)
		{
            // The Cancel button has CausesValidation set to false, so this runs even while a page
            // holds input that would fail validation.
            uxOptionsContainer.CancelChanges();

			DialogResult = DialogResult.Cancel;
			Close();
		}

		#endregion Public Members

        /// <summary>
        /// F1 is routed to the container with fromButton false. Handled is set before the base
        /// call, so the request does not bubble on to parent controls, while HelpRequested
        /// subscribers still get the event.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            ShowHelp(false);
            hevent.Handled = true;

            base.OnHelpRequested(hevent);
        }
        
        /// <summary>
        /// The Help button passes true, which lets the container tell a button click from F1.
        /// </summary>
        private void HandleHelpClicked(object sender, System.EventArgs e)
        {
            ShowHelp(true);
        }

        private void ShowHelp(bool fromButton)
        {
            uxOptionsContainer.ShowHelp(fromButton);
        }

		#region Overrides to Base Class

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose, not during
			// finalization.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion  Overrides to Base Class

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxOptionsContainer = new Obnevio.UI.OptionsContainer();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.HandleOKClicked);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.CausesValidation = false;
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            this.uxCancel.Click += new System.EventHandler(this.HandleCancelClicked);
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // uxOptionsContainer
            // 
            resources.ApplyResources(this.uxOptionsContainer, "uxOptionsContainer");
            this.uxOptionsContainer.CurrentPage = null;
            this.uxOptionsContainer.Cursor = Cursors.Default;
            this.uxOptionsContainer.Name = "uxOptionsContainer";
            this.uxOptionsContainer.OnlyExpandCurrentPageGroup = false;
            this.uxOptionsContainer.Provider = null;
            this.uxOptionsContainer.RightToLeftLayout = false;
            // 
            // OptionsDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxOptionsContainer);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxHelp);
            this.Name = "OptionsDialog";
            this.ResumeLayout(false);
        }
		#endregion Windows Form Designer generated code
    } 
} 
