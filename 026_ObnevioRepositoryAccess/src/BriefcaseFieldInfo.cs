using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a Field that is inside a Briefcase.
    /// </summary>
    /// <remarks>
    /// This class inherits from <see cref="FieldInfo"/> and adds information about how the
    /// field should be handled when the Briefcase is imported.
    /// </remarks>
    [Serializable()]
    public class BriefcaseFieldInfo : FieldInfo, ISerializable
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the Field that this field should match in the destination system.
        /// </summary>
        /// <value>The Field that is used to match.</value>
        /// <remarks>
        /// This only has meaning if <see cref="MatchStrategy"/> is set to <see cref="BriefcaseFieldMatchStrategy.Match"/>.
        /// </remarks>
        public FieldInfo MatchField { get; set; }

        /// <summary>
        /// Gets or sets the strategy to use when importing this field.
        /// </summary>
        /// <value>The strategy to use when importing this field.</value>
        public BriefcaseFieldMatchStrategy MatchStrategy
        {
            get { return match; }
            set { match = value; }
        }

        /// <summary>
        /// Gets the Fields that the current field can be mapped to.
        /// </summary>
        /// <value>A list of <see cref="FieldInfo.Id"/>.</value>
        /// <remarks>
        /// This only has meaning if <see cref="MatchStrategy"/> is set to <see cref="BriefcaseFieldMatchStrategy.Match"/>.
        /// </remarks>
        public ICollection<int> ValidMatches
        {
            get { return validMatches; }
        }

        /// <summary>
        /// Gets the ID of the briefcase containing this field.
        /// </summary>
        /// <value>The ID of the briefcase that this field belongs to.</value>
        public int BriefcaseId
        {
            get { return briefcaseId; }
        }

        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        /// <value>The name of the field.</value>
        /// <remarks>
        /// If you set the name, then <see cref="MatchStrategy"/> is automatically
        /// set to <see cref="BriefcaseFieldMatchStrategy.Create"/>, unless the name is
        /// the same than what you are overwriting.
        /// </remarks>
        public override String Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");

                // Assigning the same name keeps the current strategy, so re-setting an unchanged
                // name does not undo a Match or IgnoreField choice.
                if (name != value)
                {
                    name = value;
                    // The field field is written directly rather than through MatchStrategy, so
                    // any override of that setter is not invoked here.
                    match = BriefcaseFieldMatchStrategy.Create;
                }
            }
        }
        #endregion

        #region Constructors
        private BriefcaseFieldMatchStrategy match = BriefcaseFieldMatchStrategy.Create;
        private List<int> validMatches = new List<int>();

        /// <summary>
        /// Sets the backing name directly so construction keeps the default Create strategy without
        /// running the Name setter's empty-name check.
        /// </summary>
        internal BriefcaseFieldInfo(string fieldName, ISession session)
            : base(session)
        {
            this.name = fieldName;
        }

        /// <summary>
        /// Constructor used by serialization to create instance.
        /// </summary>
        /// <param name="info">The object that holds the serialized data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected BriefcaseFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys read here must stay identical to those written in GetObjectData, or
            // deserialization throws SerializationException.
            match = (BriefcaseFieldMatchStrategy)info.GetValue("match", typeof(BriefcaseFieldMatchStrategy));
            validMatches = (List<int>)info.GetValue("validMatches", typeof(List<int>));
            MatchField = (FieldInfo)info.GetValue("MatchField", typeof(FieldInfo));
        }

        /// <summary>
        /// Serialized data of this object for serialization.
        /// </summary>
        /// <param name="info">The object into which data about this instance is serialized.</param>
        /// <param name="context">The destination for this serialization.</param>
        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("match", match);
            info.AddValue("validMatches", validMatches);
            info.AddValue("MatchField", MatchField);
        }
        #endregion

        /// <summary>
        /// Parsing more properties in field schema.
        /// </summary>
        /// <param name="reader">Field reader</param>
        protected override void ParseMoreProperties(System.Xml.XmlReader reader)
        {
            MethodTracer mt = MethodTracer.GetMethodTracer();
            mt.TraceMethod();

            if (reader.LocalName == "defaultmapping")
            {
                FieldInfo matchField = null;
                // GetPropMapping leaves match unchanged when the action attribute is missing, and
                // then returns 0, so the else branch forces Create only if match is Match.
                int id = GetPropMapping(reader, ref match);
                if (id > 0)
                {
                    matchField = Field.GetInfo(id, (ISession) Session);
                    this.MatchField = matchField;
                }
                else if (match == BriefcaseFieldMatchStrategy.Match)
                {
                    // A Match strategy with an id of 0 or less, including an explicit realid of 0
                    // or a missing realid, has no target and falls back to Create;
                    // MatchField keeps its earlier value.
                    match = BriefcaseFieldMatchStrategy.Create;
                }
            }
            else if (reader.LocalName == "matchingprops")
            {
                // Clearing first means a second matchingprops element replaces rather than extends
                // the earlier list, and an empty element leaves the list empty.
                validMatches.Clear();
                if (reader.IsEmptyElement == false)
                {
                    // The loop starts on the matchingprops start element itself, which is neither
                    // a cr: element nor the matching end element, so Skip consumes the whole
                    // subtree unless the reader is first moved inside; the flow relies on that
                    // first node falling through to the end-element test or being read past.
                    while (reader.EOF == false)
                    {
                        if (reader.NodeType == XmlNodeType.Element
                            && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                        {
                            if (reader.LocalName == "prop")
                            {// read prop element
                                string idString = reader.GetAttribute("id");
                                if (string.IsNullOrEmpty(idString) == false)
                                {
                                    // A non-numeric or out-of-range id throws FormatException or
                                    // OverflowException and aborts parsing; duplicate ids are
                                    // added again, and an empty or missing id is skipped.
                                    int id = int.Parse(idString, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                                    validMatches.Add(id);
                                }
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement
                            && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                            && reader.LocalName == "matchingprops")
                        {
                            break; // end element matchingprops, break while loop
                        }
                        else
                        {
                            // Skip advances past the current node (and its subtree for a non-empty
                            // element) on its own, so continue avoids the extra Read below that
                            // would drop the following node.
                            reader.Skip(); // otherwise keep reading
                            continue;
                        }
                        // Only cr: elements fall through to here; Read steps into or past them so
                        // nested prop elements under a cr: wrapper are still visited.
                        reader.Read();
                    }// end while
                }
            }
        }

        /// <summary>
        /// Reads the action and realid attributes of a defaultmapping element; returns the realid
        /// and stores the strategy through the ref parameter only when action is present.
        /// </summary>
        internal static int GetPropMapping(XmlReader reader, ref BriefcaseFieldMatchStrategy matchStrategy)
        {
            MethodTracer mt = MethodTracer.GetMethodTracer();
            mt.TraceMethod();

            string action = reader.GetAttribute("action");
            // Returning before the strategy assignment leaves the caller's ref value untouched.
            if (string.IsNullOrEmpty(action)) return 0;

            // A missing realid counts as 0; with InvariantCulture, "12" parses to 12 regardless of
            // the thread culture, and a sign such as "-3" is accepted.
            int realId = int.Parse(reader.GetAttribute("realid") ?? "0", System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
            matchStrategy = StringToStrategy(action);

            return realId;
        }

        internal static int GetPsetMapping(XmlReader reader, ref BriefcaseTemplateMatchStrategy matchStrategy)
        {
            MethodTracer mt = MethodTracer.GetMethodTracer();
            mt.TraceMethod();

            string action = reader.GetAttribute("action");
            if (string.IsNullOrEmpty(action)) return 0;

            int realId = int.Parse(reader.GetAttribute("realid") ?? "0", System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
            matchStrategy = StringToTemplateStrategy(action);

            return realId;
        }

        internal static BriefcaseFieldMatchStrategy StringToStrategy(string action)
        {
            if (String.Equals("createprop", action, System.StringComparison.OrdinalIgnoreCase))
            {
                return BriefcaseFieldMatchStrategy.Create;
            }
            else if (String.Equals("ignoreprop", action, System.StringComparison.OrdinalIgnoreCase))
            {
                return BriefcaseFieldMatchStrategy.IgnoreField;
            }
            else if (String.Equals("match", action, System.StringComparison.OrdinalIgnoreCase))
            {
                return BriefcaseFieldMatchStrategy.Match;
            }
            else if (String.Equals("followpropset", action, System.StringComparison.OrdinalIgnoreCase))
            {
                return BriefcaseFieldMatchStrategy.FollowTemplate;
            }

            // Unknown action strings, matched case-insensitively above, fall back to IgnoreField
            // rather than throwing.
            return BriefcaseFieldMatchStrategy.IgnoreField;
        }

        internal static BriefcaseTemplateMatchStrategy StringToTemplateStrategy(string action)
        {
            if (String.Equals("createprop", action, System.StringComparison.OrdinalIgnoreCase))
            {
                return BriefcaseTemplateMatchStrategy.Create;
            }
            else if (String.Equals("ignoredoc", action, System.StringComparison.OrdinalIgnoreCase))
            {
                return BriefcaseTemplateMatchStrategy.IgnoreEntry;
            }
            else if (String.Equals("ignoreallfielddata", action, System.StringComparison.OrdinalIgnoreCase))
            {
                return BriefcaseTemplateMatchStrategy.IgnoreAllFieldData;
            }
            else if (String.Equals("match", action, System.StringComparison.OrdinalIgnoreCase))
            {
                return BriefcaseTemplateMatchStrategy.Match;
            }

            // Unknown action strings fall back to IgnoreAllFieldData; "ignoreprop" and
            // "followpropset" are not recognised here.
            return BriefcaseTemplateMatchStrategy.IgnoreAllFieldData;
        }
    }
}
