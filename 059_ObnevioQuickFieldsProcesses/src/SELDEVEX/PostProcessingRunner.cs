using System;
using System.Collections.Generic;
using RA = Obnevio.RepositoryAccess;

namespace Obnevio.BatchProcessor.ComponentModel.SELDEVEX
{
    /// <summary>
    /// Runs the capture engine's post-processing on the repository entries it retrieved: each
    /// group whose kinds include the entry's kind runs its actions on the entry, in order. Tokens
    /// that the engine sends with an entry are replaced in move paths, field values and tag
    /// comments. The repository session is opened on the first entry and closed on Dispose.
    /// </summary>
    public class PostProcessingRunner : IDisposable
    {
        private readonly PostProcessingGroupCollection groups;
        private readonly ConnectionProfile profile;
        private readonly System.Action<string> sendError;
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private RA.Session session;

        public PostProcessingRunner(PostProcessingGroupCollection groups, ConnectionProfile profile, System.Action<string> sendError)
        {
            this.groups = groups;
            this.profile = profile;
            this.sendError = sendError;
        }

        /// <summary>
        /// Forgets the tokens of the previous entry.
        /// </summary>
        public void ClearTokens()
        {
            tokens.Clear();
        }

        /// <summary>
        /// A token of the current entry; a later value of the same name replaces the earlier one.
        /// </summary>
        public void AddToken(string name, string value)
        {
            tokens[name] = value;
        }

        /// <summary>
        /// Runs the matching groups on the entry. Errors are reported and stop the entry's
        /// remaining actions; the next entry is run again.
        /// </summary>
        public void Run(int entryId, int parentId, int entryType)
        {
            if (groups == null || groups.Groups.Count == 0)
                return;

            try
            {
                RA.EntryInfo entry = RA.Entry.GetEntryInfo(entryId, OpenSession());
                EntryTypes kind = KindOf(entry, (RA.EntryType)entryType);
                foreach (PostProcessingGroup group in groups.Groups)
                {
                    if ((group.EntryTypes & kind) == 0)
                        continue;
                    if (!RunActions(entry, group))
                        break;
                }
            }
            catch (Exception ex)
            {
                sendError?.Invoke(ex.Message);
            }
        }

        public void Dispose()
        {
            if (session != null)
            {
                try
                {
                    session.LogOut();
                }
                catch (Exception)
                {
                    // The entries are done; a failed log-out leaves nothing to undo.
                }
                session.Dispose();
                session = null;
            }
        }

        private RA.Session OpenSession()
        {
            if (session == null)
            {
                if (profile == null || profile.IsEmpty())
                    throw new InvalidOperationException(Obnevio.QuickFields.Processes.Resources.PleaseConfigureASource);
                RA.Session newSession = new RA.Session();
                RA.RepositoryRegistration registration = new RA.RepositoryRegistration(profile.Server, profile.Repository);
                if (profile.WindowsAuthentication || string.IsNullOrEmpty(profile.User))
                    newSession.LogIn(registration);
                else
                    newSession.LogIn(profile.User, profile.Password, registration);
                session = newSession;
            }
            return session;
        }

        /// <summary>
        /// A document with an electronic file is an electronic document; a shortcut takes the
        /// kind of its target.
        /// </summary>
        private EntryTypes KindOf(RA.EntryInfo entry, RA.EntryType entryType)
        {
            if (entryType == RA.EntryType.Shortcut)
            {
                RA.ShortcutInfo shortcut = entry as RA.ShortcutInfo;
                RA.DocumentInfo target = shortcut != null && shortcut.TargetType == RA.EntryType.Document
                    ? RA.Entry.GetEntryInfo(shortcut.TargetId, session) as RA.DocumentInfo
                    : null;
                return target != null && target.IsElectronicDocument ? EntryTypes.EDocumentShortcuts : EntryTypes.DocumentShortcuts;
            }
            RA.DocumentInfo document = entry as RA.DocumentInfo;
            return document != null && document.IsElectronicDocument ? EntryTypes.EDocuments : EntryTypes.Documents;
        }

        /// <summary>
        /// False after a delete: the entry is gone, so nothing more runs on it.
        /// </summary>
        private bool RunActions(RA.EntryInfo entry, PostProcessingGroup group)
        {
            foreach (SELDEVEXPostProcessBase action in group.Actions)
            {
                if (action is DeleteAction)
                {
                    entry.Delete();
                    return false;
                }

                MoveAction move = action as MoveAction;
                if (move != null)
                {
                    RA.FolderInfo folder = RA.Folder.GetFolderInfo(ReplaceTokens(move.Path), session);
                    entry.MoveTo(folder, RA.EntryNameOption.AutoRename);
                    continue;
                }

                AssignTagsAction tagsAction = action as AssignTagsAction;
                if (tagsAction != null)
                {
                    foreach (PostProcessTag tag in tagsAction.Tags)
                    {
                        RA.TagInfo info = RA.Tag.GetInfo(tag.Name, session);
                        if (tag.ShouldSet)
                            entry.AssignTag(info, ReplaceTokens(tag.Comment));
                        else
                            entry.UnassignTag(info.Id);
                    }
                    continue;
                }

                AssignFieldsAction fieldsAction = action as AssignFieldsAction;
                if (fieldsAction != null)
                {
                    RA.FieldValueCollection values = entry.GetFieldValues();
                    foreach (PostProcessField field in fieldsAction.Fields)
                    {
                        List<string> fieldValues = (field.Values ?? new List<string>()).ConvertAll(ReplaceTokens);
                        if (field.IsMultiValued)
                            values[field.Name] = fieldValues.ConvertAll(x => (object)x).ToArray();
                        else
                            values[field.Name] = fieldValues.Count > 0 ? fieldValues[0] : string.Empty;
                    }
                    SaveLocked(entry, () => entry.SetFieldValues(values));
                    continue;
                }

                AssignTemplateAction templateAction = action as AssignTemplateAction;
                if (templateAction != null)
                {
                    SaveLocked(entry, () => entry.SetTemplate(templateAction.Template, !templateAction.ClearFieldsFromPreviousTemplate));
                }
            }
            return true;
        }

        private static void SaveLocked(RA.EntryInfo entry, System.Action change)
        {
            entry.Lock(RA.LockType.Exclusive);
            try
            {
                change();
                entry.Save();
            }
            finally
            {
                entry.Unlock();
            }
        }

        /// <summary>
        /// Replaces each token of the current entry, written as the token parser writes a token.
        /// </summary>
        private string ReplaceTokens(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            foreach (KeyValuePair<string, string> token in tokens)
            {
                text = text.Replace(Obnevio.TokenParser.CreateToken(token.Key), token.Value);
            }
            return text;
        }
    }
}
