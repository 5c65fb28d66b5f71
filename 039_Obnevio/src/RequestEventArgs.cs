namespace Obnevio
{
    /// <summary>
    /// Provides the base class for classes containing event data for event requests.
    /// </summary>
    /// <typeparam name="T">The typed data to request</typeparam>
    public class RequestEventArgs<T> : HandledEventArgs<T>
    {
        /// <summary>
        /// User-defined data sent with the event.  Can be set by the constructor.
        /// </summary>
        private object userData;

        /// <summary>
        /// Initializes a new instance of the RequestEventArgs class with the default value.
        /// </summary>
        public RequestEventArgs() : base(default(T))
        {
            // Handled is already false by default; it is set explicitly so a new request starts
            // unanswered.
            this.Handled = false;
        }

        /// <summary>
        /// Initializes a new instance of the RequestEventArgs class with the given value.
        /// </summary>
        /// <param name="defaultValue">value to be used as the default</param>
        public RequestEventArgs(T defaultValue) : base(defaultValue)
        {
            this.Handled = false;
        }

        /// <summary>
        /// Initializes a new instance of the RequestEventArgs class with the given default value and user data.
        /// </summary>
        /// <param name="defaultValue">value to be used as the default</param>
        /// <param name="userData">userdata that is to be passed with this event</param>
        public RequestEventArgs(T defaultValue, object userData) : this(defaultValue)
        {
            // Chains through this(defaultValue), so Handled starts false here as well.
            this.userData = userData;
        }

        /// <summary>
        /// Gets or sets the requested data object or structure that is used when handling the request event.
        /// </summary>
        public virtual T Value
        {
            get
            {
                return base.Value;
            }

            set
            {
                // The base setter is protected; this property is what makes the value writable to
                // handlers.
                base.Value = value;
                // Any assignment, even of an unchanged value, marks the request handled. A caller
                // holding only a HandledEventArgs<T> reference sees the base property, which has
                // no public setter.
                this.Handled = true;
            }
        }

        /// <summary>
        /// Gets user-defined data that was passed with the event.
        /// </summary>
        public virtual object UserData
        {
            get
            {
                return this.userData;
            }
        }
    }

    /// <summary>
    /// Provides the base class for classes containing event data for event requests.
    /// </summary>
    /// <typeparam name="T">The typed data to request</typeparam>
    /// <typeparam name="Y">The typed user data to have</typeparam>
    public class RequestEventArgs<T, Y> : HandledEventArgs<T>
    {
        /// <summary>
        /// The userdata received from the event.
        /// </summary>
        private Y userData;

        /// <summary>
        /// Initializes a new instance of the RequestEventArgs class with the default value.
        /// </summary>
        public RequestEventArgs() : base(default(T))
        {
            this.Handled = false;
        }

        /// <summary>
        /// Initializes a new instance of the RequestEventArgs class with the given value.
        /// </summary>
        /// <param name="defaultValue">value to be used as the default</param>
        public RequestEventArgs(T defaultValue) : base(defaultValue)
        {
            this.Handled = false;
        }

        /// <summary>
        /// Initializes a new instance of the RequestEventArgs class with the given default value and user data.
        /// </summary>
        /// <param name="defaultValue">value to be used as the default</param>
        /// <param name="userData">userdata that is to be passed with this event</param>
        public RequestEventArgs(T defaultValue, Y userData) : this(defaultValue)
        {
            this.userData = userData;
        }

        /// <summary>
        /// Gets or sets the requested data object or structure that is used when handling the request event.
        /// </summary>
        public virtual T Value
        {
            get
            {
                return base.Value;
            }

            set
            {
                base.Value = value;
                // Same rule as the single-type version: assigning Value answers the request.
                this.Handled = true;
            }
        }

        /// <summary>
        /// Gets user-defined data that was passed with the event.
        /// </summary>
        public virtual Y UserData
        {
            get
            {
                return this.userData;
            }
        }
    }
}
