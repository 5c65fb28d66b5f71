/*
 * Stores documents into a repository for a batch output step, accepting an XML file path, an XML
 * string or a document object. Store picks the path by format: both XML paths read a Document
 * element into DocumentProperties, and all three end in StoreDocumentInternal.
 * StoreDocumentInternal fills in default names, resolves field tokens, may update an existing
 * entry, then calls the document store's CreateDocument. The document store and info provider are
 * built lazily from services on the options object and kept until Close or Dispose releases them.
 * Progress and failures are reported through the events.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Collections;
using System.Collections;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor;
using Globalization = System.Globalization;
using Base = Obnevio.Base;
using OnPageStoredEventHandler = Obnevio.BatchProcessor.Scanning.Output.ScanningOutputEvents.OnPageStoredEventHandler;
namespace Obnevio.QuickFields.Runtime
{
	public class QFOutputProcess : IOutputProcess, IDisposable, IOutputProcessEvents
	{
		#region Events

		public event StorageEventHandler DocumentStarted;
		public event StorageResultHandler DocumentStored;
		public event StorageEventHandler PageStored;

		public event StorageMessageHandler Error;
		public event StorageMessageHandler Warning;
		public event StorageMessageHandler InfoMessage;
		public event StorageMessageHandler StatusMessage;

		#endregion Events

		#region OtherProperties

		/// <summary>
		/// Created on first read of Properties; GetProperty reads this field directly, so it yields
		/// defaults while the bag was never created.
		/// </summary>
		PropertyBag properties;
		public virtual IDictionary<string, object> Properties
		{
			get
			{
				if (this.properties == null)
				{
					this.properties = new PropertyBag();
				}
				return this.properties;
			}
		}
		/// <summary>
		/// Built by the first Store call and reused afterwards; Dispose nulls it so a later Store
		/// builds a new one.
		/// </summary>
		IDocumentStore documentStore;
		/// <summary>
		/// Built only when StoreDocumentInternal needs UpdateEntry, i.e. when not replacing and
		/// either versioning merged documents or linking.
		/// </summary>
		IRepositoryInfoProvider infoProvider;

		#endregion OtherProperties

		#region Initialization

		public QFOutputProcess()
		{
		}

		public object this[string propertyName]
		{
			get
			{
				return this.Properties[propertyName];
			}
			set
			{
				this.Properties[propertyName] = value;
			}
		}

		/// <summary>
		/// Only clears the cache of a store that already exists; creating one needs the services
		/// carried by StoreDocumentOptions.
		/// </summary>
		public virtual void Open(IServiceProvider provider)
		{
			if (this.documentStore != null)
			{
				this.documentStore.ClearCache();
			}
		}

		#endregion Initialization

		#region Write

		/// <summary>
		/// Any exception, including one thrown before the inner try in StoreDocumentInternal,
		/// becomes a failed result holding it; an unlisted FormatType falls through to
		/// DefaultResult. A document of the wrong type becomes null through "as" and then throws
		/// inside the try.
		/// </summary>
		public StoreDocumentResult Store(object document, StoreDocumentOptions data)
		{
			try
			{
				this.EnsureDocumentStore(data);

				CreateDocumentOptions docOptions = this.GetCreateOptions(data);

				switch (data.FormatType)
				{
					case DocumentFormatType.XmlFile:
						return this.StoreXmlFile(new FileInfo(document as string), data, docOptions, data.PageUpdateOptions,
							data.MetadataUpdateOptions);
					case DocumentFormatType.XmlString:
						return this.StoreXmlString(document as string, data, docOptions, data.PageUpdateOptions,
							data.MetadataUpdateOptions);
					case DocumentFormatType.DocumentObject:
						return this.StoreDocument(document as IDocument, data, docOptions, data.PageUpdateOptions,
							data.MetadataUpdateOptions);
				}
			}
			catch (Exception exception)
			{
				StoreDocumentResult errorResult = new StoreDocumentResult(false);
				errorResult.Errors.Add(exception);
				return errorResult;
			}
			return StoreDocumentResult.DefaultResult;
		}

		#endregion Write

		#region Close

		/// <summary>
		/// Close and IDisposable.Dispose release the same resources; Dispose does not read the
		/// flag.
		/// </summary>
		public void Close()
		{
			this.Dispose(false);
		}
		void IDisposable.Dispose()
		{
			this.Dispose(true);
		}
		/// <summary>
		/// Nulling after disposal makes repeated calls no-ops.
		/// </summary>
		protected virtual void Dispose(bool dispose)
		{
			if (this.documentStore != null)
			{
				this.documentStore.Dispose();
				this.documentStore = null;
			}
			if (this.infoProvider != null)
			{
				this.infoProvider.Dispose();
				this.infoProvider = null;
			}
		}

		#endregion Close

		#region Write

		/// <summary>
		/// If either service is missing the store stays null, and CreateDocument then throws inside
		/// StoreDocumentInternal's try, where it is reported as an error.
		/// </summary>
		protected virtual void EnsureDocumentStore(StoreDocumentOptions data)
		{
			if (this.documentStore == null)
			{
				IConnectionFactory connFactory = (IConnectionFactory)data.GetService(typeof(IConnectionFactory));
				if (connFactory != null)
				{
					ConnectionInfo connInfo = (ConnectionInfo)data.GetService(typeof(ConnectionInfo));
					if (connInfo != null)
					{
						this.documentStore = connFactory.CreateDocumentStore(connInfo);
					}
				}
			}
		}
		protected virtual void EnsureInfoProvider(StoreDocumentOptions data)
		{
			if (this.infoProvider == null)
			{
				IConnectionFactory connFactory = (IConnectionFactory)data.GetService(typeof(IConnectionFactory));
				if (connFactory != null)
				{
					ConnectionInfo connInfo = (ConnectionInfo)data.GetService(typeof(ConnectionInfo));
					if (connInfo != null)
					{
						this.infoProvider = connFactory.CreateRepositoryInformationProvider(connInfo);
					}
				}
			}
		}

		/// <summary>
		/// A supplied CreateDocumentOptions service is returned as is and skips every default
		/// below. Otherwise, with no SendingDocumentOptions and a bag holding DefaultLink = 5, Link
		/// becomes 5, both version flags become false and ReplaceExisting becomes false.
		/// </summary>
		protected virtual CreateDocumentOptions GetCreateOptions(StoreDocumentOptions data)
		{
			object o = data.GetService(typeof(CreateDocumentOptions));
			if (o != null)
			{
				return (CreateDocumentOptions)o;
			}

			CreateDocumentOptions createOptions = new CreateDocumentOptions();
			o = data.GetService(typeof(SendingDocumentOptions));
			if (o != null)
			{
				SendingDocumentOptions sendingOptions = (SendingDocumentOptions)o;
				// No link object maps to 0.
				createOptions.Link = sendingOptions.Link != null ? sendingOptions.Link.Id : 0;
				createOptions.VersionMergedDocuments = sendingOptions.VersionMergedDocuments;
				createOptions.VersionNewDocuments = sendingOptions.VersionNewDocuments;
				createOptions.ReplaceExisting = sendingOptions.ReplaceExisting;
			}
			else
			{
				createOptions.Link = this.GetProperty<int>("DefaultLink", 0);
				createOptions.VersionMergedDocuments = this.GetProperty<bool>("DefaultVersion", false);
				createOptions.VersionNewDocuments = this.GetProperty<bool>("DefaultNewDocVersion", false);
				createOptions.ReplaceExisting = false;
			}
			// Whichever branch ran, AutoRename and IndexDocument come from the bag and default to
			// true.
			createOptions.AutoRename = this.GetProperty<bool>("DefaultAutoRename", true);
			createOptions.IndexDocument = this.GetProperty<bool>("DefaultAutoIndex", true);
			createOptions.VerifyFolderExists = data.SendingOption.ValidateFolderStructure;
			// In silent mode a blank name is replaced by the default name instead of throwing.
			if (BPManager.Application.IsSilent)
				createOptions.ReportBlankNames = false;
			else
				createOptions.ReportBlankNames = true;
			return createOptions;
		}
		/// <summary>
		/// The cast unboxes, so a stored value of another type, such as the string "5" read as int,
		/// throws InvalidCastException.
		/// </summary>
		protected virtual T GetProperty<T>(string propertyName, T defaultValue)
		{
			if (this.properties != null && this.properties.ContainsKey(propertyName))
			{
				return (T)this.properties[propertyName];
			}
			return defaultValue;
		}

		protected virtual StoreDocumentResult StoreDocumentInternal(DocumentProperties documentProperties, FolderProperties parentFolder, StoreDocumentOptions data, CreateDocumentOptions options,
			UpdatePageOptions pageOptions, MetadataUpdateOptions metaOptions)
		{
			StoreDocumentResult result = new StoreDocumentResult();

			// Defaults are applied before token resolution, so default names may themselves
			// contain tokens.
			if (String.IsNullOrEmpty(documentProperties.Name))
			{
				documentProperties.Name = data.DefaultDocumentName;
			}
			if (String.IsNullOrEmpty(parentFolder.Name))
			{
				parentFolder.Name = data.DefaultFolderName;
			}
			parentFolder.Name = this.ResolveDynamicFieldTokens(parentFolder.Name, documentProperties.FieldValues);
			documentProperties.Name = this.ResolveDynamicFieldTokens(documentProperties.Name, documentProperties.FieldValues);

			// Resolution can empty a name, e.g. a name made only of a token for an absent field.
			// This throw sits outside the try, so no Error event fires and Store's catch turns it
			// into the result.
			if (String.IsNullOrEmpty(documentProperties.Name))
			{
				if (options.ReportBlankNames)
				{
					throw ER.NewException(ER.UnspecifiedDocumentName);
				}
				else
				{
					documentProperties.Name = data.DefaultDocumentName;
				}
			}
			//Resolve fields in Tag Values.
			foreach (TagProperties tagProp in new List<TagProperties>(documentProperties.TagValues.Tags))
			{
				documentProperties.TagValues[tagProp] = ResolveDynamicFieldTokens(documentProperties.TagValues[tagProp], documentProperties.FieldValues);
			}

			try
			{
				OnStoringDocument(documentProperties.Name, documentProperties.PageStore.Count);

				// This check and the ones below read data.SendingOption, not the options argument.
				if (!data.SendingOption.ReplaceExisting)
				{
					if (data.SendingOption.VersionMergedDocuments || data.SendingOption.Link != null)
					{
						this.EnsureInfoProvider(data);
						if (String.IsNullOrEmpty(documentProperties.Path))
						{
							// Example: folder "Invoices\" or "Invoices" with name "A1" both give
							// "Invoices\A1".
							if (parentFolder.Name.EndsWith("\\"))
								documentProperties.Path = parentFolder.Name + documentProperties.Name;
							else
								documentProperties.Path = parentFolder.Name + @"\" + documentProperties.Name;
						}
						// On success the returned entry Id is copied onto the document before
						// CreateDocument.
						UpdateResult<EntryProperties> updateResult = this.infoProvider.UpdateEntry(documentProperties,
							default(UpdateEntryFlags));
						if (updateResult.Success)
						{
							documentProperties.Id = updateResult.Item.Id;
						}
					}
				}
				if (data.SendingOption.ReplaceExisting)
				{
					// When replacing with Rebuild or ReplaceLastVersion, the page number is reset
					// to 0.
					if (data.PageUpdateOptions.PagesMergeAction == UpdatePageOptions.MergeAction.Rebuild ||
						data.PageUpdateOptions.PagesMergeAction == UpdatePageOptions.MergeAction.ReplaceLastVersion)
					{
						documentProperties.PageNumber = 0;
					}
				}

				// OnStorePage is passed in so PageStored fires as each page is stored.
				result = new StoreDocumentResult(
					this.documentStore.CreateDocument(
					documentProperties,
					parentFolder,
					options,
					pageOptions,
					metaOptions,
					true,
					new OnPageStoredEventHandler(this.OnStorePage)));

				OnStoreDocument(documentProperties.Name, documentProperties.PageStore.Count, result);
			}
			catch (Exception exc)
			{
				// Failures from here on are reported through the Error event and returned as a
				// failed result, not rethrown.
				OnError(documentProperties.Name, exc.Message);
				result.Errors.Add(exc);
				result.Success = false;
			}

			return result;
		}

		protected virtual StoreDocumentResult StoreDocument(IDocument document, StoreDocumentOptions data,
			CreateDocumentOptions options, UpdatePageOptions pageOptions, MetadataUpdateOptions metaOptions)
		{
			DocumentProperties docProperties = (DocumentProperties)document.CreateDocumentProperties();
			return this.StoreDocumentInternal(docProperties, docProperties.ParentFolder, data, options, pageOptions, metaOptions);
		}
		protected virtual StoreDocumentResult StoreXmlDocument(XmlTextReader reader, StoreDocumentOptions data,
			CreateDocumentOptions options, UpdatePageOptions pageOptions, MetadataUpdateOptions metaOptions)
		{
			// ReadToDescendant moves to the first Document element below the current position; if
			// there is none, nothing is stored and DefaultResult is returned.
			if (reader.ReadToDescendant("Document") && reader.Name == "Document")
			{
				DocumentProperties docProp = new DocumentProperties();
				// The field value store is set before ReadXml so the reader has somewhere to put
				// field values.
				docProp.FieldValues = new StorageFieldValueStore();
				docProp.ReadXml(reader, data.Version, data);

				return this.StoreDocumentInternal(docProp, docProp.ParentFolder, data, options, pageOptions, metaOptions);
			}
			return StoreDocumentResult.DefaultResult;
		}

		/// <summary>
		/// Tokens named by the dynamic-field format are replaced by that field's value, or by an
		/// empty string when the field is absent; other tokens are handed back to the resolver
		/// unchanged.
		/// </summary>
		protected virtual string ResolveDynamicFieldTokens(string input, FieldValueStore fieldValues)
		{
			if (string.IsNullOrEmpty(input))
				return input;

			string customFieldName = Resources.DynamicFieldsTokenFormat;
			CustomTokenValueCallback callback = delegate (TokenParserMatch match, string invariantTokename, object userData, out object tokenValue)
			{
				// The name check here ignores case but the else-if is exact. So a token whose name
				// differs only in case is replaced when its field exists and returns false when
				// the field is missing.
				if ((string.Equals(match.CustomTokenName, customFieldName, StringComparison.CurrentCultureIgnoreCase)) && (fieldValues.ContainsField(match.CustomTokenValue)))
				{
					// The field value must be an object array; any other type throws
					// InvalidCastException.
					tokenValue = (object[])fieldValues[match.CustomTokenValue];
					return true;
				}
				else if (match.CustomTokenName == customFieldName)
				{
					tokenValue = string.Empty;
					return true;
				}
				else
				{
					tokenValue = null;
					return false;
				}
			};

			// Both matching branches set true, so every token with exactly the dynamic-field name
			// is resolved whether or not its field exists.
			CustomResolveTokenValueCallback resolveTokenCallback = delegate (TokenParserMatch match, string name, object userData, out bool shouldResolve)
			{
				if ((match.CustomTokenName == customFieldName) && (fieldValues.ContainsField(match.CustomTokenValue)))
				{
					shouldResolve = true;
				}
				else if (match.CustomTokenName == customFieldName)
				{
					shouldResolve = true;
				}
				else
				{
					shouldResolve = false;
				}
				return shouldResolve;
			};
			// The resolver is disposed once the string is resolved.
			using (Obnevio.BatchProcessor.ComponentModel.BPTokenResolver resolver = new Obnevio.BatchProcessor.ComponentModel.BPTokenResolver(callback))
			{
				resolver.CustomShouldResolveTokenCallback = resolveTokenCallback;
				return resolver.ResolveTokens(input);
			}
		}
		protected StoreDocumentResult StoreXmlString(string xml,
			StoreDocumentOptions data, CreateDocumentOptions options, UpdatePageOptions pageOptions, MetadataUpdateOptions metaOptions)
		{
			// Both readers are disposed, inner first, after the document is stored.
			using (StringReader stringReader = this.CreateXmlStringReader(xml))
			{
				using (XmlTextReader textReader = this.CreateXmlReader(stringReader))
				{
					return this.StoreXmlDocument(textReader, data, options, pageOptions, metaOptions);
				}
			}
		}

		protected StoreDocumentResult StoreXmlFile(FileInfo fileInfo, StoreDocumentOptions data,
			CreateDocumentOptions options, UpdatePageOptions pageOptions, MetadataUpdateOptions metaOptions)
		{
			using (XmlTextReader textReader = this.CreateXmlReader(fileInfo))
			{
				return this.StoreXmlDocument(textReader, data, options, pageOptions, metaOptions);
			}
		}

		protected virtual XmlTextReader CreateXmlReader(FileInfo file)
		{
			XmlTextReader reader = new XmlTextReader(file.FullName);
			this.InitializeTextReader(reader);
			return reader;
		}

		protected virtual XmlTextReader CreateXmlReader(StringReader stringReader)
		{
			XmlTextReader reader = new XmlTextReader(stringReader);
			this.InitializeTextReader(reader);
			return reader;
		}

		protected virtual StringReader CreateXmlStringReader(string xml)
		{
			return new StringReader(xml);
		}

		/// <summary>
		/// Whitespace nodes are skipped, and with a null XmlResolver external DTDs and entities are
		/// not fetched.
		/// </summary>
		protected virtual void InitializeTextReader(XmlTextReader textReader)
		{
			textReader.WhitespaceHandling = WhitespaceHandling.None;
			textReader.XmlResolver = null;
		}

		#endregion Write

		#region Events

		/// <summary>
		/// PageStored is raised only when a handler is attached; the other raise methods below
		/// follow the same null check.
		/// </summary>
		protected virtual void OnStorePage(string documentName, int pageNumber)
		{
			if (this.PageStored != null)
			{
				this.PageStored(documentName, pageNumber, EventArgs.Empty);
			}
		}

		protected virtual void OnStoreDocument(string documentName, int pageCount, StoreDocumentResult result)
		{
			if (this.DocumentStored != null)
			{
				this.DocumentStored(documentName, pageCount, result, EventArgs.Empty);
			}
		}

		protected virtual void OnStoringDocument(string document, int pageCount)
		{
			if (this.DocumentStarted != null)
			{
				this.DocumentStarted(document, pageCount, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Shared by the Error, InfoMessage, Warning and StatusMessage raisers.
		/// </summary>
		protected virtual void OnMessage(StorageMessageHandler handler, string documentName, string message)
		{
			if (handler != null)
			{
				handler(documentName, message, EventArgs.Empty);
			}
		}

		protected virtual void OnError(string document, string message)
		{
			this.OnMessage(this.Error, document, message);
		}

		protected virtual void OnInfoMessage(string document, string message)
		{
			this.OnMessage(this.InfoMessage, document, message);
		}

		protected virtual void OnWarning(string document, string message)
		{
			this.OnMessage(this.Warning, document, message);
		}

		protected virtual void OnStatusMessage(string document, string message)
		{
			this.OnMessage(this.StatusMessage, document, message);
		}

		#endregion Events
	}
}
