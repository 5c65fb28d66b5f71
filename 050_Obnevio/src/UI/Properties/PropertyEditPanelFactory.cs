/*
 * Builds the PropertyEditPanel that edits one reflected property, choosing its inner control from
 * attributes and the component model. Create calls GetReadOnly, GetEditControl, GetEditor and
 * GetConverter in turn. Each helper reads attributes on the property first and then on the
 * property's type, reports failures through BaseProject.ShowErrorMessage and returns null instead
 * of throwing. Create then picks a custom control, a UITypeEditor display, a combo box or a text
 * box from what came back. It can wrap a custom control and a display control together, and it
 * applies display options to the finished panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI.EditPanel;
namespace Obnevio.UI.Properties
{
	internal static class PropertyEditPanelFactory
	{
		public static PropertyEditPanel Create(PropertyInfo property, ITypeDescriptorContext context, PropertyEditPanelContainer container, bool forceReadOnly)
		{
			EditPanelControlBase editControl = null;
			// A read-only container or caller settles it outright. Only when neither forces it is
			// the property's own ReadOnlyAttribute consulted, so the attribute can add read-only
			// but never remove it.
			bool readOnly = container.ReadOnly | forceReadOnly;
			if (!readOnly)
			{
				readOnly = PropertyEditPanelFactory.GetReadOnly(property);
			}
			bool useDefaultEditControl = false;
			bool showInstructions = true;
			EditPanelLocation location = EditPanelLocation.Properties;
			// useDefaultEditControl takes the attribute's UseDefaultEditControl; it is true when no
			// EditControlAttribute supplies a control type.
			EditPanelControlBase customControl = PropertyEditPanelFactory.GetEditControl(property, out useDefaultEditControl, out showInstructions, out location);
			UITypeEditor editor = PropertyEditPanelFactory.GetEditor(property);
			TypeConverter converter = PropertyEditPanelFactory.GetConverter(property);
			// A custom control gets the editor and converter only when it declares that it needs
			// them, but context and read-only state are always passed.
			if (customControl != null)
			{
				if (customControl.RequiresUITypeEditor)
				{
					customControl.UITypeEditor = editor;
				}
				if (customControl.RequiresTypeConverter)
				{
					customControl.TypeConverter = converter;
				}
				customControl.Context = context;
				customControl.ReadOnly = readOnly;
			}
			// A UITypeEditor yields a DisplayControl even when a custom control also exists; that
			// pairing is what the composite branch below can combine.
			if (editor != null)
			{
				editControl = new DisplayControl
				{
					Context = context,
					UITypeEditor = editor,
					TypeConverter = converter,
					ReadOnly = readOnly
				};
			}
			// Converter-based controls are built only when neither a custom control nor an editor
			// produced anything. Example: a converter with exclusive standard values gives a
			// DropDownList combo, while one whose values are not exclusive gives an editable
			// DropDown.
			if (editControl == null && customControl == null && converter != null)
			{
				try
				{
					if (converter.GetStandardValuesSupported(context))
					{
						EditComboControl editComboControl = new EditComboControl();
						editComboControl.Context = context;
						editComboControl.TypeConverter = converter;
						editComboControl.ReadOnly = readOnly;
						if (converter.GetStandardValuesExclusive(context))
						{
							editComboControl.DropDownStyle = ComboBoxStyle.DropDownList;
						}
						else
						{
							editComboControl.DropDownStyle = ComboBoxStyle.DropDown;
						}
						editControl = editComboControl;
					}
					else if (converter.CanConvertTo(context, typeof(string)))
					{
						// Without standard values, a text box is used only if the converter can
						// convert the value to a string; otherwise editControl stays null.
						editControl = new EditTextBoxControl
						{
							Context = context,
							TypeConverter = converter,
							ReadOnly = readOnly
						};
					}
				}
				catch (Exception ex)
				{
					// A converter that throws from these queries is reported, not rethrown.
					// editControl stays null, so the fallback below produces a disabled text box.
					BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_TypeConverterException, new object[]
					{
						property.Name,
						converter.GetType().Name
					}), ex);
				}
			}
			EditPanelControlBase panelControl = null;
			if (customControl != null)
			{
				// editControl is built from the converter only when no custom control exists. So
				// the composite appears only when an editor produced a DisplayControl and the
				// attribute left UseDefaultEditControl true. Otherwise the custom control stands
				// alone and any DisplayControl is dropped.
				if (editControl != null && useDefaultEditControl)
				{
					CompositeDisplayControl compositeDisplayControl = new CompositeDisplayControl();
					compositeDisplayControl.BaseEditControl = editControl;
					compositeDisplayControl.EditControl = customControl;
					compositeDisplayControl.ReadOnly = readOnly;
					panelControl = compositeDisplayControl;
				}
				else
				{
					panelControl = customControl;
				}
			}
			else if (editControl != null)
			{
				panelControl = editControl;
			}
			else
			{
				// When no usable control exists, a disabled text box with no context or converter
				// is used, so the panel still has a control.
				panelControl = new EditTextBoxControl
				{
					Enabled = false
				};
			}
			// Default margin of 3 pixels on every side of the inner control.
			panelControl.Margin = new Padding(3);
			PropertyEditPanel propertyEditPanel = new PropertyEditPanel(property, context, container, panelControl);
			propertyEditPanel.ShowInstructions = showInstructions;
			propertyEditPanel.EditPanelLocation = location;
			propertyEditPanel.Name = property.Name;
			EditPanelDisplayOptionsAttribute attribute;
			// The attribute lookup also receives the container's DefaultDisplayOptions. Each Use*
			// flag decides whether the matching attribute value replaces the panel's current one,
			// so unset options leave the panel's defaults.
			if ((attribute = AttributeHelper.GetAttribute<EditPanelDisplayOptionsAttribute>(property, false, container.DefaultDisplayOptions)) != null)
			{
				if (attribute.UseBorder)
				{
					propertyEditPanel.Border = attribute.Border;
				}
				if (attribute.UseTitleBarHeight)
				{
					propertyEditPanel.TitleBarHeight = attribute.TitleBarHeight;
				}
				if (attribute.UseSelectionStyle)
				{
					propertyEditPanel.SelectionStyle = attribute.SelectionStyle;
				}
				if (attribute.UseTitleBorderOnly)
				{
					propertyEditPanel.TitleBorderOnly = attribute.TitleBorderOnly;
				}
				// Font size and style are applied independently, and the family always stays the
				// panel's current one. Example: with only UseTitleFontSize and a size of 12, the
				// title keeps its current style at size 12.
				if (attribute.UseTitleFontSize && attribute.UseTitleFontStyle)
				{
					propertyEditPanel.TitleFont = new Font(propertyEditPanel.TitleFont.FontFamily, attribute.TitleFontSize, attribute.TitleFontStyle);
				}
				else if (attribute.UseTitleFontSize)
				{
					propertyEditPanel.TitleFont = new Font(propertyEditPanel.TitleFont.FontFamily, attribute.TitleFontSize, propertyEditPanel.TitleFont.Style);
				}
				else if (attribute.UseTitleFontStyle)
				{
					propertyEditPanel.TitleFont = new Font(propertyEditPanel.TitleFont.FontFamily, propertyEditPanel.TitleFont.Size, attribute.TitleFontStyle);
				}
				if (attribute.UseMargin)
				{
					propertyEditPanel.EditControlMargin = attribute.EditControlMargin;
				}
				if (attribute.UseOffset)
				{
					propertyEditPanel.Offset = attribute.Offset;
				}
				if (attribute.TitleBarRenderer != null)
				{
					propertyEditPanel.HeaderBarRenderer = attribute.TitleBarRenderer;
				}
			}
			return propertyEditPanel;
		}
		/// <summary>
		/// Looks for an EditControlAttribute on the property, then on the property's type only if
		/// no control was created. Each time it takes the first attribute found, inherited ones
		/// included. Defaults are useDefaultEditControl true, instructions shown and location
		/// Properties.
		/// </summary>
		private static EditPanelControlBase GetEditControl(PropertyInfo property, out bool useDefaultEditControl, out bool showInstructions, out EditPanelLocation location)
		{
			EditPanelControlBase editPanelControlBase = null;
			useDefaultEditControl = true;
			showInstructions = true;
			location = EditPanelLocation.Properties;
			try
			{
				object[] customAttributes = property.GetCustomAttributes(typeof(EditControlAttribute), true);
				if (customAttributes != null && customAttributes.Length > 0)
				{
					Type controlType = ((EditControlAttribute)customAttributes[0]).ControlType;
					if (controlType != null)
					{
						useDefaultEditControl = ((EditControlAttribute)customAttributes[0]).UseDefaultEditControl;
						object[] constructorArguments = ((EditControlAttribute)customAttributes[0]).ConstructorArguments;
						try
						{
							// ConstructorArguments select the constructor. A construction failure,
							// or a type that does not cast to EditPanelControlBase, lands in the
							// catch below.
							editPanelControlBase = (EditPanelControlBase)Activator.CreateInstance(controlType, constructorArguments);
						}
						catch (Exception ex)
						{
							// Constructor exceptions arrive wrapped in TargetInvocationException,
							// so unwrapping reports the constructor's own error.
							if (ex is TargetInvocationException)
							{
								ex = ex.InnerException;
							}
							BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_EditControl, new object[]
							{
								controlType.FullName,
								property.Name
							}), ex);
						}
					}
					else
					{
						BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_EditControlUnresolvedType, new object[]
						{
							((EditControlAttribute)customAttributes[0]).ControlTypeName,
							property.Name
						}));
					}
					// Location and ShowInstructions come from the attribute even when the control
					// could not be created, and the type-level lookup below may overwrite them.
					location = ((EditControlAttribute)customAttributes[0]).Location;
					showInstructions = ((EditControlAttribute)customAttributes[0]).ShowInstructions;
				}
				// Example: if the property's attribute names a control that fails to construct,
				// the result is still null, so an attribute on the property type is tried. If that
				// attribute resolves, its settings replace the property's.
				if (editPanelControlBase == null)
				{
					customAttributes = property.PropertyType.GetCustomAttributes(typeof(EditControlAttribute), true);
					if (customAttributes != null && customAttributes.Length > 0)
					{
						Type controlType2 = ((EditControlAttribute)customAttributes[0]).ControlType;
						if (controlType2 != null)
						{
							useDefaultEditControl = ((EditControlAttribute)customAttributes[0]).UseDefaultEditControl;
							object[] constructorArguments2 = ((EditControlAttribute)customAttributes[0]).ConstructorArguments;
							try
							{
								editPanelControlBase = (EditPanelControlBase)Activator.CreateInstance(controlType2, constructorArguments2);
							}
							catch (Exception ex2)
							{
								if (ex2 is TargetInvocationException)
								{
									ex2 = ex2.InnerException;
								}
								BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_EditControl, new object[]
								{
									controlType2.FullName,
									property.Name
								}), ex2);
							}
						}
						else
						{
							BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_EditControlUnresolvedType, new object[]
							{
								((EditControlAttribute)customAttributes[0]).ControlTypeName,
								property.Name
							}));
						}
						location = ((EditControlAttribute)customAttributes[0]).Location;
						showInstructions = ((EditControlAttribute)customAttributes[0]).ShowInstructions;
					}
				}
			}
			catch (Exception ex3)
			{
				BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_EditControlUnresolvedType, new object[]
				{
					property.Name
				}), ex3);
			}
			return editPanelControlBase;
		}
		/// <summary>
		/// Resolves a UITypeEditor in three steps: an EditorAttribute on the property, then
		/// TypeDescriptor for the property type, then an EditorAttribute on the type itself.
		/// Failures are reported, and null is returned when every step comes up empty.
		/// </summary>
		private static UITypeEditor GetEditor(PropertyInfo property)
		{
			UITypeEditor uITypeEditor = null;
			try
			{
				object[] customAttributes = property.GetCustomAttributes(typeof(EditorAttribute), true);
				// Only attributes whose base type name equals UITypeEditor's assembly-qualified
				// name count. An EditorAttribute for another editor base is ignored without any
				// report.
				if (customAttributes != null && customAttributes.Length > 0 && ((EditorAttribute)customAttributes[0]).EditorBaseTypeName == typeof(UITypeEditor).AssemblyQualifiedName)
				{
					// A name that TypeGetter cannot resolve returns null and is reported as
					// unresolved.
					Type type = TypeGetter.GetType(((EditorAttribute)customAttributes[0]).EditorTypeName);
					if (type != null)
					{
						try
						{
							// The editor type needs a public parameterless constructor.
							uITypeEditor = (UITypeEditor)Activator.CreateInstance(type);
						}
						catch (Exception ex)
						{
							if (ex is TargetInvocationException)
							{
								ex = ex.InnerException;
							}
							BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_UITypeEditor, new object[]
							{
								type.FullName,
								property.Name
							}), ex);
						}
					}
					else
					{
						BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_UITypeEditorUnresolvedType, new object[]
						{
							((EditorAttribute)customAttributes[0]).EditorTypeName,
							property.Name
						}));
					}
				}
				if (uITypeEditor == null)
				{
					// The component-model lookup for the property type runs only when the property
					// itself supplied no editor.
					uITypeEditor = (UITypeEditor)TypeDescriptor.GetEditor(property.PropertyType, typeof(UITypeEditor));
				}
				if (uITypeEditor == null)
				{
					customAttributes = property.PropertyType.GetCustomAttributes(typeof(EditorAttribute), true);
					if (customAttributes != null && customAttributes.Length > 0 && ((EditorAttribute)customAttributes[0]).EditorBaseTypeName == typeof(UITypeEditor).AssemblyQualifiedName)
					{
						Type type2 = TypeGetter.GetType(((EditorAttribute)customAttributes[0]).EditorTypeName);
						if (type2 != null)
						{
							try
							{
								uITypeEditor = (UITypeEditor)Activator.CreateInstance(type2);
							}
							catch (Exception ex2)
							{
								if (ex2 is TargetInvocationException)
								{
									ex2 = ex2.InnerException;
								}
								BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_UITypeEditor, new object[]
								{
									type2.FullName,
									property.Name
								}), ex2);
							}
						}
						else
						{
							BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_UITypeEditorUnresolvedType, new object[]
							{
								((EditorAttribute)customAttributes[0]).EditorTypeName,
								property.Name
							}));
						}
					}
				}
			}
			catch (Exception ex3)
			{
				BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_UITypeEditorUnresolvedType, new object[]
				{
					property.Name
				}), ex3);
			}
			return uITypeEditor;
		}
		/// <summary>
		/// Mirrors GetEditor for TypeConverter: the property's TypeConverterAttribute, then
		/// TypeDescriptor.GetConverter for the type, then a TypeConverterAttribute on the type,
		/// taking the first attribute at each level. Unlike GetEditor, no base-type filter is
		/// applied to the attribute.
		/// </summary>
		private static TypeConverter GetConverter(PropertyInfo property)
		{
			TypeConverter typeConverter = null;
			try
			{
				object[] customAttributes = property.GetCustomAttributes(typeof(TypeConverterAttribute), true);
				if (customAttributes != null && customAttributes.Length > 0)
				{
					Type type = TypeGetter.GetType(((TypeConverterAttribute)customAttributes[0]).ConverterTypeName);
					if (type != null)
					{
						try
						{
							typeConverter = (TypeConverter)Activator.CreateInstance(type);
						}
						catch (Exception ex)
						{
							if (ex is TargetInvocationException)
							{
								ex = ex.InnerException;
							}
							BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_TypeConverter, new object[]
							{
								type.FullName,
								property.Name
							}), ex);
						}
					}
					else
					{
						BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_TypeConverterUnresolvedType, new object[]
						{
							((TypeConverterAttribute)customAttributes[0]).ConverterTypeName,
							property.Name
						}));
					}
				}
				if (typeConverter == null)
				{
					typeConverter = TypeDescriptor.GetConverter(property.PropertyType);
				}
				if (typeConverter == null)
				{
					customAttributes = property.PropertyType.GetCustomAttributes(typeof(TypeConverterAttribute), true);
					if (customAttributes != null && customAttributes.Length > 0)
					{
						Type type2 = TypeGetter.GetType(((TypeConverterAttribute)customAttributes[0]).ConverterTypeName);
						if (type2 != null)
						{
							try
							{
								typeConverter = (TypeConverter)Activator.CreateInstance(type2);
							}
							catch (Exception ex2)
							{
								if (ex2 is TargetInvocationException)
								{
									ex2 = ex2.InnerException;
								}
								BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_TypeConverter, new object[]
								{
									type2.FullName,
									property.Name
								}), ex2);
							}
						}
						else
						{
							BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_TypeConverterUnresolvedType, new object[]
							{
								((TypeConverterAttribute)customAttributes[0]).ConverterTypeName,
								property.Name
							}));
						}
					}
				}
			}
			catch (Exception ex3)
			{
				BaseProject.ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Errors.PropertyEditPanelFactory_TypeConverterUnresolvedType, new object[]
				{
					property.Name
				}), ex3);
			}
			return typeConverter;
		}
		/// <summary>
		/// Reads the first ReadOnlyAttribute on the property, inherited ones included; with no
		/// attribute the property counts as writable (false).
		/// </summary>
		private static bool GetReadOnly(PropertyInfo property)
		{
			bool result = false;
			object[] customAttributes = property.GetCustomAttributes(typeof(ReadOnlyAttribute), true);
			if (customAttributes != null && customAttributes.Length > 0)
			{
				result = ((ReadOnlyAttribute)customAttributes[0]).IsReadOnly;
			}
			return result;
		}
	}
}
