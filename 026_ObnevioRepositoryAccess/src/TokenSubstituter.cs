/*
 * Expands placeholder tokens in text and writes each recognized token's value, formatted for a
 * given locale, in its place. It accepts two syntaxes: %(name:property;format) and the legacy
 * $name:property$. SubstituteTokens walks the input one character at a time through the ParseState
 * machine, collecting the token name, the optional property name and the optional format in
 * separate buffers, and calls ReplaceToken when a token closes. ReplaceToken takes the first
 * registered TokenDefinition whose name and syntax match, gets its value from a callback, a fixed
 * string or an ITokenSubstitutionContext, and formats it by the value's runtime type. Definitions
 * must be registered first through RegisterToken, RegisterTokens or RegisterSystemTokens.
 * GetDefaultContext returns a DefaultSubstitutionContext, which supplies system properties and
 * field values for one repository entry and its parent folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TimeOfDay = Obnevio.RepositoryAccess.Common.TimeOfDay;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Holds a session and an ordered list of TokenDefinitions. The list order decides which
    /// definition wins when several match the same name, because ReplaceToken stops at the first
    /// match.
    /// </summary>
    public sealed class TokenSubstituter : ICloneable, ITokenSubstituter
    {
        #region TokenSubstitutionContext class

        /// <summary>
        /// Context bound to one entry. It answers system-property and field requests from that
        /// entry, the entry's session and its parent folder, which is fetched on first need and
        /// then kept.
        /// </summary>
        private class DefaultSubstitutionContext : ITokenSubstitutionContext
        {
            private ISession session;
            private IEntryInfo entryInfo;
            /// <summary>
            /// Filled lazily by GetParentFolder and reused after the first non-null lookup, so
            /// repeated Parent* tokens in one substitution share it.
            /// </summary>
            private IFolderInfo folderInfo;

            public DefaultSubstitutionContext(IEntryInfo entry)
            {
                if (entry == null)
                    throw new ArgumentNullException("entry");
                // The session comes from the entry itself, so user name, user SID, the global
                // counter and field info are all read through the entry's own connection.
                this.session = entry.Session;
                this.entryInfo = entry;
            }

            /// <summary>
            /// An entry whose Id is 1 is used as its own parent folder. Any other entry asks for
            /// its parent folder instead.
            /// </summary>
            private IFolderInfo GetParentFolder()
            {
                if (this.folderInfo == null)
                {
                    // Find the parent from specified entry.
                    if (this.entryInfo.Id == 1)
                        this.folderInfo = (IFolderInfo)this.entryInfo;
                    else
                        this.folderInfo = this.entryInfo.GetParentFolder();
                }
                return this.folderInfo;
            }

            #region ITokenSubstitutionContext Members

            /// <summary>
            /// Maps a SystemProperty to a raw value. Formatting happens later in ReplaceToken, by
            /// the value's runtime type, and the clock values returned here are UTC until the
            /// locale converts them there.
            /// </summary>
            public object GetSystemProperty(SystemProperty systemProperty)
            {
                switch (systemProperty)
                {
                    // Date and DateTime return the same UtcNow value. ReplaceToken tells them
                    // apart by the token's SourceValue and picks a short-date or a short-date-time
                    // layout.
                    case SystemProperty.Date:
                        return DateTime.UtcNow;

                    case SystemProperty.Time:
                        // Builds a TimeOfDay from the UTC clock and drops the sub-second part, so
                        // ReplaceToken routes it to FormatTime. Example: 14:05:09.731 UTC becomes
                        // 14:05:09 before locale conversion.
                        DateTime now = DateTime.UtcNow;
                        return new TimeOfDay(now.Hour, now.Minute, now.Second);

                    case SystemProperty.DateTime:
                        return DateTime.UtcNow;

                    case SystemProperty.GCount:
                        // A new RepositoryOptions is built on each request, so every gcount token
                        // in one input reads CounterTokenValue through its own instance.
                        RepositoryOptions ro = new RepositoryOptions(this.session);
                        return ro.CounterTokenValue;

                    case SystemProperty.EntryId:
                        return this.entryInfo.Id;

                    case SystemProperty.EntryName:
                        return this.entryInfo.Name;

                    case SystemProperty.EntryUuid:
                        return this.entryInfo.Uuid;

                    // ParentId, ParentName and ParentUuid share the cached parent, so only the
                    // first of them triggers a folder lookup.
                    case SystemProperty.ParentId:
                        return this.GetParentFolder().Id;

                    case SystemProperty.ParentName:
                        return this.GetParentFolder().Name;

                    case SystemProperty.ParentUuid:
                        return this.GetParentFolder().Uuid;

                    case SystemProperty.UserName:
                        return this.session.UserName;

                    case SystemProperty.UserSid:
                        return this.session.LFUserIdentity.Value;
                }
                // Reached for any SystemProperty value that has no case above.
                throw new NotSupportedException("systemProperty");
            }

            /// <summary>
            /// Returns the field's metadata together with its data so that
            /// FieldValue.ToString(locale) can format it. objectType chooses whose field is read
            /// and is compared ignoring case, so "parent" and "Parent" both select the parent
            /// folder.
            /// </summary>
            public FieldValue GetFieldValue(string objectType, string fieldName)
            {
                // Field metadata is looked up by field name alone, before objectType is checked.
                // It is therefore the same whether the data is then read from the entry or from
                // its parent.
                FieldValue value = new FieldValue();

                // Get the field type information.
                FieldInfo fieldInfo = Field.GetInfo(fieldName, this.session);

                // Set the field's meta-data.
                value.DataType = fieldInfo.FieldType;
                value.Format = fieldInfo.Format;
                value.Currency = fieldInfo.Currency;
                value.FormatPattern = fieldInfo.FormatPattern;

                // Get the field's data.
                if (string.Compare(objectType, "PARENT", true) == 0)
                {
                    // Find the parent from specified entry.
                    value.Data = GetParentFolder().GetFieldValue(fieldName);
                }
                else if (string.Compare(objectType, "ENTRY", true) == 0)
                {
                    // Data is read from the entry itself only when the entry is not a shortcut. A
                    // shortcut raises NotSupportedException instead of having its fields read.
                    if (this.entryInfo.EntryType != EntryType.Shortcut)
                    {
                        value.Data = this.entryInfo.GetFieldValue(fieldName);
                    }
                    else
                    {
                        throw new NotSupportedException(objectType);
                    }
                }
                else
                {
                    // Any other objectType raises NotSupportedException. That includes null, which
                    // string.Compare ranks below every string.
                    throw new NotSupportedException(objectType);
                }

                return value;
            }

            #endregion ITokenSubstitutionContext Members
        } // DefaultSubstitutionContext

        #endregion TokenSubstitutionContext

        /// <summary>
        /// States of the character-by-character parser in SubstituteTokens. Both syntaxes share
        /// these states, and isLegacy decides which terminator closes a token (a second '$' or ')')
        /// and whether ';' starts a format.
        /// </summary>
        private enum ParseState
        {
            Normal,             // Parsing normal text between tokens
            Dollar,             // Found a dollar sign, check if we need to escape it.
            Percent,            // Found a percent sign, check if is a token.
            TokenName,          // Found a $ or %( sequence, parsing token name
            PropertyNameBegin,  // Waiting for a possible quote character
            PropertyName,       // Parsing a field name as specified by :property or :[property]
            PropertyNameQuote,  // Found a ']' in a quoted field name, check if it is escaped
            FormatBegin,        // Waiting for a possible opening quote for format string
            Format,             // Parsing a format string as specified by ;"format"
            FormatQuote,        // Parsing a possible escape character for quote in format string
        }

        /// <summary>
        /// Entry i is the system property served by row i of TokenNames. RegisterSystemTokens pairs
        /// them by index, so both arrays must keep the same order, and this array needs at least as
        /// many entries as TokenNames has rows.
        /// </summary>
        private static readonly SystemProperty[] TokenProperties = new SystemProperty[] {
            SystemProperty.Date, SystemProperty.Time, SystemProperty.DateTime, SystemProperty.GCount,
            SystemProperty.EntryId, SystemProperty.EntryName, SystemProperty.EntryUuid,
            SystemProperty.ParentId, SystemProperty.ParentName, SystemProperty.ParentUuid,
            SystemProperty.UserName, SystemProperty.UserSid
        };

        /// <summary>
        /// Column l of every TokenNames row, and of LocalizedParent, is registered under language
        /// TokenLanguages[l]. The empty first entry is the language-neutral column, which
        /// ReplaceToken falls back to when neither locale spelling matches.
        /// </summary>
        private static readonly string[] TokenLanguages = new string[] { "",
            "zh-Hans", "zh-Hant",
            "pt", "it", "fr", "es",
            "ar", "vi", "tr", "de"
        };

        /// <summary>
        /// One row per system property and one column per language. FindToken compares names
        /// ignoring case, so the casing here does not affect lookup.
        /// </summary>
        private static readonly string[][] TokenNames = new string[][] {
            new string[] { "date", "日期", "日期",
                "data", "data", "date", "fecha",
                "التاريخ", "ngày", "tarih", "datum" },
            new string[] { "time", "时间", "時間",
                "hora", "tempo", "heure", "hora",
                "الوقت", "giờ", "saat", "uhrzeit" },
            new string[] { "datetime", "日期时间", "日期時間",
                "datahora", "datatempo", "dateheure", "fechahora",
                "تاريخ التاريخ_والوقت", "ngày_giờ", "tarihsaat", "datum_uhrzeit" },
            new string[] { "gcount", "全局计数", "全域計數",
                "contagem_global", "conteggio_globale", "compte_global", "contador_global",
                "العدد_العام", "đếm_toàn_cục", "genelsayım", "repositoryzähler" },
            new string[] { "id", "ID", "ID",
                "id", "id", "id", "id",
                "المعرف", "id", "id", "id" },
            new string[] { "name", "名称", "名稱",
                "nome", "nome", "nom", "nombre",
                "الاسم", "tên", "ad", "entragsname" },
            new string[] { "uuid", "UUID", "UUID",
                "uuid", "uuid", "uuid", "uuid",
                "المعرف_العالمي_الفريد", "uuid", "uuid", "uuid" },
            new string[] { "parentid", "父ID", "父ID",
                "id_do_pai", "id_padre", "id_du_parent", "id_padre",
                "معرف_الأصل", "id_cha_mẹ", "üstklasörid", "übergeordnerte_id" },
            new string[] { "parentname", "父名称", "父名稱",
                "nome_do_pai", "nome_padre", "nom_du_parent", "nombre_padre",
                "إاسم_الأصل", "tên_cha_mẹ", "üstklasöradı", "übergeordneter_name" },
            new string[] { "parentuuid", "父UUID", "父UUID",
                "uuid_do_pai", "uuid_padre", "parentuuid", "uuid_padre",
                "معرف_الأصل_العالمي_الفري", "uuid_cha_mẹ", "üst_uuid", "übergeordnerte_uuid" },
            new string[] { "username", "用户名", "使用者名稱",
                "nome_de_usuário", "nome_utente", "nom_utilisateur", "nombre_de_usuario",
                "اسم_المستخدم", "tên_người_dùng", "kullanıcıadı", "benutzername" },
            new string[] { "usersid", "用户SID", "使用者SID",
                "sid_de_usuário", "sid_utente", "sid_utilisateur", "sid_de_usuario",
                "معرف_أمان_المستخدم", "sid_người_dùng", "kullanıcıgid", "benutzer_sid" }
        };

        /// <summary>
        /// Spellings of the parent-field token, indexed like TokenLanguages.
        /// </summary>
        private static readonly string[] LocalizedParent = new string[] {
            "parent", "父级", "父級",
            "pai", "padre", "parent", "padre",
            "الأصل", "cha_mẹ", "üstklasör", "übergeordnetes"
        };

        private ISession session;
        /// <summary>
        /// Definitions searched in registration order by ReplaceToken. Duplicates are allowed;
        /// whichever matches first is used.
        /// </summary>
        private List<TokenDefinition> tokens;

        // This property controls whether the resolved tokens will have
        // '$' and '%' escaped. This is useful when the output of token
        // resolution will be further processed.
        public bool WillEscapeOutput { get; set; }

        /// <summary>
        /// A new substituter knows no tokens. Until definitions are registered, every token is left
        /// in the output exactly as written.
        /// </summary>
        public TokenSubstituter(ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            this.session = session;
            this.tokens = new List<TokenDefinition>();
        }

        /// <summary>
        /// Copies the list but not the TokenDefinition objects in it. Registering tokens on the
        /// copy leaves the source's list unchanged, while the definitions themselves stay shared.
        /// </summary>
        public TokenSubstituter(TokenSubstituter source)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            this.WillEscapeOutput = source.WillEscapeOutput;
            this.session = source.session;
            this.tokens = new List<TokenDefinition>(source.tokens);
        }

        /// <summary>
        /// Checks that the entry is an existing, connected object before building a context,
        /// because the context reads the entry's session, parent and fields on demand.
        /// </summary>
        public static ITokenSubstitutionContext GetDefaultContext(IEntryInfo entryInfo)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryInfo == null)
                throw new ArgumentNullException("entryInfo");
            if (entryInfo.IsNew)
                throw new InvalidOperationException("New objects don't support this operation.");
            if (!entryInfo.IsConnected)
                throw new Obnevio.RepositoryAccess.NoConnectionException();
            return new DefaultSubstitutionContext(entryInfo);
        }

        public string SubstituteTokens(string input, ITokenSubstitutionContext context, ILfLocale locale)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            IList<KeyValuePair<string, int>> replacedTokens;
            // The list of replaced tokens is built anyway and then discarded.
            return this.SubstituteTokens(input, context, locale, out replacedTokens);
        }

        public void RegisterToken(TokenDefinition tokenDef)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (tokenDef == null)
                throw new ArgumentNullException("tokenDef");
            // Appended at the end, so the new definition loses to any earlier one that matches the
            // same name and syntax.
            this.tokens.Add(tokenDef);
        }

        /// <summary>
        /// Null items are skipped silently, while a null sequence throws. Items are added in
        /// enumeration order, which also becomes their lookup priority.
        /// </summary>
        public void RegisterTokens(IEnumerable<TokenDefinition> tokenDefs)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (tokenDefs == null)
                throw new ArgumentNullException("tokenDefs");
            foreach (TokenDefinition tokenDef in tokenDefs)
            {
                if (tokenDef != null)
                    this.tokens.Add(tokenDef);
            }
        }

        /// <summary>
        /// Returns the input string itself unless at least one token was replaced or an escape was
        /// collapsed; otherwise it returns the rebuilt text. replacedTokens receives, for each
        /// replaced token, its exact source text and its starting index. Example: "Hi %(name)!"
        /// yields the pair ("%(name)", 3).
        /// </summary>
        public string SubstituteTokens(string input, ITokenSubstitutionContext context, ILfLocale locale, out IList<KeyValuePair<string, int>> replacedTokens)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (input == null)
                throw new ArgumentNullException("input");
            if (context == null)
                throw new ArgumentNullException("context");
            if (locale == null)
                throw new ArgumentNullException("locale");

            // Initialize the output list.
            replacedTokens = new List<KeyValuePair<string, int>>();

            // Create buffers used to pass string between states.
            StringBuilder buffToken = new StringBuilder();
            StringBuilder buffPropName = new StringBuilder();
            StringBuilder buffFormat = new StringBuilder();

            // Create local variables to cross-reference state transitions.
            bool isLegacy = false;
            // Serves both the bracketed property name and a quoted format, telling the current
            // state whether a closing quote is pending.
            bool inPropertyQuote = false;
            // Set when a token is replaced, or when a doubled '$' or '%' is collapsed with
            // WillEscapeOutput off. If it stays false, the original input is returned.
            bool replaced = false;
            // Closing character expected for a quoted format, as returned by GetAntiQuote. '\0'
            // means the format is unquoted.
            char formatQuote = '\0';

            // Create variables relating to the output buffer.
            int tokenStart = 0;
            // Sized to the input, since output is often close to the input's length.
            StringBuilder buffer = new StringBuilder(input.Length);

            // Parse the string for tokens to replace.
            ParseState state = ParseState.Normal;
            // Trace of "$id$": the first '$' moves to Dollar; 'i' starts a legacy token with
            // tokenStart 0; 'd' joins the name; the final '$' calls ReplaceToken with the name
            // "id" and empty property and format.
            for (int i = 0; i < input.Length; ++i)
            {
                switch (state)
                {
                    // Plain characters are copied straight through. '$' and '%' are held back
                    // until the next character shows whether they are an escape, a token start or
                    // literal text.
                    case ParseState.Normal:
                        if (input[i] == '$')
                            state = ParseState.Dollar;
                        else if (input[i] == '%')
                            state = ParseState.Percent;
                        else
                            buffer.Append(input[i]);
                        break;

                    case ParseState.Dollar:
                        // If the character is a second $, this is escape sequence
                        if (input[i] == '$')
                        {
                            // With WillEscapeOutput set, the pair stays doubled and replaced is
                            // not set, so the escape survives for a later pass.
                            if (this.WillEscapeOutput == false)
                            {
                                replaced = true;
                                buffer.Append('$');
                            }
                            else
                            {
                                // Write out both $ and let your caller handle it
                                buffer.Append("$$");
                            }

                            state = ParseState.Normal;
                        }
                        else
                        {
                            // Start a new token
                            buffToken.Append(input[i]);
                            // A '$' followed by any other character starts a legacy token, and
                            // that character is already the first letter of the name. tokenStart
                            // points at the opening '$', so input from tokenStart to i is always
                            // the token's full source text, used both for replacedTokens and to
                            // copy an unrecognized token back verbatim.
                            tokenStart = i - 1;
                            buffPropName.Length = 0;
                            buffFormat.Length = 0;
                            // isLegacy fixes the syntax for the whole token: a legacy token closes
                            // on '$' and never has a format part.
                            isLegacy = true;
                            state = ParseState.TokenName;
                        }
                        break;

                    case ParseState.Percent:
                        // If the character is a second % this is escape sequence.
                        if (input[i] == '%')
                        {
                            if (this.WillEscapeOutput == false)
                            {
                                replaced = true;
                                buffer.Append('%');
                            }
                            else
                            {
                                // Write out both percents and let your caller handle it
                                buffer.Append("%%");
                            }

                            state = ParseState.Normal;
                        }
                        else if (input[i] == '(')
                        {
                            // Start a new token
                            tokenStart = i - 1;
                            // "%(" opens a modern token. The '(' is not part of the name, so the
                            // name buffer starts empty.
                            buffToken.Length = 0;
                            buffPropName.Length = 0;
                            buffFormat.Length = 0;
                            isLegacy = false;
                            state = ParseState.TokenName;
                        }
                        else
                        {
                            // A lone '%' is written together with the next character, and that
                            // character is not examined again. For example, in "%$" the '$' does
                            // not start a token.
                            buffer.Append('%');
                            buffer.Append(input[i]);
                            state = ParseState.Normal;
                        }
                        break;

                    // Collects the token name until ':' (a property name follows), ';' (a format
                    // follows, modern syntax only) or the closing character.
                    case ParseState.TokenName:
                        // If we encounter a colon, the field name is specified subsequently
                        if (input[i] == ':')
                        {
                            state = ParseState.PropertyNameBegin;
                        }
                        // If we encounter a semi-colon, the format is specified subsequently
                        // if we are not dealing with odd legacy syntax.
                        else if (input[i] == ';' && isLegacy == false)
                        {
                            state = ParseState.FormatBegin;
                        }
                        else if ((input[i] == '$' && isLegacy == true) ||
                            (input[i] == ')' && isLegacy == false))
                        {
                            if (buffPropName.Length != 0 || buffFormat.Length != 0)
                                throw new NotSupportedException();

                            // Example: "%(date)" arrives here with the name "date" and an empty
                            // property and format, so the date token is written in the locale's
                            // short-date layout.
                            if (this.ReplaceToken(locale, context, isLegacy, buffToken.ToString(), buffPropName.ToString(), buffFormat.ToString(), buffer))
                            {
                                replaced = true;
                                replacedTokens.Add(
                                    new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
                            }
                            else
                            {
                                // If the token wasn't recognized, put it back on the output
                                buffer.Append(input, tokenStart, i - tokenStart + 1);
                            }

                            state = ParseState.Normal;
                            // Clearing the name keeps the next token from inheriting this token's
                            // characters.
                            buffToken.Length = 0;
                        }
                        else
                        {
                            buffToken.Append(input[i]);
                        }
                        break;

                    // Entered right after ':'. Decides whether the property name is bracketed,
                    // empty or plain.
                    case ParseState.PropertyNameBegin:
                        // This shouldn't happen; we should have finished the field name
                        if (buffPropName.Length != 0)
                            throw new NotSupportedException();

                        // If the character is a [, this field name is quoted
                        if (input[i] == '[')
                        {
                            // Inside a bracketed name, ';', '$' and ')' are ordinary characters
                            // until the closing ']'. For example, "%(parent:[A;B])" asks for the
                            // field "A;B".
                            inPropertyQuote = true;
                            state = ParseState.PropertyName;
                        }
                        // If we encounter a semi-colon, the format is specified subsequently
                        // if we are not dealing with odd legacy syntax.
                        else if (input[i] == ';' && isLegacy == false)
                        {
                            state = ParseState.FormatBegin;
                        }
                        // This is the degenerate case where we've reached the end of the token
                        else if ((input[i] == '$' && isLegacy == true) ||
                            (input[i] == ')' && isLegacy == false))
                        {
                            if (buffPropName.Length != 0 || buffFormat.Length != 0)
                                throw new NotSupportedException();

                            if (this.ReplaceToken(locale, context, isLegacy, buffToken.ToString(), buffPropName.ToString(), buffFormat.ToString(), buffer))
                            {
                                replaced = true;
                                replacedTokens.Add(
                                    new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
                            }
                            else
                            {
                                // If the token wasn't recognized, put it back on the output
                                buffer.Append(input, tokenStart, i - tokenStart + 1);
                            }

                            state = ParseState.Normal;
                            buffToken.Length = 0;
                        }
                        // otherwise, just let the PropertyName state handle this char
                        else
                        {
                            // An unbracketed name starts with this character. The quote flag is
                            // cleared so that a previous token's value does not carry over.
                            inPropertyQuote = false;
                            buffPropName.Append(input[i]);
                            state = ParseState.PropertyName;
                        }
                        break;

                    // An unbracketed name ends at ';' (modern syntax) or at the terminator. Legacy
                    // names have no format, so in "$parent:A;B$" the ';' stays in the field name
                    // "A;B".
                    case ParseState.PropertyName:
                        // If 'inPropertyQuote', check if this char ends the quote
                        if (input[i] == ']' && inPropertyQuote == true)
                        {
                            state = ParseState.PropertyNameQuote;
                        }

                        // If we encounter a semi-colon, the format is specified subsequently
                        // if we are not dealing with odd legacy syntax.
                        else if (input[i] == ';' && isLegacy == false && inPropertyQuote == false)
                        {
                            state = ParseState.FormatBegin;
                        }
                        // This is the degenerate case where we've reached the end of the token
                        else if (inPropertyQuote == false &&
                            ((input[i] == '$' && isLegacy == true) ||
                            (input[i] == ')' && isLegacy == false)))
                        {
                            if (buffFormat.Length != 0)
                                throw new NotSupportedException();

                            if (this.ReplaceToken(locale, context, isLegacy, buffToken.ToString(), buffPropName.ToString(), buffFormat.ToString(), buffer))
                            {
                                replaced = true;
                                replacedTokens.Add(
                                    new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
                            }
                            else
                            {
                                // If the token wasn't recognized, put it back on the output
                                buffer.Append(input, tokenStart, i - tokenStart + 1);
                            }

                            state = ParseState.Normal;
                            buffToken.Length = 0;
                        }
                        // otherwise, just add to the buffer
                        else
                            buffPropName.Append(input[i]);
                        break;

                    // Entered after a ']' inside a bracketed name. A second ']' is an escaped
                    // bracket, so "[a]]b]" gives "a]b". A ';' or the terminator ends the name.
                    case ParseState.PropertyNameQuote:
                        // This shouldn't happen; we should have read a valid char
                        if (inPropertyQuote == false)
                            throw new NotSupportedException();

                        // If we encounter a quote, the quote is escaped
                        if (input[i] == ']')
                        {
                            buffPropName.Append(']');
                            state = ParseState.PropertyName;
                        }
                        else if (input[i] == ';' && isLegacy == false)
                        {
                            state = ParseState.FormatBegin;
                        }
                        // This is the degenerate case where we've reached the end of the token
                        else if ((input[i] == '$' && isLegacy == true) ||
                            (input[i] == ')' && isLegacy == false))
                        {
                            if (buffFormat.Length != 0)
                                throw new NotSupportedException();

                            if (this.ReplaceToken(locale, context, isLegacy, buffToken.ToString(), buffPropName.ToString(), buffFormat.ToString(), buffer))
                            {
                                replaced = true;
                                replacedTokens.Add(
                                    new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
                            }
                            else
                            {
                                // If the token wasn't recognized, put it back on the output
                                buffer.Append(input, tokenStart, i - tokenStart + 1);
                            }

                            state = ParseState.Normal;
                            buffToken.Length = 0;
                        }
                        else
                        {
                            if (buffFormat.Length != 0)
                                throw new NotSupportedException();

                            // Any other character after the closing ']' abandons the token. Its
                            // text, up to and including this character, is written literally. For
                            // example, "%(parent:[a]x)" is written as "%(parent:[a]x" and the ')'
                            // then passes through Normal.
                            buffer.Append(input, tokenStart, i - tokenStart + 1);
                            state = ParseState.Normal;
                        }
                        break;

                    // Entered after ';' in a modern token. A quote character opens a quoted
                    // format, ')' closes the token with an empty format, and anything else starts
                    // an unquoted format.
                    case ParseState.FormatBegin:
                        // This shouldn't happen; we should have finished the format
                        if (buffFormat.Length != 0 || isLegacy == true)
                            throw new NotSupportedException();

                        // If the character is start of a quote, this format string is quoted
                        if ((formatQuote = GetAntiQuote(input[i])) != '\0')
                        {
                            // For example, in %(date;"yyyy-MM-dd") the '"' sets formatQuote to
                            // '"'. An opening '[' would instead expect ']' as its closing
                            // character.
                            inPropertyQuote = true;
                            state = ParseState.Format;
                        }
                        // This is the degenerate case where we've reached the end of the token
                        else if (input[i] == ')')
                        {
                            if (this.ReplaceToken(locale, context, isLegacy, buffToken.ToString(), buffPropName.ToString(), buffFormat.ToString(), buffer))
                            {
                                replaced = true;
                                replacedTokens.Add(
                                    new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
                            }
                            else
                            {
                                // If the token wasn't recognized, put it back on the output
                                buffer.Append(input, tokenStart, i - tokenStart + 1);
                            }

                            state = ParseState.Normal;
                            buffToken.Length = 0;
                        }
                        // otherwise, just let the Format state handle this char
                        else
                        {
                            // An unquoted format such as "%(gcount;000)" keeps its first character
                            // here and continues in Format.
                            buffFormat.Append(input[i]);
                            inPropertyQuote = false;
                            state = ParseState.Format;
                        }
                        break;

                    // In both quoted and unquoted formats, a ')' closes the token at once, so a
                    // format cannot contain ')'. The quote only lets a doubled quote character
                    // stand for itself.
                    case ParseState.Format:
                        // This shouldn't happen; we should have finished the field name
                        //  or we are dealing with a legacy token
                        if (isLegacy == true || (inPropertyQuote == true) && formatQuote == '\0')
                            throw new NotSupportedException();

                        // If 'inPropertyQuote', check if this char ends the quote
                        if (inPropertyQuote && input[i] == formatQuote)
                        {
                            // A quote character may end the format or be the first half of an
                            // escaped pair; FormatQuote decides which.
                            state = ParseState.FormatQuote;
                        }
                        else if (input[i] == ')')
                        {
                            if (this.ReplaceToken(locale, context, isLegacy, buffToken.ToString(), buffPropName.ToString(), buffFormat.ToString(), buffer))
                            {
                                replaced = true;
                                replacedTokens.Add(
                                    new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
                            }
                            else
                            {
                                // If the token wasn't recognized, put it back on the output
                                buffer.Append(input, tokenStart, i - tokenStart + 1);
                            }

                            state = ParseState.Normal;
                            buffToken.Length = 0;
                        }
                        // otherwise, just add to the buffer
                        else
                            buffFormat.Append(input[i]);
                        break;

                    // Entered after a closing format quote. A doubled quote adds one literal
                    // quote, so ;"a""b" gives the format a"b. A ')' closes the token. Anything
                    // else abandons the token and writes its text literally, as in
                    // PropertyNameQuote.
                    case ParseState.FormatQuote:
                        // This shouldn't happen; we should be in a quoted format string
                        if (isLegacy == true || inPropertyQuote == false || formatQuote == '\0')
                            throw new NotSupportedException();

                        // If we encounter a quote, the quote is escaped
                        if (input[i] == formatQuote)
                        {
                            buffFormat.Append(formatQuote);
                            state = ParseState.Format;
                        }
                        else if (input[i] == ')')
                        {
                            if (this.ReplaceToken(locale, context, isLegacy, buffToken.ToString(), buffPropName.ToString(), buffFormat.ToString(), buffer))
                            {
                                replaced = true;
                                replacedTokens.Add(
                                    new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
                            }
                            else
                            {
                                // If the token wasn't recognized, put it back on the output
                                buffer.Append(input, tokenStart, i - tokenStart + 1);
                            }

                            state = ParseState.Normal;
                            buffToken.Length = 0;
                        }
                        else
                        {
                            buffer.Append(input, tokenStart, i - tokenStart + 1);
                            state = ParseState.Normal;
                        }
                        break;
                } // switch
            } // for loop

            // If nothing was replaced, the untouched input is returned and the tail handling below
            // is skipped, so an unfinished token in such input comes back as written.
            if (replaced == false)
                return input;

            // Ensure no work remains to be completed.
            if (state == ParseState.Dollar)
            {
                // The last character of the string is a dollar: must decide
                // to write it or not.  Writing it would be correct if it isn't
                // escaped.
                buffer.Append('$');
            }
            else if (state == ParseState.Percent)
            {
                // The last character is a percent: must decide to write it or
                // not.  Writing it would be correct if it isn't the first
                // character of a token.
                buffer.Append('%');
            }
            else if (state != ParseState.Normal)
            {
                // A pending token that began at index 0 raises NotSupportedException. Otherwise
                // the unfinished token is copied from its opening character to the end. For
                // example, in "%(date) %(na" the replaced date is followed by the literal "%(na".
                if (tokenStart == 0)
                    throw new NotSupportedException();

                // In any state other than Normal, Dollar or Percent, write it all out.
                buffer.Append(input, tokenStart, input.Length - tokenStart);
            }

            // Reached only when replaced is true, so the caller gets a new string rather than the
            // input.
            return buffer.ToString();
        }

        #region ICloneable Members

        /// <summary>
        /// Goes through the copy constructor, so the clone has its own token list and the same
        /// WillEscapeOutput setting.
        /// </summary>
        public object Clone()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return new TokenSubstituter(this);
        }

        #endregion ICloneable Members

        /// <summary>
        /// Registers each built-in system property twice, once for the %(name) syntax and once for
        /// $name$, under every spelling in its TokenNames row. It then registers a parent-field
        /// token in both syntaxes. Tokens registered earlier take priority over these, and calling
        /// this again only adds duplicates that earlier copies shadow.
        /// </summary>
        public void RegisterSystemTokens(string defaultParentFieldName = null)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            for (int i=0; i<TokenNames.Length; ++i)
            {
                TokenDefinition systemProp = new TokenDefinition();
                systemProp.Format = TokenFormat.PercentSign;
                systemProp.SourceLocation = TokenSource.SystemProperty;
                systemProp.SourceValue = TokenProperties[i];
                for (int l=0; l<TokenLanguages.Length; ++l)
                    systemProp.AddName(TokenNames[i][l], TokenLanguages[l]);
                this.tokens.Add(systemProp);

                // The clone differs only in Format, which FindToken compares with the syntax of
                // the parsed token, so each copy answers only one syntax.
                TokenDefinition systemPropLegacy = (TokenDefinition)systemProp.Clone();
                systemPropLegacy.Format = TokenFormat.DollarSign;
                this.tokens.Add(systemPropLegacy);
            }

            TokenDefinition parent = new TokenDefinition();
            parent.Format = TokenFormat.PercentSign;
            // VariableTemplateField lets a property name in the token override SourceValue, so
            // "%(parent:Owner)" reads Owner while a bare "%(parent)" reads defaultParentFieldName.
            // ObjectType "PARENT" makes the context read the field from the parent folder.
            parent.SourceLocation = TokenSource.VariableTemplateField;
            parent.SourceValue = defaultParentFieldName;
            parent.ObjectType = "PARENT";
            parent.AddName("parent");

            for (int l=0; l<TokenLanguages.Length; ++l)
                parent.AddName(LocalizedParent[l], TokenLanguages[l]);
            this.tokens.Add(parent);

            TokenDefinition parentLegacy = (TokenDefinition)parent.Clone();
            parentLegacy.Format = TokenFormat.DollarSign;
            this.tokens.Add(parentLegacy);
        }

        /// <summary>
        /// Finds the definition, fetches its value and appends the formatted text to output. It
        /// returns false, writing nothing, when no definition matches or the source kind has no
        /// case, so the caller copies the token text back.
        /// </summary>
        private bool ReplaceToken(ILfLocale locale, ITokenSubstitutionContext context, bool isLegacy, string token, string propName, string format, StringBuilder output)
        {
            TokenDefinition tokenDef = null;
            // Each definition is tried with the locale's name, then its token spelling, then the
            // language-neutral names before the loop moves on. An earlier definition matched only
            // by a neutral name therefore beats a later one matched by the locale's own spelling.
            for (int i=0; i<this.tokens.Count; ++i)
            {
                bool found = false;
                if (!string.IsNullOrEmpty(locale.LocaleName))
                    found = FindToken(this.tokens[i], token, isLegacy, locale.LocaleName);
                if (!found && !string.IsNullOrEmpty(locale.TokenSpelling))
                    found = FindToken(this.tokens[i], token, isLegacy, locale.TokenSpelling);
                if (!found)  //as a last ditch effort, include tokens flagged as language neutral
                    found = FindToken(this.tokens[i], token, isLegacy, "");
                if (found)
                {
                    tokenDef = this.tokens[i];
                    break;
                }
            }

            // If the token wasn't recognized, just leave it alone
            if (tokenDef == null)
                return false;

            object value;
            // The callback gets the token name and property name, and its result is formatted like
            // any other value. A Delegate definition without a callback falls to the switch, where
            // Delegate has no case, so the token is left unreplaced.
            if (tokenDef.SourceLocation == TokenSource.Delegate && tokenDef.CustomCallback != null)
            {
                value = tokenDef.CustomCallback(token, propName);
            }
            else
            {
                // Get the value represented by this token
                string parentObjectType = tokenDef.ObjectType;
                switch (tokenDef.SourceLocation)
                {
                    case TokenSource.FixedString:
                        value = tokenDef.SourceValue;
                        break;

                    case TokenSource.SystemProperty:
                        value = context.GetSystemProperty((SystemProperty)tokenDef.SourceValue);
                        break;

                    case TokenSource.FixedTemplateField:
                        // FixedTemplateField always reads the field named in SourceValue and
                        // ignores any property name given in the token.
                        value = context.GetFieldValue(parentObjectType, (string)tokenDef.SourceValue);
                        break;

                    case TokenSource.VariableTemplateField:
                        value = context.GetFieldValue(parentObjectType,
                            string.IsNullOrEmpty(propName) ? (string)tokenDef.SourceValue : propName);
                        break;

                    default:
                        return false;
                }
            }

            // Perform locale-specific formatting of resulting data
            Type valueType = value.GetType();
            string replaceWith;
            if (valueType == typeof(Int32) ||
                valueType == typeof(UInt32) ||
                valueType == typeof(Int16) ||
                valueType == typeof(UInt16) ||
                valueType == typeof(float) ||
                valueType == typeof(double) ||
                valueType == typeof(Int64) ||
                valueType == typeof(UInt64) ||
                valueType == typeof(decimal))
            {
                // Every listed numeric type, including float, double and decimal, goes through
                // FormatInt. That means the locale's general number layout when no format was
                // given, and the token's custom format otherwise.
                replaceWith = FormatInt(locale, format, value);
            }
            else if (valueType == typeof(string) ||
                valueType == typeof(char) ||
                valueType == typeof(Guid))
            {
                // Strings, chars and Guids ignore any format given in the token.
                replaceWith = value.ToString();
            }
            else if (valueType == typeof(DateTime))
            {
                // Converted from UTC to the locale's time before formatting. Only the Date system
                // property gets the short-date layout; every other DateTime, including one from a
                // fixed string or a callback, gets short date-time.
                DateTime dtValue = locale.ToLocalTime((DateTime)value);
                if (tokenDef.SourceLocation == TokenSource.SystemProperty &&
                    ((SystemProperty)tokenDef.SourceValue) == SystemProperty.Date)
                {
                    replaceWith = FormatDate(locale, format, (DateTime)dtValue);
                }
                else
                {
                    replaceWith = FormatDateTime(locale, format, (DateTime)dtValue);
                }
            }
            else if (valueType == typeof(TimeOfDay))
            {
                TimeOfDay tData = locale.ToLocalTime((TimeOfDay)value);
                replaceWith = FormatTime(locale, format, tData);
            }
            else if (valueType == typeof(FieldValue))
            {
                // FieldValue formats itself from its own metadata, so a format given in the token
                // is not applied to field values.
                replaceWith = ((FieldValue)value).ToString(locale);
            }
            else
            {
                replaceWith = value.ToString();
            }

            // escape the output if WillEscapeOutput is set
            if (this.WillEscapeOutput)
                output.Append(replaceWith.Replace("%", "%%").Replace("$", "$$"));
            else
                output.Append(replaceWith);

            return true;
        }

        /// <summary>
        /// A definition matches when three things hold: it has names for the requested locale
        /// (DoesLocaleMatch reports which locale key to use), one of those names equals the token
        /// ignoring case, and its Format agrees with the parsed syntax. DollarSign definitions
        /// answer only $...$ tokens; any other Format answers only %(...) tokens.
        /// </summary>
        private static bool FindToken(TokenDefinition tokenDef, string token, bool isLegacy, string localeName)
        {
            string match;
            if (tokenDef.DoesLocaleMatch(localeName, out match))
            {
                bool found = false;
                foreach (string alt in tokenDef.GetNames(match))
                    if (string.Compare(alt, token, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        found = true;
                        break;
                    }

                if (found && (tokenDef.Format == TokenFormat.DollarSign) == isLegacy)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the closing character for an opening format quote: '"' and '\'' close
        /// themselves, and '[' is closed by ']'. '\0' means the character does not open a quote.
        /// </summary>
        private static char GetAntiQuote(char ch)
        {
            switch (ch)
            {
                case '"':
                case '\'':
                    return ch;
                case '[':
                    return ']';
                default:
                    return '\0';
            }
        }

        /// <summary>
        /// An empty format means the locale's general number layout; any other string is passed to
        /// the locale as a custom pattern.
        /// </summary>
        private static string FormatInt(ILfLocale locale, string format, object value)
        {
            if (format.Length == 0)
            {
                return locale.Format(value, LocaleFormat.GeneralNumber);
            }
            else
            {
                return locale.FormatCustom(value, format);
            }
        }

        /// <summary>
        /// Same rule as FormatInt, with the short-date layout as the default.
        /// </summary>
        private static string FormatDate(ILfLocale locale, string format, DateTime date)
        {
            if (format.Length == 0)
            {
                return locale.Format(date, LocaleFormat.ShortDate);
            }
            else
            {
                return locale.FormatCustom(date, format);
            }
        }

        /// <summary>
        /// Same rule as FormatInt, with the short date-time layout as the default.
        /// </summary>
        private static string FormatDateTime(ILfLocale locale, string format, DateTime dateTime)
        {
            if (format.Length == 0)
            {
                return locale.Format(dateTime, LocaleFormat.ShortDateTime);
            }
            else
            {
                return locale.FormatCustom(dateTime, format);
            }
        }

        /// <summary>
        /// Same rule as FormatInt, with the short-time layout as the default for TimeOfDay values.
        /// </summary>
        private static string FormatTime(ILfLocale locale, string format, Obnevio.RepositoryAccess.Common.TimeOfDay time)
        {
            if (format.Length == 0)
            {
                return locale.Format(time, LocaleFormat.ShortTime);
            }
            else
            {
                return locale.FormatCustom(time, format);
            }
        }
    } // class TokenSubstituter
} // namespace Obnevio.RepositoryAccess
