/*
 * Supplies a property grid with a closed list of token choices and turns a chosen choice back into
 * text. GetStandardValues wraps each token that the edited object exposes through ISupportTokens
 * in a TokenConditionDefinition, keeping the order GetTokens returns. The Supported and Exclusive
 * overrides both return true, so the list is offered and only its entries are accepted.
 */
using System;
using System.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public class IdentificationConditionTypeConverter : TypeConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var tokens = new System.Collections.Generic.List<TokenConditionDefinition>();
            // When the edited object does not expose tokens, the collection comes back empty
            // rather than failing.
            if (context.Instance is ISupportTokens supportTokens)
            {
                foreach (Token token in supportTokens.GetTokens())
                {
                    tokens.Add(new TokenConditionDefinition(token.Name,
                                                        TokenParser.CreateToken(token.Name),
                                                        token.Type,
                                                        token.Category));
                }
            }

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
                TokenConditionDefinition tcd = (TokenConditionDefinition)value;
                // A null value becomes an empty string; other destination types fall through to
                // the base converter.
                if (tcd != null)
                {
                    return tcd.ToString();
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
