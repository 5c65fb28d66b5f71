/*
 * Keeps per-session caches for the connector: repository documents keyed by entry id, lists of
 * field values keyed by field name, and form-logic rules keyed by template id. Rules are loaded
 * from a TemplateInfo the first time a template is asked for and are wrapped in
 * TemplateFormLogicRule. That wrapper indexes each rule by its field id, records which fields act
 * as parents of other rules, marks CommonField objects to match, and picks which rules should
 * react when a given field changes. RemoveItem and RemoveAll release cached documents through the
 * repository helper. Dispose disposes documents and rule wrappers directly and then empties every
 * map.
 */
using Obnevio.RepositoryAccess;
using Obnevio.WebAccess.ClientLib;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

using System;
using System.Collections.Generic;
using System.Linq;


namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    internal class LFSOCacheManager : IDisposable
    {
        /// <summary>
        /// Cached documents keyed by entry id; a stored value may be null, which RemoveItem
        /// tolerates.
        /// </summary>
        private Dictionary<int, DocumentInfo> _Caches = new Dictionary<int, DocumentInfo>();
        /// <summary>
        /// Value lists keyed by field name; the stored list is returned by reference, so changes a
        /// caller makes to it also change the cache.
        /// </summary>
        private Dictionary<string, List<string>> fieldValues = new Dictionary<string, List<string>>();
        /// <summary>
        /// One rule wrapper per template id, filled lazily by GetTemplateFormLogicRule.
        /// </summary>
        private Dictionary<int, TemplateFormLogicRule> templateRulesMap = new Dictionary<int, TemplateFormLogicRule>();

        /// <summary>
        /// Read-only dictionary view over a template's rules, keyed by the field each rule
        /// controls, plus the set of fields that any rule lists as a parent.
        /// </summary>
        public class TemplateFormLogicRule : IDictionary<int, IFormLogicRuleInfo>, IDisposable
        {
            private IFormLogicRuleInfo[] templateRules;
            private Dictionary<int, IFormLogicRuleInfo> fieldRuleMap = new Dictionary<int, IFormLogicRuleInfo>();
            private List<int> parentFieldIds = new List<int>();

            /// <summary>
            /// Builds both indexes in one pass; a duplicate FieldId makes Dictionary.Add throw, so
            /// each template may give at most one rule per field.
            /// </summary>
            public TemplateFormLogicRule(IFormLogicRuleInfo[] templateRules)
            {
                this.templateRules = templateRules;
                foreach (IFormLogicRuleInfo rule in templateRules)
                {
                    fieldRuleMap.Add(rule.FieldId, rule);
                    foreach (int parentFieldId in rule.ParentFields)
                    {
                        // Parent ids are kept unique with a linear Contains check, so each id
                        // appears once however many rules share it.
                        if (!parentFieldIds.Contains(parentFieldId))
                            parentFieldIds.Add(parentFieldId);
                    }
                }
            }

            /// <summary>
            /// Linear scan that unboxes each element of the untyped ParentFields array as int; used
            /// when a rule has more than one parent.
            /// </summary>
            private bool FieldIdInArray(int fieldId, Array fieldIds)
            {
                foreach (object id in fieldIds)
                {
                    if ((int)id == fieldId)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// A field can be both a form field and a parent; the two checks are independent, and a
            /// field with neither keeps its current flags.
            /// </summary>
            public void SetFormField(ref CommonField field)
            {
                if (fieldRuleMap.ContainsKey(field.Id))
                {
                    // Restriction mirrors the rule's value-required flag, and form fields are
                    // reclassified as Table type.
                    field.IsRestricted = fieldRuleMap[field.Id].IsValueRequired;
                    field.Type = CommonFieldType.Table;
                    field.IsFormField = true;
                }
                if (parentFieldIds.Contains(field.Id))
                {
                    field.IsParentFormField = true;
                }
            }

            /// <summary>
            /// Returns the rules that should be re-evaluated directly after updatedFieldId changes;
            /// rules reached only through another dependent rule are left for that rule's own
            /// update.
            /// </summary>
            public IEnumerable<IFormLogicRuleInfo> GetEffectiveRules(int updatedFieldId)
            {
                List<IFormLogicRuleInfo> rules = new List<IFormLogicRuleInfo>();
                foreach (var item in fieldRuleMap)
                {
                    IFormLogicRuleInfo rule = item.Value;
                    // Rules with no parents never depend on a field update.
                    if (rule.ParentFields.Length == 0)
                        continue;
                    // Single-parent fast path: the rule counts only when its one parent is the
                    // updated field.
                    if (rule.ParentFields.Length == 1)
                    {
                        if ((int)rule.ParentFields.GetValue(0) == updatedFieldId)
                        {
                            rules.Add(rule);
                        }
                        continue;
                    }
                    // With several parents, the rule is dropped if another of its parents is
                    // itself a rule that depends on the updated field. Example: rule F has parents
                    // {X, A} and rule A has parent {X}; updating X returns A but not F, since F is
                    // reached through A.
                    if (FieldIdInArray(updatedFieldId, rule.ParentFields))
                    {
                        /*
                         *   no (F) -- (A) - (F)    Field F will disable
                         *                     \ 
                         *                   (B) - (F)
                         */
                        bool effectiveRule = true;
                        foreach (int id in rule.ParentFields)
                        {
                            if (id == updatedFieldId)
                                continue;
                            if (fieldRuleMap.ContainsKey(id) && FieldIdInArray(updatedFieldId, fieldRuleMap[id].ParentFields))
                            {
                                effectiveRule = false;
                            }
                        }
                        if (effectiveRule)
                        {
                            rules.Add(rule);
                        }
                    }
                }
                return rules;
            }

            public void Add(int key, IFormLogicRuleInfo value)
            {
                throw new NotImplementedException();
            }

            public bool ContainsKey(int key)
            {
                return fieldRuleMap.ContainsKey(key);
            }

            public ICollection<int> Keys
            {
                get { return fieldRuleMap.Keys; }
            }

            public bool Remove(int key)
            {
                throw new NotImplementedException();
            }

            public bool TryGetValue(int key, out IFormLogicRuleInfo value)
            {
                return fieldRuleMap.TryGetValue(key, out value);
            }

            public ICollection<IFormLogicRuleInfo> Values
            {
                get { return fieldRuleMap.Values; }
            }

            /// <summary>
            /// Unlike Dictionary, a missing key yields null instead of throwing.
            /// </summary>
            public IFormLogicRuleInfo this[int key]
            {
                get
                {
                    if (fieldRuleMap.ContainsKey(key))
                        return fieldRuleMap[key];
                    else
                        return null;
                }
                set
                {
                    throw new NotImplementedException();
                }
            }

            public void Add(KeyValuePair<int, IFormLogicRuleInfo> item)
            {
                throw new NotImplementedException();
            }

            public void Clear()
            {
                throw new NotImplementedException();
            }

            public bool Contains(KeyValuePair<int, IFormLogicRuleInfo> item)
            {
                return fieldRuleMap.Contains(item);
            }

            public void CopyTo(KeyValuePair<int, IFormLogicRuleInfo>[] array, int arrayIndex)
            {
                throw new NotImplementedException();
            }

            public int Count
            {
                get { return fieldRuleMap.Count; }
            }

            public bool IsReadOnly
            {
                get { return true; }
            }

            public bool Remove(KeyValuePair<int, IFormLogicRuleInfo> item)
            {
                throw new NotImplementedException();
            }

            public IEnumerator<KeyValuePair<int, IFormLogicRuleInfo>> GetEnumerator()
            {
                return fieldRuleMap.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return ((System.Collections.IEnumerable)fieldRuleMap).GetEnumerator();
            }

            /// <summary>
            /// Clears the indexes, so after this the wrapper reports zero rules and marks no
            /// fields.
            /// </summary>
            public void Dispose()
            {
                templateRules = null;
                fieldRuleMap.Clear();
                parentFieldIds.Clear();
            }
        }

        /// <summary>
        /// Loads the rules from the template only on the first request for its id; later calls
        /// return the same wrapper until RemoveAll or Dispose empties the map.
        /// </summary>
        public TemplateFormLogicRule GetTemplateFormLogicRule(TemplateInfo template)
        {
            if (!templateRulesMap.ContainsKey(template.Id))
            {
                IFormLogicRuleInfo[] formRules = template.GetFormLogicRules();
                templateRulesMap[template.Id] = new TemplateFormLogicRule(formRules);
            }
            return templateRulesMap[template.Id];
        }
      
        /// <summary>
        /// Replaces any entry already stored for the id; only RemoveItem, RemoveAll and Dispose
        /// release cached documents.
        /// </summary>
        public void CacheItem(int entryId, DocumentInfo doc)
        {
            _Caches[entryId] = doc;
        }

        /// <summary>
        /// Returns null both for an unknown id and for an id cached with a null document.
        /// </summary>
        public DocumentInfo GetItem(int entryId)
        {
            if (_Caches.ContainsKey(entryId))
                return _Caches[entryId];

            return null;
        }

        public void RemoveItem(int entryId)
        {
            if (_Caches.ContainsKey(entryId))
            {
                DocumentInfo info = _Caches[entryId];
                // Disposal errors are swallowed so the entry is always removed from the map.
                try
                {
                    if (info != null)
                        RepositoryAccessHelper.DisposeDocumentInfo(info);
                }
                catch
                {
                }
                _Caches.Remove(entryId);
            }
        }

        public void RemoveAll()
        {
            // The keys are copied first because RemoveItem removes from _Caches, and changing a
            // Dictionary while enumerating it throws InvalidOperationException.
            foreach (int key in _Caches.Keys.ToArray())
            {
                RemoveItem(key);
            }

            fieldValues.Clear();
            // Rule wrappers are dropped from the map here, and the next GetTemplateFormLogicRule
            // call reloads them.
            templateRulesMap.Clear();
        }

        /// <summary>
        /// Overwrites any list already stored under the name.
        /// </summary>
        public void CacheFieldValue(string fieldName, List<string> fieldValue)
        {
            fieldValues[fieldName] = fieldValue;
        }

        public List<string> GetFieldValue(string fieldName)
        {
            if (fieldValues.ContainsKey(fieldName))
                return fieldValues[fieldName];

            return null;
        }

        /// <summary>
        /// Dictionary.Remove returns false for an unknown name, so removing a name that is not
        /// cached is harmless.
        /// </summary>
        public void RemoveFieldValue(string fieldName)
        {
            fieldValues.Remove(fieldName);
        }

        /// <summary>
        /// Each document's Dispose error is swallowed so one failure does not stop the rest; rule
        /// wrappers are disposed without that guard.
        /// </summary>
        public void Dispose()
        {
            // Dispose the entries.
            foreach (var item in _Caches)
            {
                try
                {
                    item.Value.Dispose();
                }
                catch
                {
                }
            }
            _Caches.Clear();
            fieldValues.Clear();

            // Dispose the Template Rules
            foreach (var item in templateRulesMap)
            {
                item.Value.Dispose();
            }
            templateRulesMap.Clear();
        }
    }
}
