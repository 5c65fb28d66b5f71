/*
 * Event data that pairs an added row's value with the item control holding it, built by
 * OnItemAdded for the ItemAddedEx event.
 */
namespace Obnevio.UI
{
    using System;

    public class AddedItemEventArgs<R> : System.EventArgs
        where R : class
    {
        private R item;
        private MultivaluedItemBase<R> control;

        /// <summary>
        /// With this constructor both Item and Control stay null.
        /// </summary>
        public AddedItemEventArgs()
            : base()
        {
        }

        public AddedItemEventArgs(R item, MultivaluedItemBase<R> control)
        {
            this.item = item;
            this.control = control;
        }

        public R Item => this.item;

        public MultivaluedItemBase<R> Control => this.control;
    }
}
