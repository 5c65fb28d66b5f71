using System;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Used to cache the token info in tree view.
    /// </summary>
    public class TokenInfo //published class
    {
        /// <summary>
        /// Gets or sets token name to display.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets or sets token display name.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets or sets ObnevioToken instance.
        /// </summary>
        public ObnevioToken Token { get; private set; }

        /// <summary>
        /// Initializes a new instance of the TokenInfo class using the specified information.
        /// </summary>
        /// <param name="name">The token name.</param>
        /// <param name="displayName">The token display name.</param>
        /// <param name="token">The instance of ObnevioToken.</param>
        public TokenInfo(string name, string displayName, ObnevioToken token)
        {
            // Holds only the values passed in; the Name and DisplayName here are independent of
            // Token's own.
            this.Name = name;
            this.DisplayName = displayName;
            this.Token = token;
        }
    }

    /// <summary>
    /// Represents the token type.
    /// </summary>
    [Flags]
    public enum ObnevioTokenType //published enum
    {
        /// <summary>
        /// The default variant type.
        /// </summary>
        Variant = 0x0,
        /// <summary>
        /// The date type.
        /// </summary>
        Date = 0x1,
        /// <summary>
        /// The time type.
        /// </summary>
        Time = 0x2,
        /// <summary>
        /// The datetime type.
        /// </summary>
        DateTime = 0x4,
        /// <summary>
        /// The numeric type.
        /// </summary>
        Numeric = 0x8,
        /// <summary>
        /// The string type.
        /// </summary>
        String = 0x10,
        /// <summary>
        /// The boolean type.
        /// </summary>
        Boolean = 0x20,
        /// <summary>
        /// The longNumeric type.
        /// </summary>
        LongNumeric = 0x40,

        /// <summary>
        /// MultiValued.
        /// </summary>
        MultiValued = 0x10000,
        // Names the field editors use.
        Multivalue = MultiValued,
        Number = Numeric,
        /// <summary>
        /// A literal value that fits every field.
        /// </summary>
        Literal = 0x80,
        /// <summary>
        /// A sequence number.
        /// </summary>
        Sequence = 0x100,
        /// <summary>
        /// The step of a sequence.
        /// </summary>
        SequenceStep = 0x200,
        // Names the Office plug-in's token service uses.
        StringToken = String,
        IntegerToken = Numeric,
        DateTimeToken = DateTime,
        TimeToken = Time,
        OptionalTimeToken = DateTime,
        Default = Variant,
        /// <summary>
        /// A token that reads a field of the entry.
        /// </summary>
        Field = 0x400
    }

    /// <summary>
    /// The ObnevioToken class represents a token.
    /// </summary>
    public class ObnevioToken //published class
    {
        /// <summary>
        /// Gets or sets token name to display.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets token type.
        /// </summary>
        public ObnevioTokenType Type { get; set; }

        /// <summary>
        /// Gets or sets token parent if it has.
        /// Only used for field value token.
        /// </summary>
        public string Parent { get; set; }

        /// <summary>
        /// Gets or sets display name of token.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Initializes a new instance of the ObnevioToken class.
        /// </summary>
        public ObnevioToken(string name, ObnevioTokenType type) : this(name, name, type, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ObnevioToken class.
        /// </summary>
        public ObnevioToken(string name, string displayName, ObnevioTokenType type) : this(name, displayName, type, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ObnevioToken class.
        /// </summary>
        public ObnevioToken(string name, ObnevioTokenType type, string parent) : this(name, name, type, parent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ObnevioToken class.
        /// </summary>
        public ObnevioToken(string name, string displayName, ObnevioTokenType type, string parent)
        {
            // The shorter constructors pass name as displayName and null as parent.
            this.Name = name;
            this.DisplayName = displayName;
            this.Type = type;
            this.Parent = parent;
        }
    }
}
