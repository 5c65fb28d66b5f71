using System;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
	/// <summary>
	/// Provides a default implementation for naming service
	/// </summary>
	public class BPNameService : INameService
	{
		#region INameService Members

		/// <summary>
		/// Validate the proposed name
		/// </summary>
		/// <param name="itemType">The proposed type for the name</param>
		/// <param name="name">The proposed name value</param>
		/// <param name="validationError">Use this if you need to return a validation error</param>
		/// <returns>True if name is valid, false otherwise</returns>
		public bool ValidateName(SessionItemType itemType, string name, out string validationError)
		{
			// Names are trimmed first, so a name of only spaces counts as blank.
			if (name != null) name = name.Trim();

			// A null name is always rejected; an empty one only when blank names are not allowed
			// for the type.
			if (string.IsNullOrEmpty(name) && (name == null || !AllowBlankNames(itemType)))
			{
				validationError = ER.GetValidationError(900);
				return false;
			}
			if (!AllowDuplicateName(itemType) && FindDuplicateName(name))
			{
				validationError = ER.GetValidationError(901, name);
				return false;
			}
			
			// Subclasses get the last check after the blank and duplicate rules pass.
			return OnValidateName(itemType, name, out validationError);
		}

		/// <summary>
		/// Get a suggested name based on the type of name to retrieve.
		/// </summary>
		/// <param name="itemType">The type of name to suggest</param>
		/// <returns>A suggested name of the correct type</returns>
		public string SuggestName(SessionItemType itemType)
		{
			if (itemType == SessionItemType.DocumentClass)
            {
                return OnSuggestDocumentClassName();
            }
			return itemType.ToString();
		}

        /// <summary>
        /// Suggests a zone name: the original name when the zones of the owner don't use it yet,
        /// else the original name followed by the first free number ("Name 2", "Name 3", ...).
        /// </summary>
        public virtual string SuggestZoneName(ISessionItem owner, string originalName)
        {
            IZoneItem zoneItem = owner as IZoneItem;
            if (zoneItem == null)
                return originalName;
            string name = originalName;
            for (int counter = 2; ContainsZone(zoneItem.Zones, name); counter++)
                name = originalName + " " + counter;
            return name;
        }

        /// <summary>
        /// Validates the name of a token the owner makes: it must not be blank, nor the name of
        /// another token of the session (compared ignoring case).
        /// </summary>
        public virtual bool ValidateTokenName(ISessionItem owner, string name, out string validationError)
        {
            if (name != null) name = name.Trim();
            if (string.IsNullOrEmpty(name))
            {
                validationError = ER.GetValidationError(900);
                return false;
            }
            if (TokenNameInUse(name))
            {
                validationError = ER.GetValidationError(901, name);
                return false;
            }
            validationError = null;
            return true;
        }

        /// <summary>
        /// Suggests a token name no token of the session has: a "{0}" in the original name takes
        /// nothing, then 2, 3, ...; without one, " 2", " 3", ... are appended.
        /// </summary>
        public virtual string SuggestTokenName(ISessionItem owner, string originalName)
        {
            bool hasSlot = originalName.Contains("{0}");
            string name = hasSlot ? string.Format(originalName, string.Empty).Trim() : originalName;
            for (int counter = 2; TokenNameInUse(name); counter++)
                name = hasSlot ? string.Format(originalName, counter) : originalName + " " + counter;
            return name;
        }

        static bool TokenNameInUse(string name)
        {
            if (BPManager.Instance.CurrentSession == null)
                return false;
            foreach (Token token in ComponentModel.Design.TokenHelper.GetAllTokens())
                if (String.Compare(token.Name, name, true) == 0)
                    return true;
            return false;
        }

        static bool ContainsZone(ZoneCollection zones, string name)
        {
            foreach (Zone zone in zones)
                if (String.Compare(zone.Name, name, true) == 0)
                    return true;
            return false;
        }

        protected virtual string DefaultDocumentClassName
        {
            get { return Resources.DefaultDocumentClassName; }
        }

        protected virtual string OnSuggestDocumentClassName()
		{
            bool validName = false;

            int defaultNameCounter = 0;
            string newDocClassName = DefaultDocumentClassName;

            // Find the first unused default name in a numerical sequence -- default name, {default name + 1}, {default name + 2}, ...
            while (!validName)
            {
                validName = true;

                foreach (DocumentClass docClass in BPManager.Instance.CurrentSession.ClassManager)
                {
                    if (String.Compare(docClass.Name, newDocClassName, true) == 0)
                    {
                        validName = false;
                        break;
                    }
                }

                if (!validName)
                {
                    //This name was not unique. Add increasing integer value to the default name and try again
                    newDocClassName = string.Format("{0} {1}", DefaultDocumentClassName, ++defaultNameCounter);
                }
            }
            return newDocClassName;
		}

		/// <summary>
		/// Duplicate names permitted for document objects only
		/// </summary>
		/// <param name="itemType"></param>
		/// <returns></returns>
		protected virtual bool AllowDuplicateName(SessionItemType itemType)
		{
			return itemType == SessionItemType.Document;
		}

		/// <summary>
		/// Search all sessions, all document classes, all containers for matching item.
		/// </summary>
		/// <param name="name">The request name</param>
		/// <returns>True if at least one other object has this name, false otherwise.</returns>
		protected virtual bool FindDuplicateName(string name)
		{
			if (CheckSessionForDuplicateNames(BPManager.Instance.CurrentSession, name))
				return true;

			ClassManager cm = BPManager.Instance.CurrentSession.ClassManager;
			if (CheckClassManagerForDuplicateNames(cm, name))
				return true;

			foreach (DocumentClass docClass in cm)
			{
				if (CheckDocumentClassForDuplicateName(docClass, name))
					return true;
			}

			return false;
		}

		/// <summary>
		/// The base version never reports session-level duplicates.
		/// </summary>
		protected virtual bool CheckSessionForDuplicateNames(ISession session, string name)
		{
			return false;
		}

		protected virtual bool CheckClassManagerForDuplicateNames(ClassManager cm, string name)
		{
			foreach (INamedItem item in cm)
			{
				if (item != null && String.Compare(item.Name,name,true) == 0)
                {
				    return true;
                }
            }
			return false;
		}

		protected virtual bool CheckDocumentClassForDuplicateName(DocumentClass docClass, string name)
		{
			if (ProcessList.CheckProcessListForDuplicateName(docClass.Identifications, name))
				return true;
			if (ProcessList.CheckProcessListForDuplicateName(docClass.ImageProcesses, name))
				return true;
			return false;
		}

		protected virtual bool AllowBlankNames(SessionItemType itemType)
		{
			return false;
		}

		protected virtual bool OnValidateName(SessionItemType itemType, string name, out string validationError)
		{
			validationError = string.Empty;
			return true;
		}

		#endregion
	}
}
