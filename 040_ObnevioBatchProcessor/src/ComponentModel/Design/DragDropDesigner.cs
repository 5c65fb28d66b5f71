using System;
using System.ComponentModel;
using System.Reflection;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Abstract class for designers that handle drag and drop operations.
    /// </summary>
    public abstract class DragDropDesigner
    {
        /// <summary>
        /// The assembly qualified name of this class is the key of the project data store that
        /// caches designer types per item type.
        /// </summary>
        private static readonly string DESIGNER_TYPE_CACHE_KEY = typeof(DragDropDesigner).AssemblyQualifiedName;

        /// <summary>
        /// Only designer types whose simple Name appears here are ever instantiated; the check uses
        /// Name only, without namespace or assembly.
        /// </summary>
        private static IDataStore designerTypeCache;

        private static ListBase<string> dragDropWhitelist = new ListBase<string>
        {
            "ConfigurationItemDragDropDesigner",
                  "ClassManagerDragDropDesigner",
                  "DocumentClassDragDropDesigner",
                "ProcessListDragDropDesigner",
                "ProcessDragDropDesigner",
                  "ProcessListDragDropDesigner",
                  "ProcessItemDragDropDesigner",
              "DragDropDesigner",
              "QFEndIdentificationsDragDropDesigner",
        };


        /// <summary>
        /// Held weakly so the designer does not keep the dragged item alive; DragDropItem returns
        /// null once it has been collected.
        /// </summary>
        private WeakReference dragDropItem;

        public abstract void HandleDragDrop(object draggedItem, bool copyItem);

        public virtual bool AllowDrag
        {
            get { return false; }
        }

        protected virtual object DragDropItem
        {
            get { return (dragDropItem != null && dragDropItem.IsAlive ? dragDropItem.Target : null);  }
        }

        /// <summary>
        /// Creates the appropriate DragDropDesigner type used to design and drag/drop any particularly type. 
        /// </summary>
        /// <param name="dragDropItem"></param>
        /// <returns>The DragDropDesigner used for design and drag/drop that particular type.</returns>
        public static DragDropDesigner CreateItemDesigner(object dragDropItem)
        {
            if (dragDropItem == null)
            {
                return null;
            }

            Type dragDropItemType = dragDropItem.GetType();

            Type dragDropDesignerType = null;

            // The cache store is created on first use and then kept in the project.
            if (designerTypeCache == null)
            {
                designerTypeCache = new GenericDataStore(DESIGNER_TYPE_CACHE_KEY);
            }
            IDataStore store = designerTypeCache;
            if(store != null && store.ContainsData(dragDropItemType.AssemblyQualifiedName))
            {
                dragDropDesignerType = store[dragDropItemType.AssemblyQualifiedName] as Type;
            }

            // On a cache miss, the first DesignerAttribute whose base type derives from
            // DragDropDesigner and whose designer type resolves is used.
            if(dragDropDesignerType == null)
            {
                Type dragDropBaseType = typeof(DragDropDesigner);
                foreach (DesignerAttribute di in AttributeHelper.GetAttributes<DesignerAttribute>(dragDropItem))
                {
                    Type baseType = TypeGetter.GetType(di.DesignerBaseTypeName);

                    if (baseType != null && dragDropBaseType.IsAssignableFrom(baseType))
                    {
                        dragDropDesignerType = TypeGetter.GetType(di.DesignerTypeName);
                    }

                    if (dragDropDesignerType != null)
                    {
                        //found the designer
                        break;
                    }
                }
                // A failed lookup is not cached, so the attribute search repeats for that item
                // type on every call.
                if (dragDropDesignerType == null)
                {
                    return null;
                }
                store[dragDropItemType.AssemblyQualifiedName] = dragDropDesignerType;
            }


            //Found the type, check whitelist
            Type safeType = ReturnValidTypeOrNull(dragDropDesignerType);
            if (safeType != null)
            {
                // The designer type needs a public parameterless constructor; Initialize runs
                // before the designer is returned.
                DragDropDesigner dragDropDesigner = (DragDropDesigner)Activator.CreateInstance(safeType);
                dragDropDesigner.Initialize(dragDropItem);
                return dragDropDesigner;
            }
            return null;
        }

        /// <summary>
        /// Retrieves whether a drag and drop occurs on a drag and drop item.
        /// </summary>
        /// <param name="sourceItem">The item you are checking whether the drag and drop occurs on.</param>
        /// <returns>Whether the drag and drop occurs on the sourceItem</returns>
        public virtual bool AllowDragDrop(object sourceItem)
        {
            return false;
        }

        public virtual void HandleDragCancelled(object draggedItem)
        {
        }

        /// <summary>
        /// Called when the designer is initialized.
        /// </summary>
        /// <param name="dragDropItem">The item being drag and dropped.</param>
        protected virtual void OnInitialize(object dragDropItem)
        {
        }

        private void Initialize(object dragDropItem)
        {
            this.dragDropItem = new WeakReference(dragDropItem);
            this.OnInitialize(dragDropItem);
        }

        private static Type ReturnValidTypeOrNull(Type typeToCheck)
        {
            if ( dragDropWhitelist.Contains(typeToCheck.Name))
            {
                return typeToCheck;
            }
            return null;
        }
    }
}
