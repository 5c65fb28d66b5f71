/*
 * An attribute naming the edit-panel control type for a class, struct or property. It also carries
 * optional constructor arguments and flags for default-control use, instructions and panel
 * location. Both the Type and the string constructors route a resolved type through the
 * ControlType setter. That setter accepts only subclasses of EditPanelControlBase that have a
 * public parameterless constructor and throws for anything else. A string name that cannot be
 * resolved is kept as written.
 */
using System;
using System.Reflection;

namespace Obnevio.ComponentModel
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property)]
	public class EditControlAttribute : Attribute
	{
	    private Type control;
	    private object[] args;
	    private string controlTypeName = string.Empty;
	    private bool useDefaultEditControl = true;
	    private bool showInstructions = true;
	    private EditPanelLocation location = EditPanelLocation.Properties;

	    /// <summary>
	    /// Leaves ControlType null and ControlTypeName empty, with UseDefaultEditControl true,
	    /// ShowInstructions true and Location Properties.
	    /// </summary>
	    public EditControlAttribute()
	    {
	    }

	    public EditControlAttribute(string typeName)
	        : this(typeName, null, true)
	    {
	    }

	    public EditControlAttribute(Type control)
	        : this(control, null, true)
	    {
	    }

	    public EditControlAttribute(string typeName, bool useDefaultEditControl)
	        : this(typeName, null, useDefaultEditControl)
	    {
	    }

	    public EditControlAttribute(Type control, bool useDefaultEditControl)
	        : this(control, null, useDefaultEditControl)
	    {
	    }

	    public EditControlAttribute(Type control, object[] args)
	        : this(control, args, true)
	    {
	    }

	    /// <summary>
	    /// A null control skips validation entirely and leaves the type name empty; args may also
	    /// be null.
	    /// </summary>
	    public EditControlAttribute(Type control, object[] args, bool useDefaultEditControl)
	    {
	        if (control != null)
	        {
	            controlTypeName = control.AssemblyQualifiedName;
	            ControlType = control;
	        }
	        ConstructorArguments = args;
	        UseDefaultEditControl = useDefaultEditControl;
	    }

	    /// <summary>
	    /// When TypeGetter.GetType returns null, ControlTypeName still reports the raw name. A
	    /// resolved type replaces it with the assembly-qualified name and must pass the setter's
	    /// checks, or the constructor throws, which surfaces when the attribute is read through
	    /// reflection.
	    /// </summary>
	    public EditControlAttribute(string typeName, object[] args, bool useDefaultEditControl)
	    {
	        controlTypeName = typeName;
	        Type t = Obnevio.TypeGetter.GetType(typeName);
	        if (t != null)
	        {
	            controlTypeName = t.AssemblyQualifiedName;
	            ControlType = t;
	        }
	        ConstructorArguments = args;
	        UseDefaultEditControl = useDefaultEditControl;
	    }

	    public Type ControlType
	    {
	        get
	        {
	            return control;
	        }
	        // Null is rejected first. IsSubclassOf is strict, so EditPanelControlBase itself
	        // fails. GetConstructor(Type.EmptyTypes) finds only public instance constructors, so a
	        // type whose parameterless constructor is non-public is also rejected.
	        set
	        {
	            if (value == null)
	            {
	                throw Obnevio.ER.NewArgumentNullException("value");
	            }
	            else if (!value.IsSubclassOf(typeof(Obnevio.UI.EditPanel.EditPanelControlBase)))
	            {
	                throw Obnevio.ER.NewInvalidOperationException(106, value.FullName, typeof(Obnevio.UI.EditPanel.EditPanelControlBase).FullName);
	            }
	            else if (value.GetConstructor(Type.EmptyTypes) == null)
	            {
	                throw Obnevio.ER.NewInvalidOperationException(107, value.FullName);
	            }
	            control = value;
	        }
	    }

	    public string ControlTypeName
	    {
	        get
	        {
	            if (control != null)
	            {
	                return control.AssemblyQualifiedName;
	            }
	            return controlTypeName;
	        }
	    }

	    /// <summary>
	    /// The getter runs ProcessConstructorArguments on every read, so a subclass can transform
	    /// the stored array; the setter stores the array as given.
	    /// </summary>
	    public virtual object[] ConstructorArguments
	    {
	        get
	        {
	            return ProcessConstructorArguments(args);
	        }
	        set
	        {
	            args = value;
	        }
	    }

	    public virtual bool UseDefaultEditControl
	    {
	        get
	        {
	            return useDefaultEditControl;
	        }
	        set
	        {
	            useDefaultEditControl = value;
	        }
	    }

	    public virtual bool ShowInstructions
	    {
	        get
	        {
	            return showInstructions;
	        }
	        set
	        {
	            showInstructions = value;
	        }
	    }

	    public virtual EditPanelLocation Location
	    {
	        get
	        {
	            return location;
	        }
	        set
	        {
	            location = value;
	        }
	    }

	    /// <summary>
	    /// The base version returns the array unchanged, including null.
	    /// </summary>
	    protected virtual object[] ProcessConstructorArguments(object[] arguments)
	    {
	        return arguments;
	    }
	}
}
