namespace Obnevio.ComponentModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Available themes to change to
    /// </summary>
    public enum AbstractUIFormThemeComponent
    {
        /// <summary>
        /// Components whose theme properties can be read or set through IAbstractUIFormTheme.
        /// </summary>
        DockManager,
        DocumentTabStrip,
        ToolWindowTabStrip,
    }

    /// <summary>
    /// Gives you the ability to access the themes of an UIForm.
    /// Here is some white paper on themes.
    /// http://www.componentowl.com/themescontrols/customthemes/eclipsetraits.htm
    /// </summary>
    public interface IAbstractUIFormTheme
    {
        /// <summary>
        /// Retrieves the current value in the property in the component.
        /// </summary>
        /// <param name="component">Component used to change the theme.</param>
        /// <param name="propertyName">Property name to change on the component.</param>
        /// <returns>Value stored in property on the component.</returns>
        object GetProperty(AbstractUIFormThemeComponent component, string propertyName);

        /// <summary>
        /// Sets the current color to the property on the component.
        /// </summary>
        /// <param name="component">Component used to change the theme.</param>
        /// <param name="propertyName">Property name to change on the component.</param>
        /// <param name="color">Color to set on the property.</param>
        void SetColor(AbstractUIFormThemeComponent component, string propertyName, System.Drawing.Color color);

        /// <summary>
        /// Sets the current font to the property on the component.
        /// </summary>
        /// <param name="component">Component used to change the theme.</param>
        /// <param name="propertyName">Property name to change on the component.</param>
        /// <param name="font">Font to set on the property.</param>
        void SetFont(AbstractUIFormThemeComponent component, string propertyName, System.Drawing.Font font);

        /// <summary>
        /// Sets the value to the property on the component.
        /// </summary>
        /// <param name="component">Component used to change the theme.</param>
        /// <param name="propertyName">Property name to change on the component.</param>
        /// <param name="value">Value to set on the property.</param>
        void SetProperty(AbstractUIFormThemeComponent component, string propertyName, object value);

        /// <summary>
        /// Gets a collection of property names and the types of them
        /// that the component that the theme can change.
        /// </summary>
        /// <param name="component">Component used to change the theme.</param>
        /// <returns>
        /// A dictionary of property names have a type in it. If the type
        /// is available, the theme can change it.
        /// </returns>
        IDictionary<string, Type> GetPropertiesOfComponent(AbstractUIFormThemeComponent component);
    }
}
