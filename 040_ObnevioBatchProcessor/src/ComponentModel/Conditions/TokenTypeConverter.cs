/*
 * Builds the closed, sorted list of token choices for a property and renders a chosen one as text.
 * When a current Session exists, tokens are looked up for the edited item through that session.
 * Otherwise they come from the edited item itself, if it exposes ISupportTokens, so the list still
 * works outside a session.
 */
using System;
using System.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public class TokenTypeConverter : TypeConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var tokens = new System.Collections.Generic.List<TokenConditionDefinition>();
            // This is null when the edited object is not an ISessionItem; in the session branch
            // that null is still passed to GetItemAvailableTokens.
            var contextSessionItem = context.Instance as ISessionItem;
            if (BPManager.Instance.CurrentSession is Session session)
            {
                var availableTokens = session.GetItemAvailableTokens(contextSessionItem);
                if (availableTokens != null)
                {
                    foreach (Token tok in availableTokens)
                    {
                        tokens.Add(new TokenConditionDefinition(tok.Name, TokenParser.CreateToken(tok.Name), tok.Type, tok.Category));
                    }
                }
            }
            else
            {
                // If not within a particular sesssion, maybe still using this via a design.
                if (contextSessionItem is ISupportTokens supportTokens)
                {
                    // The type pattern also rejects a null result, so a missing token set yields
                    // an empty list.
                    if (supportTokens.GetTokens() is System.Collections.Generic.IEnumerable<Token> availableTokens)
                    {
                        foreach (Token tok in availableTokens)
                        {
                            tokens.Add(new TokenConditionDefinition(tok.Name, TokenParser.CreateToken(tok.Name), tok.Type, tok.Category));
                        }
                    }
                }
            }

            // Sorting uses TokenConditionDefinition's own comparison, so the order does not depend
            // on which source supplied the tokens.
            tokens.Sort();
            return new StandardValuesCollection(tokens);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is TokenConditionDefinition tcd)
                {
                    string result = tcd.ToString();
                    // Without a descriptor context the leading Field. prefix is dropped, so
                    // Field.Amount becomes Amount; with a context the full text is kept.
                    if (result.StartsWith("Field.") && context == null)
                    {
                        result = result.Substring("Field.".Length);
                    }

                    return result;
                }
                else
                {
                    return string.Empty;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
