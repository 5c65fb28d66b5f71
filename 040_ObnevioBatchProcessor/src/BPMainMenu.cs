using Obnevio.Project;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Subclasses supply the menu content through ConstructMenus; callers use ConstructMenu, which
    /// registers the menu before building it.
    /// </summary>
    public abstract class BPMainMenu
    {
        #region Properties

        ///-----------------------------------------------------------------------
        /// <summary>Returns the name of this menu. Changing the value of this
        /// property will create a new menu of incoming name</summary>
        ///-----------------------------------------------------------------------
        protected virtual string MenuName
        {
            get { return "MainMenu"; }
        }

        ///-----------------------------------------------------------------------
        /// <summary>Provides access to this menu's base object</summary>
        ///-----------------------------------------------------------------------
        protected virtual LfMainMenu MainMenu
        {
            // Looked up by MenuName on every access, so it only resolves after ConstructMenu has
            // registered a menu under that name.
            get { return BaseProject.MenuSystem.GetMainMenu(MenuName); }
        }
        #endregion

        #region Methods
        protected abstract void ConstructMenus();

        ///-----------------------------------------------------------------------
        /// <summary>Constructs menus and puts it in the MenuSystem</summary>
        ///-----------------------------------------------------------------------
        public LfMainMenu ConstructMenu()
        {
            LfMainMenu mainMenu = new LfMainMenu();

            // Registration must come before ConstructMenus, because overrides reach the menu
            // through MainMenu, which reads it back from the MenuSystem.
            BaseProject.MenuSystem.AddMainMenu(MenuName, mainMenu);
            ConstructMenus();

            return mainMenu;
        }
        #endregion
    }
}
