using System;
using Obnevio;
using System.Drawing;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Provides data for the <see cref="ZoneCollection.ZoneChanged"/> event.
    /// </summary>
    public class ZoneChangedEventArgs : PairEventArgs<ZoneChangedType, Zone>
    {
        /// <summary>
        /// Only one of oldName and oldRegion is set, chosen by the change type; the other keeps its
        /// default (null or an empty rectangle).
        /// </summary>
        string oldName;
        Rectangle oldRegion;
        /// <summary>
        /// Initializes a new instance of 
        /// the <see cref="ZoneChangedEventArgs"/> class 
        /// using the specifed type of zone name change, zone, and old name.
        /// </summary>
        /// <param name="type">The type of zone name change.</param>
        /// <param name="zone">The zone that has changed.</param>
        /// <param name="oldValue">This could be an old name string or an old zone region. 
        /// This is dependent upon the specified type parameter of the constructor being either
        /// <see cref="ZoneChangedType.Name"/> or <see cref="ZoneChangedType.Region"/> value.</param>
        public ZoneChangedEventArgs(ZoneChangedType type, Zone zone, Object oldValue) : base(type, zone)
        {
            // Any other change type stores nothing, so both old values stay at their defaults; a
            // wrong oldValue type for Name or Region throws InvalidCastException here.
            if (type == ZoneChangedType.Name)
                oldName = (string)oldValue;
            else if (type == ZoneChangedType.Region)
            {
                // Unboxing needs a boxed Rectangle; a null oldValue with the Region type throws.
                oldRegion = (Rectangle)oldValue;
            }
        }

        /// <summary>
        /// Gets the type of zone name change.
        /// </summary>
        public ZoneChangedType Type
        {
            get { return First; }
        }
        /// <summary>
        /// Gets the zone that has changed.
        /// </summary>
        public Zone Zone
        {
            get { return Second; }
        }
        /// <summary>
        /// Gets the old name of the zone.
        /// Before getting the zone's old name, check the <see cref="Type"/> value
        /// to ensure the Type equals <see cref="ZoneChangedType.Name"/> value.
        /// </summary>
        public string OldName
        {
            get { return oldName; }
        }
        /// <summary>
        /// Gets the old region of the zone.
        /// Before getting the zone's old region, check the <see cref="Type"/> value
        /// to ensure the Type equals <see cref="ZoneChangedType.Region"/> value.
        /// </summary>
        public Rectangle OldRegion
        {
            get { return oldRegion; }
        }

    }

}
