using System;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides parameters and conditions for form logic queries.
    /// </summary>
    /// <remarks>
    /// See <see cref="FormLogicRuleInfo.GetQueries">GetQueries Method</see>, <see cref="FormLogicRuleInfo.SetQueries">SetQueries Method</see> and <see cref="FormLogicRuleInfo.Add(FormLogicQuery)">Add Method</see>.
    /// </remarks>
    public struct FormLogicQuery
    {
        #region Public properties

        /// <summary>
        /// Gets or sets the query expression that will be evaluated against the repository, if the condition resolves to true.
        /// </summary>
        /// <value>The query expression. See the LF Query Language for information about syntax.</value>
        /// <remarks>
        /// <para>
        /// The query expression may reference form field values by embedding {FIELDNAME} into the expression.
        /// FIELDNAME will be interpolated at run-time based on the value of that field in the current form.
        /// </para>
        /// <para>
        /// If the form has a field with no value in an embedded {FIELDNAME}, then the query returns an empty result set.
        /// If the field with no value has Default Value Rule set but the value is still not updated, query also returns empty result set.
        /// </para>
        /// <para>
        /// To prevent empty results, you can use the <see cref="ValueRequired">ValueRequired Property</see>.
        /// If <see cref="FormLogicQuery.ValueRequired">ValueRequired</see> is true, the whole query fails if the input contains a
        /// field without values.  This will prevent the rule writer from finding all elements, but ensures that, if the list
        /// is returned, it contains elements and not simply arbitrary filler.  Use <see cref="ValueRequired">ValueRequired</see> if
        /// inputs may be empty and you don&apos;t want to burden your users with proof-reading corner cases.
        /// </para>
        /// </remarks>
        /// <example>
        /// Suppose a form has three fields:  FIELD1, and FIELD2, and FIELD3 where FIELD3 has a Default Value Rule.
        /// <code>
        /// SELECT TemplateName WHERE Name SOUNDEX &apos;{FIELD1}&apos;
        /// </code>
        /// will search the current form for fields with those names and return the corresponding values in tags like {FIELD1} or {FIELD2}.
        /// </example>
        public String Query { get; set; }

        /// <summary>
        /// Gets or sets the conditions for the query.
        /// </summary>
        /// <value>
        /// The condition for the query. Valid values are &quot;&quot; (empty string), or &quot;&amp;&amp;&quot; and &quot;||&quot; to indicate the union or intersection of conditions.
        /// &quot;&quot; (empty string), &quot;&amp;&amp;&quot;, or &quot;||&quot; are named None, And and Or respectively.
        /// Conditions are a mechanism for controlling more than one query.
        /// </value>
        /// <remarks>
        /// None indicates that more than one query is not allowed.
        /// Use this condition with queries that use dependent lists, or syntax like: &quot;WHERE TemplateID {FIELD1};TemplateName SOUNDEX &apos;{FIELD1}&apos;&quot;.
        /// And indicates set intersection;  or reject queries that don't return row results.
        /// Or indicates set unification;  or accept queries that don't return rows.
        /// </remarks>
        /// <example>
        /// <para>If FIELD1 = &quot;1&quot; and FIELD2 = &quot;Chicago&quot;, the query &quot;SELECT TemplateName ON Loc &apos;{FIELD1}&apos; WHERE TemplateName SOUNDEX &apos;{FIELD2}&apos;&quot; with a condition of &quot;&amp;&amp;&quot; would be evaluated as &quot;SELECT TemplateName ON Loc &apos;1&apos; WHERE TemplateName SOUNDEX &apos;Chicago&apos;&quot;.</para>
        /// <para>For subsequent queries, the parameter values won't change,  but if more than one query were passed to the service, they would be evaluated in the same fashion.</para>
        /// </example>
        public String Condition { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether lack of values is considered an error.
        /// </summary>
        /// <value>
        /// If true, a query fails (regardless of its own evaluation) if a dependency doesn't have a value in the form being
        /// validated.  This will prevent the rule writer from finding all elements, but ensures that, if the list
        /// is returned, it contains elements and not simply arbitrary filler.  Use <see cref="ValueRequired">ValueRequired</see> if
        /// inputs may be empty and you don't want to burden your users with proof-reading corner cases.
        /// </value>
        public Boolean ValueRequired { get; set; }

        #endregion

        #region Internal

        #region Methods

        /// <summary>
        /// Expects the reader on a form_logic_query element. It scans until that element's end tag
        /// or EOF, filling the properties it recognises.
        /// </summary>
        internal static FormLogicQuery FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            FormLogicQuery retVal;
            retVal = new FormLogicQuery();
            // An empty element has no end tag, so scanning would run past it into sibling content.
            // It yields a query with all defaults.
            if (!reader.IsEmptyElement)
            {
                while (!reader.EOF)
                {
                    // Exit Element
                    if (reader.LocalName == "form_logic_query" && reader.NodeType == XmlNodeType.EndElement &&
                        reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                    {
                        // The reader is left on the end tag, and the caller advances past it.
                        break;
                    }
                    if (reader.NodeType == XmlNodeType.Element &&
                        reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                    {
                        if (reader.LocalName == "query_text")
                        {
                            // ReadString moves the reader to the end of the text, and the Read
                            // below then steps past it. Unknown child elements are skipped one
                            // node at a time.
                            retVal.Query = reader.ReadString();
                        }
                        else if (reader.LocalName == "query_condition")
                        {
                            retVal.Condition = reader.ReadString();
                        }
                        else if (reader.LocalName == "value_required")
                        {
                            // Only the exact text "1" means true. Values such as "true" or "0"
                            // give false.
                            retVal.ValueRequired = (reader.ReadString().Equals("1"));
                        }
                    }
                    reader.Read();
                }
            }

            return retVal;
        }

        #endregion

        #endregion
    }
}
