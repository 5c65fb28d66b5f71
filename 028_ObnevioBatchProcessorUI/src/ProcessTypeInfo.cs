/*
 * Builds, once per process type, the read-only data a toolbox shows for it: display name,
 * description, categories, an image key and lowercase search metadata. The values are drawn from
 * attributes on the type and from its public properties. The constructor also puts the type's
 * bitmap into the toolbox image list and, when the toolbox is a ProcessLinkList2, registers a
 * tooltip with the description and the before and after images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.Toolbox2;

namespace Obnevio.BatchProcessor.UI
{
    public class ProcessTypeInfo
    {
        public ProcessTypeInfo(IToolbox toolbox, Type processType)
        {
            this.type = processType;
            // The data key and the image key are both the assembly-qualified name, so each type
            // has exactly one image-list entry.
            this.dataKey = processType.AssemblyQualifiedName;
            this.imageKey = processType.AssemblyQualifiedName;

            DisplayNameAttribute displayNameAttr = AttributeHelper.GetAttribute<DisplayNameAttribute>(processType);
            // Falls back to the type's own name when the attribute is missing or its name is null
            // or empty.
            displayName = displayNameAttr != null ? displayNameAttr.DisplayName : processType.Name;
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = processType.Name;
            }

            DescriptionAttribute descriptionAttr = AttributeHelper.GetAttribute<DescriptionAttribute>(processType);
            // A null description from the attribute becomes an empty string, so Description is
            // never null.
            description = descriptionAttr != null ? descriptionAttr.Description : string.Empty;
            if (description == null)
            {
                description = string.Empty;
            }

            // add the image to the image list
            if (!toolbox.ImageList.ContainsKey(imageKey))
            {
                BitmapAttribute bitmapAttr = AttributeHelper.GetAttribute<BitmapAttribute>(processType);
                Image image = bitmapAttr != null ? bitmapAttr.Image : null;
                if (image != null)
                {
                    toolbox.ImageList.Add(imageKey, image);
                }
            }

            // get the before image of this process
            BeforeProcessImageAttribute beforeImageAttr = AttributeHelper.GetAttribute<BeforeProcessImageAttribute>(processType, true);
            Image beforeImage = beforeImageAttr != null ? beforeImageAttr.Image : null;

            // get the after image of this process
            AfterProcessImageAttribute afterImageAttr = AttributeHelper.GetAttribute<AfterProcessImageAttribute>(processType, true);
            Image afterImage = afterImageAttr != null ? afterImageAttr.Image : null;

            // add the tooltip
            if (toolbox is ProcessLinkList2)
            {
                ((ProcessLinkList2)toolbox).ToolTip.SetToolTip(processType.AssemblyQualifiedName, description, beforeImage, afterImage);
            }

            // The hash set removes duplicate categories, and null or empty names are dropped. If
            // none remain, the resource default category is used, so every process has at least
            // one category. The order in the array follows hash-set enumeration, not attribute
            // order.
            HashSet<string> categoriesHashSet = new HashSet<string>();
            CategoryAttribute[] categoryAttrs = AttributeHelper.GetAttributes<CategoryAttribute>(processType, false);
            if (categoryAttrs != null && categoryAttrs.Length > 0)
            {
                for (int i = 0; i < categoryAttrs.Length; i++)
                {
                    if (!string.IsNullOrEmpty(categoryAttrs[i].Category))
                    {
                        categoriesHashSet.Add(categoryAttrs[i].Category);
                    }
                }
            }
            if (categoriesHashSet.Count == 0)
            {
                categoriesHashSet.Add(Resources.ProcessList_DefaultCategory);
            }
            this.categories = new List<string>(categoriesHashSet).ToArray();

            // Metadata words are lowercased and deduplicated with a linear Contains check, so
            // "Resize" and "resize" yield one entry, "resize".
            List<string> metadataList = new List<string>();
            Obnevio.ComponentModel.MetadataAttribute[] metadataAttributes = AttributeHelper.GetAttributes<Obnevio.ComponentModel.MetadataAttribute>(processType, true);
            if (metadataAttributes != null && metadataAttributes.Length > 0)
            {
                foreach (Obnevio.ComponentModel.MetadataAttribute metadataAttr in metadataAttributes)
                {
                    foreach (string metadataString in metadataAttr.Metadata)
                    {
                        if (!metadataList.Contains(metadataString.ToLower()))
                        {
                            metadataList.Add(metadataString.ToLower());
                        }
                    }
                }
            }
            // Any exception stops the property scan without being reported, and the metadata
            // gathered so far is kept.
            try
            {
                // Adds the lowercased display name of each public instance property that is
                // readable, writable and browsable. Properties declared on ProcessProxy are
                // skipped. A property with no BrowsableAttribute counts as browsable.
                PropertyInfo[] properties = processType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (PropertyInfo property in properties)
                {
                    if (property.DeclaringType != typeof(ProcessProxy))
                    {
                        BrowsableAttribute browsableAttribute = AttributeHelper.GetAttribute<BrowsableAttribute>(property, false);
                        bool isBrowsable = browsableAttribute == null || browsableAttribute.Browsable;
                        bool hasReadAccess = property.GetGetMethod() != null;
                        bool hasWriteAccess = property.GetSetMethod() != null;
                        string propertyMetadataString = AttributeHelper.GetDisplayName(property, property.Name);
                        propertyMetadataString = propertyMetadataString != null && propertyMetadataString.Length > 0 ? propertyMetadataString.ToLower() : null;
                        if (hasReadAccess && hasWriteAccess && isBrowsable && !string.IsNullOrEmpty(propertyMetadataString) && !metadataList.Contains(propertyMetadataString))
                        {
                            metadataList.Add(propertyMetadataString);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            this.metadata = metadataList.ToArray();
        }

        public Type Type
        {
            get
            {
                return type;
            }
        }
        private Type type;

        public string DataKey
        {
            get
            {
                return dataKey;
            }
        }
        private string dataKey;

        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }
        private string displayName;

        public string Description
        {
            get
            {
                return description;
            }
        }
        private string description;

        public string[] Categories
        {
            get
            {
                return categories;
            }
        }
        private string[] categories;

        public string ImageKey
        {
            get
            {
                return imageKey;
            }
        }
        private string imageKey;

        public string[] Metadata
        {
            get
            {
                return metadata;
            }
        }
        private string[] metadata;
    }
}
