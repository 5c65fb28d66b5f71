using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

namespace Obnevio.Collections
{
	/// <summary>
	/// Represents a collection of <see cref="System.Reflection.Assembly"/> instances.
	/// Supports only unique assemblies.
	/// </summary>
	public class AssemblyCollection : NoisyList<Assembly>
	{
		/// <summary>
		/// Adds an assembly onto the end of the <see cref="AssemblyCollection"/>.
		/// </summary>
		/// <param name="item">The assembly to add.</param>
		public new void Add(Assembly item)
		{
			//only add new items
			if (!this.Contains(item))
			{
				// Duplicates are detected by Assembly.FullName, not by reference, so two Assembly
				// objects with the same full name count as one. A duplicate is skipped silently
				// and raises no event.
				base.Add(item);
			}
		}

		/// <summary>
		/// Supports only unique assemblies, assemblies already in the collection will not be added.
		/// </summary>
		/// <param name="collection">The assemblies to add.</param>
		public new void AddRange(IEnumerable<Assembly> collection)
		{
			List<Assembly> uniqueCollection = new List<Assembly>();

			foreach(Assembly tempAssembly in collection)
			{
				if (!this.Contains(tempAssembly))
				{
					uniqueCollection.Add(tempAssembly);
				}
			}

			// This raises a single ItemRangeAdded event carrying the filtered list. NoisyList
			// raises it even when the filtered list is empty.
			base.AddRange(uniqueCollection);
		}

		/// <summary>
		/// Insert an assembly at a particular index.
		/// </summary>
		/// <param name="index">The index to insert at.</param>
		/// <param name="item">The assembly to insert.</param>
		public new void Insert(int index, Assembly item)
		{
			//only add new items
			if (!this.Contains(item))
			{
				base.Insert(index, item);
			}
		}

		/// <summary>
		/// Supports only unique assemblies, assemblies already in the collection will not be added.
		/// </summary>
		/// <param name="index">The index to insert at.</param>
		/// <param name="collection">The assemblies to insert.</param>
		public new void InsertRange(int index, IEnumerable<Assembly> collection)
		{
			List<Assembly> uniqueCollection = new List<Assembly>();

			foreach(Assembly tempAssembly in collection)
			{
				if (!this.Contains(tempAssembly))
				{
					uniqueCollection.Add(tempAssembly);
				}
			}

			// The index refers to the list as it is now. Skipped duplicates do not shift it.
			base.InsertRange(index, uniqueCollection);
		}

		/// <summary>
		/// Removes an assembly from the <see cref="AssemblyCollection"/>.
		/// </summary>
		/// <param name="item">The assembly to remove.</param>
		public new void Remove(Assembly item)
		{
			Assembly toRemove = null;

			// Matching is by FullName, as in Contains, so a different Assembly object with the
			// same name removes the stored one.
			foreach(Assembly tempAssembly in this)
			{
				if (tempAssembly.FullName == item.FullName)
				{
					toRemove = tempAssembly;
				}
			}

			base.Remove(toRemove);
		}

		/// <summary>
		/// Determines whether an assembly is in the <see cref="AssemblyCollection"/>.
		/// </summary>
		/// <param name="assembly">The assembly to locate in the <see cref="AssemblyCollection"/>.</param>
		/// <returns>true if the assembly in the <see cref="AssemblyCollection"/>.</returns>
		public bool Contains(Assembly assembly)
		{
			// A null assembly throws NullReferenceException when its FullName is read.
			return Contains(assembly.FullName);
		}

		/// <summary>
		/// Determines whether an assembly with this full name is in the <see cref="AssemblyCollection"/>.
		/// </summary>
		/// <param name="fullName">The FullName of the assembly to locate in the <see cref="AssemblyCollection"/>.</param>
		/// <returns>true if the assembly in the <see cref="AssemblyCollection"/>.</returns>
		public bool Contains(string fullName)
		{
			foreach(Assembly tempAssembly in this)
			{
				if (tempAssembly.FullName == fullName)
				{
					return true;
				}
			}

			return false;
		}
	}
}
