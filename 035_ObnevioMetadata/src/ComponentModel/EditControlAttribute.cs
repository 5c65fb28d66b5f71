using System;
using System.Collections.Generic;
using System.Diagnostics;
using Obnevio.Metadata.UI.Error;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Names the control type used to edit a class, struct or property on an edit panel, with
    /// optional related controls and constructor arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property)]
    public class EditControlAttribute : Attribute
    {
        private readonly Type controlType;
        /// <summary>
        /// Specify the type of the control that will display this instance's value when this instance is set
        /// as the value of a PropertyGrid's SelectedObject.
        /// </summary>
        public Type ControlType { [DebuggerStepThrough] get { return this.controlType; } }

        /// <summary>
        /// Starts empty so RelatedControls never yields null when no related controls are given.
        /// </summary>
        private Type[] relatedCtrls = new Type[] { };
        /// <summary>
        /// If this instance is used to represent a MultiFieldControl, then this should be used to specify the 
        /// related controls that make up the MultiFieldControl.
        /// </summary>
        public IEnumerable<Type> RelatedControls { [DebuggerStepThrough] get { return new List<Type>(this.relatedCtrls); } }

        private readonly object[] constructorArguments = new object[] { };
        /// <summary>
        /// Returns the stored array itself; changes made by a caller are seen by every later
        /// reader.
        /// </summary>
        public object[] ConstructorArguments { [DebuggerStepThrough] get { return this.constructorArguments; } }

        private EditPanelLocation location = EditPanelLocation.Properties;
        public EditPanelLocation Location { [DebuggerStepThrough] get { return this.location; } [DebuggerStepThrough] set { this.location = value; } }

        /// <summary>
        /// Leaves ControlType null; the constructors that take a control type refuse null.
        /// </summary>
        public EditControlAttribute()
        { }

        public EditControlAttribute(Type control)
            : this(control, null)
        { }

        public EditControlAttribute(Type control, params Type[] ctrls)
            : this(control, ctrls, null)
        {
        }

        /// <summary>
        /// Null related controls or arguments keep the empty defaults rather than storing null.
        /// </summary>
        public EditControlAttribute(Type control, Type[] ctrls, object[] args)
        {
            if (control == null)
                throw ER.NewArgumentNullException("control");
            this.controlType = control;

            if (ctrls != null)
            {
                this.relatedCtrls = ctrls;
            }

            if (args != null)
                this.constructorArguments = args;
        }

    }
}
