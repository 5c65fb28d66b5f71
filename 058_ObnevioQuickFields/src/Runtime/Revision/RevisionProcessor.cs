/*
 * Routes designer events for documents and document classes to the enabled revision processes of a
 * class that implements ISupportRevisionProcessing, then cascades the field changes those
 * processes report. The selection, key and processing handlers first run one round of processes on
 * a dedicated event. The field-change handler instead starts from the user's own edit. Each
 * handler then queues every reported field change and drains the queue, running PropertyChanged
 * processes again until a per-field pass limit stops them. The final values from the last event
 * are written to the field value store, verification marks from committed transactions are
 * applied, and a summary and details are printed. Field-change edits are recorded on the
 * document's undo stack, and UndoFieldChange swaps them back while pushing a reverse entry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel.Design;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.Base;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.QuickFields.Runtime.Revision
{
	public class RevisionProcessor
    {
        /// <summary>
        /// Upper bound on how often PropertyChanged processes run for one field within one cascade.
        /// A field's counter is 0 on its first dequeue and grows by one on each later dequeue, and
        /// processes run only while the counter is below this limit. With 1, field A runs processes
        /// when first dequeued; if they change A again it is re-queued, counted as 1, and skipped,
        /// which is what lets the queue drain.
        /// </summary>
        private int numberOfPassesForChangedFieldEvents = 1;
        /// <summary>
        /// Name under which undo entries are added, both when an edit is recorded and when
        /// UndoFieldChange records the reverse entry.
        /// </summary>
        public static string FieldChanged = "Field Changed";
        /// <summary>
        /// PostProcessFieldChangedEvent checks this flag and the next one to decide whether to
        /// print per-transaction details and the one-line summary.
        /// </summary>
        private bool printTransactionDetails = true;
        private bool printTransactionSummary = true;

		/// <summary>
		/// Only Document items are handled; any other item type returns false, meaning no field
		/// value was written.
		/// </summary>
		protected internal virtual bool ProcessRevisionPropertyChanged( ISessionItem item,
			                                                       PropertyInfo property,
			                                                       object oldValue,
			                                                       object newValue,
			                                                       BPItemDesigner itemDesigner,
			                                                       object context )
		{
			return ( ( item.ItemType == SessionItemType.Document )
					 && this.ProcessDocumentPropertyChanged( (IDocument)item,
				                                                 property,
				                                                 context,
				                                                 oldValue,
				                                                 newValue,
				                                                 itemDesigner ) );
		}

		protected internal virtual bool ProcessRevisionPropertyKeyHit( ISessionItem item,
			                                                      PropertyInfo property,
			                                                      object currentValue,
			                                                      Keys currentKey,
			                                                      BPItemDesigner designer,
			                                                      object context,
			                                                      out Keys outputKey )
		  {
				// The out parameter must be assigned on every path, so the key passes through
				// unchanged unless a key process replaces it.
				outputKey = currentKey;
				// Unlike the other entry points, non-document items return true here.
				return ( item.ItemType != SessionItemType.Document )
						|| this.ProcessDocumentPropertyKeyHit( (IDocument)item,
					                                           property,
					                                           context,
					                                           currentValue,
					                                           designer,
					                                           currentKey,
					                                           out outputKey );
			}
		

		/// <summary>
		/// Selection is handled for DocumentClass items, not for documents, and works on the
		/// class's own document properties.
		/// </summary>
		protected internal virtual bool ProcessRevisionPropertySelected( ISessionItem item,
		                                                                PropertyInfo property,
		                                                                object value,
		                                                                BPItemDesigner  itemDesigner,
			                                                              object context )
		{
			return ( ( item.ItemType == SessionItemType.DocumentClass )
					 && this.ProcessDocumentClassPropertySelected( (DocumentClass)item,
						                                              property,
						                                              context,
						                                              value,
						                                              itemDesigner ) );
		}

		/// <summary>
		/// The document-class context supplies the revision processes, and the result is true only
		/// when at least one field value was written.
		/// </summary>
		protected internal virtual bool ProcessRevisionItemProcessed( ISessionItem item,
			                                                         BPItemDesigner itemDesigner,
			                                                         DocumentClass context )
		{
			return ( item.ItemType == SessionItemType.Document )
				&& this.ProcessDocumentProcessed(
					(IDocument)item, itemDesigner, context );
		}

		/// <summary>
		/// Classes that do not implement ISupportRevisionProcessing have no processes, so the
		/// result is false and nothing is written.
		/// </summary>
		protected virtual bool ProcessDocumentProcessed( IDocument document, BPItemDesigner itemDesigner, DocumentClass context )
		{
			var revisionDocumentClass = context as ISupportRevisionProcessing;
			return ( ( revisionDocumentClass != null )
					&& this.ProcessDocumentProcessed( document, itemDesigner, context, revisionDocumentClass.RevisionProcesses ) );
		}

		protected virtual bool ProcessDocumentClassPropertySelected( DocumentClass documentClass,
			                                                        PropertyInfo property,
			                                                        object context,
			                                                        object value,
			                                                        BPItemDesigner itemDesigner )
		{
			// IsFieldsProperty only checks that context is a FieldProperties, so the 'as' cast
			// below yields a non-null field unless an override loosens that check.
			if ( this.IsFieldsProperty( property, context ) )
			{
				ISupportRevisionProcessing revisionDocumentClass = documentClass as ISupportRevisionProcessing;
				if ( revisionDocumentClass != null )
				{
					return this.ProcessFieldSelected( documentClass,
					                                  property,
					                                  context as FieldProperties,
					                                  value,
					                                  itemDesigner,
					                                  revisionDocumentClass.RevisionProcesses );
				}
			}
			return false;
		}

    
		/// <summary>
		/// Returns true when the context is not a field or the document's class has no revision
		/// support; in both cases the key comes back unchanged.
		/// </summary>
		protected virtual bool ProcessDocumentPropertyKeyHit( IDocument document, PropertyInfo property, object context,
														object currentValue,
														BPItemDesigner designer,
														Keys currentKey,
														out Keys outputKey )
	  {
			outputKey = currentKey;
			if ( this.IsFieldsProperty( property, context ) )
			{
				var revisionDocumentClass = document.DocumentClass as ISupportRevisionProcessing;
				if ( revisionDocumentClass != null )
				{
					return this.ProcessFieldKeyUp( document,
				                                 property,
				                                 context as FieldProperties,
										                     currentValue,
				                                 currentKey,
				                                 designer,
				                                 revisionDocumentClass.RevisionProcesses,
				                                 out outputKey );
				}
			}
			return true;
		}

		/// <summary>
		/// Returns false unless the context is a field of a document whose class supports revision
		/// processing; otherwise the result is whether the cascade wrote any field.
		/// </summary>
		protected virtual bool ProcessDocumentPropertyChanged( IDocument document, 
			                                                    PropertyInfo property,
			                                                   object context, 
			                                                   object oldValue,
			                                                   object newValue,
			                                                    BPItemDesigner itemDesigner )
		{
			if ( this.IsFieldsProperty( property, context ) )
			{
				var revisionDocumentClass = document.DocumentClass as ISupportRevisionProcessing;
				if ( revisionDocumentClass != null )
				{
					return this.ProcessFieldChangedEvent( document,
																 property,
				                                   context as FieldProperties,
																 oldValue,
																 newValue,
				                                   itemDesigner,
																 revisionDocumentClass.RevisionProcesses );
				}
			}
			return false;
		}

		/// <summary>
		/// The first round lets PropertySelected processes react to the selected field, and a
		/// Cancel from any of them stops before anything is written. The fields those processes
		/// report changed then seed the PropertyChanged cascade. The cast of value to object[]
		/// throws InvalidCastException for any other non-null type.
		/// </summary>
		protected virtual bool ProcessFieldSelected(
			DocumentClass documentClass,
			PropertyInfo property,
			FieldProperties field,
			object value,
			BPItemDesigner designer,
			RevisionProcessCollection revisionProcessCollection )
		{
		  // Start of the run; the summary reports the seconds from here to the last transaction
		  // commit.
		  DateTime startTime = DateTime.Now;

			Queue<IFieldValueChanged> eventQueue = new Queue<IFieldValueChanged>();
			var eventPasses = new Dictionary<string, int>();

			List<FieldValueTransaction> transactions = new List<FieldValueTransaction>();

			// Throws InvalidCastException if the class's document properties are not
			// QFDocumentProperties.
			QFDocumentProperties documentProperties = (QFDocumentProperties)documentClass.DocumentProperties;
			FieldSelectedEvent fieldEvent = new FieldSelectedEvent( documentClass,
			                                                        designer,
			                                                        documentProperties.Fields,
			                                                        property, 
				                                                      new FieldValue(field.Name, (object[])value),
																															field,
																															transactions );

			FieldChangedEvent lastEvent = null;
			FieldChangedEvent nextToLastEvent = null;
			bool hadProcesses = false;

			foreach ( RevisionProcess process in revisionProcessCollection )
			{
				if ( process.Enabled )
				{
					if ( process.SupportsPropertyAction( SessionItemType.Document, RevisionPropertyAction.PropertySelected ) )
					{
						process.ProcessPropertyAction( documentClass, fieldEvent );
					}
				}
			}
			// Cancel is checked only after all processes have run, so a later process still runs
			// after an earlier one cancels.
			if ( fieldEvent.Cancel )
				return false;

			// The old value is read from the store, which is not written until the cascade ends,
			// so it is the value from before any process ran.
			foreach ( string changedFieldName in fieldEvent.ChangedFields )
			{
				object[] oldValueObj = documentProperties.Fields.GetFieldValue( changedFieldName );
				object[] nextToLastValueObj = ( nextToLastEvent != null ) ? nextToLastEvent.GetCurrentValue( changedFieldName ).Value.ToArray() : null;
				object[] currentValueObj = fieldEvent.GetCurrentValue( changedFieldName ).Value.ToArray();
				eventQueue.Enqueue(new FieldValueChanged( changedFieldName, oldValueObj, currentValueObj ) );
			}
			// The first round's committed transactions are handed to each FieldChangedEvent built
			// below, and the list is replaced after every pass in which processes run.
			transactions = new List<FieldValueTransaction>( fieldEvent.CommitedTransactions );

			// Changes are processed first in, first out, so follow-up changes queue behind those
			// already waiting. Each event gets the dequeued change as both its original and its
			// current value.
			while ( eventQueue.Count > 0 )
			{
				IFieldValueChanged lastFieldValue = eventQueue.Dequeue();
				lastEvent = new FieldChangedEvent( documentClass,
				                                      designer,
				                                      documentProperties.Fields,
				                                      property,
				                                      lastFieldValue,
				                                      lastFieldValue,
																							transactions );

				// Per-event logging is switched on only at High output verbosity.
				SetOutputLevel( lastEvent, QFSettings.Current.OutputPaneVerbosity );

				// The dictionary also records every field that passed through the queue; those
				// keys decide which fields are written after the loop.
				if ( !eventPasses.ContainsKey( lastFieldValue.FieldName ) )
				{
					eventPasses[ lastFieldValue.FieldName ] = 0;
				}
				else
				{
					eventPasses[ lastFieldValue.FieldName ]++;
				}

				// A skipped pass still becomes lastEvent and nextToLastEvent; it neither queues
				// follow-ups nor replaces the transaction list.
				if ( eventPasses[ lastFieldValue.FieldName ] < this.numberOfPassesForChangedFieldEvents )
				{
					foreach ( RevisionProcess process in revisionProcessCollection )
					{
						if ( process.Enabled )
						{
							if ( process.SupportsPropertyAction( SessionItemType.Document, RevisionPropertyAction.PropertyChanged ) )
							{
								// Cancel is cleared before each process, so each process's cancel
								// is judged on its own. hadProcesses becomes true once any process
								// finishes without cancelling.
								lastEvent.Cancel = false;
								process.ProcessPropertyAction( documentClass, lastEvent );

								if ( !lastEvent.Cancel )
								{
									hadProcesses = true;
								}
							}
						}
					}
					// Every field the processes report changed is queued again, including ones
					// already seen; the pass counter above keeps this from looping forever.
					foreach ( string changedFieldName in lastEvent.ChangedFields )
					{
						object[] oldValueObj = documentProperties.Fields.GetFieldValue( changedFieldName );
						Object[] nextToLastValueObj = ( nextToLastEvent != null ) ? nextToLastEvent.GetCurrentValue( changedFieldName ).Value.ToArray() : null;
						object[] currentValueObj = lastEvent.GetCurrentValue( changedFieldName ).Value.ToArray();
						eventQueue.Enqueue( new FieldValueChanged( changedFieldName,
						                                                  oldValueObj,
						                                                  currentValueObj ) );
					}

					transactions = new List<FieldValueTransaction>( lastEvent.CommitedTransactions );
				}
				nextToLastEvent = lastEvent;
			}

			bool changed = false;
			// The value written for every queued field comes from the final event alone. lastEvent
			// is null only when the first round reported no changed fields, and then nothing is
			// written and no summary is printed.
			if ( lastEvent != null )
			{
				foreach ( string fieldName in eventPasses.Keys )
				{
					documentProperties.Fields.FieldValueStore[ fieldName ] = lastEvent.GetCurrentValue( fieldName ).Value.ToArray();
					changed = true;
				}
				// The summary and details are printed before verification marks are applied.
				this.PostProcessFieldChangedEvent( startTime, documentClass, lastEvent, hadProcesses );
			}
			// Verification marks are applied after values, in commit order, so a later
			// transaction's mark for the same field replaces an earlier one. They are applied
			// even when no field changed, that is, when lastEvent is null.
			foreach ( FieldValueTransaction transaction in transactions )
			{
				if ( transaction.HasVerificationMap )
				{
					foreach ( string fieldName in transaction.FieldVerificationMarkMap.Keys )
					{
						documentProperties.Fields.FieldValueStore.SetVerificationMark( fieldName, transaction.FieldVerificationMarkMap[ fieldName ] );
					}
				}
			}
           
			// True whenever at least one field entered the queue, because every such field is
			// written once above.
			return changed;
		}

		/// <summary>
		/// Same cascade as ProcessFieldSelected, but the first round asks PropertyKeyUp processes
		/// and works on the document's own fields. There is no Cancel check after the first round.
		/// outputKey carries back the key the processes left on the event. The cast of currentValue
		/// to object[] throws for any other non-null type.
		/// </summary>
		protected virtual bool ProcessFieldKeyUp( IDocument document, 
			                                      PropertyInfo property,
			                                      FieldProperties field,
			                                      object currentValue,
			                                      Keys currentKey,
			                                      BPItemDesigner designer,
			                                      RevisionProcessCollection revisionProcessCollection,
			                                      out Keys outputKey )
		{
			DateTime startTime = DateTime.Now;

			Queue<IFieldValueChanged> eventQueue = new Queue<IFieldValueChanged>();
			var eventPasses = new Dictionary<string, int>();

			List<FieldValueTransaction> transactions = new List<FieldValueTransaction>();
			FieldKeyEvent fieldEvent = new FieldKeyEvent( document,
			                                              designer,
			                                              document.Fields,
			                                              property, 
														  new FieldValue(field.Name, (object[])currentValue ),
																																													currentKey,
																																													currentKey,
																				transactions );
			FieldChangedEvent lastEvent = null;
			FieldChangedEvent nextToLastEvent = null;
			bool hadProcesses = false;
			foreach ( RevisionProcess process in revisionProcessCollection )
			{
				if ( process.Enabled )
				{
					if ( process.SupportsPropertyAction( SessionItemType.Document, RevisionPropertyAction.PropertyKeyUp ) )
					{
						process.ProcessPropertyAction( document, fieldEvent );
					}
				}
			}
			// Processes may replace the key, so it is read back only after all of them have run.
			outputKey = fieldEvent.Key;
			foreach ( string changedFieldName in fieldEvent.ChangedFields )
			{
				// The old value comes from the store indexer, whereas ProcessFieldSelected uses
				// GetFieldValue.
				object[] oldValueObj = document.Fields.FieldValueStore[ changedFieldName ];
				object[] nextToLastValueObj = ( nextToLastEvent != null ) ? nextToLastEvent.GetCurrentValue( changedFieldName ).Value.ToArray() : null;
				object[] currentValueObj = fieldEvent.GetCurrentValue( changedFieldName ).Value.ToArray();
				eventQueue.Enqueue( new FieldValueChanged( changedFieldName, oldValueObj, currentValueObj ) );
				// Notifies the viewer only when the value really differs, with the properties of
				// the field that changed, which need not be the edited one.
				if ( (BPManager.Instance.CurrentItemDesigner != null) && ( FieldValueUtility.FieldValueDiffers( oldValueObj, currentValueObj ) ) )
				{
					((IPropertyViewerItemDesigner)BPManager.Instance.CurrentItemDesigner).OnPropertyChanged(
						"Fields",
						new Pair<FieldProperties, object[]>(document.Fields.FindField( changedFieldName ), oldValueObj),
						new Pair<FieldProperties, object[]>( document.Fields.FindField( changedFieldName ), currentValueObj ) );
				}
			}
			transactions = new List<FieldValueTransaction>( fieldEvent.CommitedTransactions );

			// The queue loop, pass limit and transaction hand-over work as in
			// ProcessFieldSelected.
			while ( eventQueue.Count > 0 )
			{
				IFieldValueChanged lastFieldValue = eventQueue.Dequeue();
				lastEvent = new FieldChangedEvent( document,
				                                   designer,
				                                   document.Fields,
				                                   property,
				                                   lastFieldValue,
				                                   lastFieldValue,
																			transactions );

				SetOutputLevel( lastEvent, QFSettings.Current.OutputPaneVerbosity );

				if ( !eventPasses.ContainsKey( lastFieldValue.FieldName ) )
				{
					eventPasses[ lastFieldValue.FieldName ] = 0;
				}
				else
				{
					eventPasses[ lastFieldValue.FieldName ]++;
				}

				if ( eventPasses[ lastFieldValue.FieldName ] < this.numberOfPassesForChangedFieldEvents )
				{
					foreach ( RevisionProcess process in revisionProcessCollection )
					{
						if ( process.Enabled )
						{
							if ( process.SupportsPropertyAction( SessionItemType.Document, RevisionPropertyAction.PropertyChanged ) )
							{
								lastEvent.Cancel = false;
								process.ProcessPropertyAction( document, lastEvent );

								if ( !lastEvent.Cancel )
								{
									hadProcesses = true;
								}
							}
						}
					}
					foreach ( string changedFieldName in lastEvent.ChangedFields )
					{
						object[] oldValueObj = document.Fields.FieldValueStore[ changedFieldName ];
						Object[] nextToLastValueObj = ( nextToLastEvent != null ) ? nextToLastEvent.GetCurrentValue( changedFieldName ).Value.ToArray() : null;
						object[] currentValueObj = lastEvent.GetCurrentValue( changedFieldName ).Value.ToArray();
						eventQueue.Enqueue( new FieldValueChanged( changedFieldName,
						                                                  oldValueObj,
						                                                  currentValueObj ) );
					}

					transactions = new List<FieldValueTransaction>( lastEvent.CommitedTransactions );
				}
				nextToLastEvent = lastEvent;
			}

			// Values are written before verification marks, so marks land on the final values.
			bool changed = false;
			if ( lastEvent != null )
			{
				foreach ( string fieldName in eventPasses.Keys )
				{
					document.Fields.FieldValueStore[ fieldName ] = lastEvent.GetCurrentValue( fieldName ).Value.ToArray();
					changed = true;
				}
				this.PostProcessFieldChangedEvent( startTime, document, lastEvent, hadProcesses );
			}
			if ( transactions != null )
			{
				// Marks are applied in commit order, so a later transaction's mark for a field is
				// set after an earlier one's.
				foreach ( FieldValueTransaction transaction in transactions )
				{
					if ( transaction.HasVerificationMap )
					{
						foreach ( string fieldName in transaction.FieldVerificationMarkMap.Keys )
						{
							document.Fields.FieldValueStore.SetVerificationMark( fieldName, transaction.FieldVerificationMarkMap[ fieldName ] );
						}
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// The user's edit is itself the first queued change, so no first round runs and there is
		/// no Cancel stage. Every event receives that edit as its original value, so processes deep
		/// in the cascade still see what the user changed. Written values and replaced marks are
		/// recorded for undo. The casts of oldValue and newValue to object[] throw for any other
		/// non-null type.
		/// </summary>
		protected virtual bool ProcessFieldChangedEvent( IDocument document, 
			                                             PropertyInfo property,
			                                             FieldProperties field,
			                                             object oldValue,
			                                             object newValue,
			                                             BPItemDesigner itemDesigner,
			                                             RevisionProcessCollection revisionProcessCollection )
		{
			DateTime startTime = DateTime.Now;

			Queue<IFieldValueChanged> eventQueue = new Queue<IFieldValueChanged>();
			var eventPasses = new Dictionary<string, int>();

			List<FieldValueTransaction> transactions = new List<FieldValueTransaction>();
			FieldChangedEvent lastEvent = null;
			FieldValueChanged firstEvent = new FieldValueChanged( field.Name, (object[])oldValue, (object[])newValue );
			eventQueue.Enqueue( firstEvent );
			FieldChangedEvent nextToLastEvent = null;
			bool hadProcessesExecute = false;

			// The queue starts with one entry, so lastEvent is always set once this loop ends.
			while ( eventQueue.Count > 0 )
			{
				IFieldValueChanged lastFieldValue = eventQueue.Dequeue();
				// Unlike the other handlers, the original value passed here is always the user's
				// first edit rather than the dequeued change.
				lastEvent = new FieldChangedEvent( document,
				                                      itemDesigner,
				                                      document.Fields,
				                                      property,
				                                      firstEvent,
				                                      lastFieldValue,
																							transactions );

				SetOutputLevel( lastEvent, QFSettings.Current.OutputPaneVerbosity );

				if ( !eventPasses.ContainsKey( lastFieldValue.FieldName ) )
				{
					eventPasses[ lastFieldValue.FieldName ] = 0;
				}
				else
				{
					eventPasses[ lastFieldValue.FieldName ]++;
				}

				if ( eventPasses[ lastFieldValue.FieldName ] < this.numberOfPassesForChangedFieldEvents )
				{
					foreach ( RevisionProcess process in revisionProcessCollection )
					{
						if ( process.Enabled )
						{
							if ( process.SupportsPropertyAction( SessionItemType.Document, RevisionPropertyAction.PropertyChanged ) )
							{
								lastEvent.Cancel = false;
								process.ProcessPropertyAction( document, lastEvent );

								if ( !lastEvent.Cancel )
								{
									hadProcessesExecute = true;
								}
							}
						}
					}
					foreach ( string changedFieldName in lastEvent.ChangedFields )
					{
						object[] oldValueObj = document.Fields.FieldValueStore[ changedFieldName ];
						oldValue = ( nextToLastEvent != null ) ? nextToLastEvent.GetCurrentValue( changedFieldName ).Value.ToArray() : null;
						object[] currentValueObj = lastEvent.GetCurrentValue( changedFieldName ).Value.ToArray();
						eventQueue.Enqueue( new FieldValueChanged( changedFieldName,
						                                                  oldValueObj,
						                                                  currentValueObj ) );
					}
					transactions = new List<FieldValueTransaction>( lastEvent.CommitedTransactions );
				}
				nextToLastEvent = lastEvent;
			}

			bool changed = false;
			if ( lastEvent != null )
			{
				// Store values are captured just before they are overwritten; these captured
				// values are what undo restores.
				Dictionary<string, object[]> oldValues = new Dictionary<string, object[]>();
				foreach ( string fieldName in eventPasses.Keys )
				{
					oldValues.Add( fieldName, (object[])document.Fields.FieldValueStore[ fieldName ] );
					document.Fields.FieldValueStore[ fieldName ] = lastEvent.GetCurrentValue( fieldName ).Value.ToArray();
					changed = true;
				}

				// When a new mark shares its MarkId with an existing mark on the same field, the
				// mark it displaces is kept for undo. A new mark with no such predecessor adds no
				// entry here.
				var replacedMarkIds = new List<Pair<string, FieldVerificationMark>>();
				foreach ( FieldValueTransaction transaction in transactions )
				{
					if ( transaction.HasVerificationMap )
					{
						foreach ( string fieldName in transaction.FieldVerificationMarkMap.Keys )
						{
							FieldVerificationMark newMark = transaction.FieldVerificationMarkMap[ fieldName ];
							var verificationMap = document.Fields.FieldValueStore.VerificationMap;
							FieldVerificationMarkMap markMap;
							if ( verificationMap.TryGetValue( fieldName, out markMap ) )
							{
								FieldVerificationMarkMap markIdMap = markMap;
								FieldVerificationMark replacedMark;
								if ( markIdMap.TryGetValue( newMark.MarkId, out replacedMark ) )
								{
									replacedMarkIds.Add( new Pair<string, FieldVerificationMark>( fieldName, replacedMark ) );
								}
							}
							document.Fields.FieldValueStore.SetVerificationMark( fieldName, newMark );
						}
					}
				}

				// Undo is recorded only when a session undo manager exists and has an undo stack
				// for this document. The finally block makes sure EndTransaction runs even if
				// building or adding the entry throws.
				if ( BPManager.Instance.CurrentSession.UndoManager != null )
				{
					IUndo<string> documentUndo = BPManager.Instance.CurrentSession.UndoManager[ document ];
					if ( documentUndo != null )
					{
						documentUndo.BeginTransaction();
						try
						{
							FieldChangedUndoData undoData = new FieldChangedUndoData( document, oldValues, replacedMarkIds );
							documentUndo.Add( FieldChanged, undoData );
						}
						finally
						{
							documentUndo.EndTransaction();
						}
					}
				}
				this.PostProcessFieldChangedEvent( startTime, document, lastEvent, hadProcessesExecute );
			}
			return changed;
		}

		/// <summary>
		/// Runs the cascade after a document has been processed. The first round asks processes
		/// that support PropertySelected and passes a DocumentProcessingEvent. Later events carry a
		/// null property because no single property triggered the run.
		/// </summary>
		protected virtual bool ProcessDocumentProcessed( IDocument document,
		                                                 BPItemDesigner designer, DocumentClass context,
		                                                 RevisionProcessCollection revisionProcessCollection )
		{
			DateTime startTime = DateTime.Now;

			Queue<IFieldValueChanged> eventQueue = new Queue<IFieldValueChanged>();
			var eventPasses = new Dictionary<string, int>();

			List<FieldValueTransaction> transactions = new List<FieldValueTransaction>();
			DocumentProcessingEvent fieldEvent = new DocumentProcessingEvent( document, designer, context, document.Fields );
			FieldChangedEvent lastEvent = null;
			FieldChangedEvent nextToLastEvent = null;
			bool hadProcesses = false;

			foreach ( RevisionProcess process in revisionProcessCollection )
			{
				if ( process.Enabled )
				{
					if ( process.SupportsPropertyAction( SessionItemType.Document, RevisionPropertyAction.PropertySelected ) )
					{
						process.ProcessPropertyAction( document, fieldEvent );
					}
				}
			}
			// A cancel from the first round leaves the store and verification marks untouched.
			if ( fieldEvent.Cancel )
				return false;

			foreach ( string changedFieldName in fieldEvent.ChangedFields )
			{
				object[] oldValueObj = document.Fields.FieldValueStore[ changedFieldName ];
				Object[] nextToLastValueObj = ( nextToLastEvent != null ) ? nextToLastEvent.GetCurrentValue( changedFieldName ).Value.ToArray() : null;
				object[] currentValueObj = fieldEvent.GetCurrentValue( changedFieldName ).Value.ToArray();
				eventQueue.Enqueue( new FieldValueChanged( changedFieldName, oldValueObj, currentValueObj ) );
			}
			transactions = new List<FieldValueTransaction>( fieldEvent.CommitedTransactions );

			while ( eventQueue.Count > 0 )
			{
				IFieldValueChanged lastFieldValue = eventQueue.Dequeue();
				lastEvent = new FieldChangedEvent( document,
				                                   designer,
				                                   document.Fields,
				                                   null,
				                                   lastFieldValue,
				                                   lastFieldValue,
																			transactions );

				SetOutputLevel( lastEvent, QFSettings.Current.OutputPaneVerbosity );

				if ( !eventPasses.ContainsKey( lastFieldValue.FieldName ) )
				{
					eventPasses[ lastFieldValue.FieldName ] = 0;
				}
				else
				{
					eventPasses[ lastFieldValue.FieldName ]++;
				}

				if ( eventPasses[ lastFieldValue.FieldName ] < this.numberOfPassesForChangedFieldEvents )
				{
					foreach ( RevisionProcess process in revisionProcessCollection )
					{
						if ( process.Enabled )
						{
							if ( process.SupportsPropertyAction( SessionItemType.Document, RevisionPropertyAction.PropertyChanged ) )
							{
								lastEvent.Cancel = false;
								process.ProcessPropertyAction( document, lastEvent );

								if ( !lastEvent.Cancel )
								{
									hadProcesses = true;
								}
							}
						}
					}
					foreach ( string changedFieldName in lastEvent.ChangedFields )
					{
						object[] oldValueObj = document.Fields.FieldValueStore[ changedFieldName ];
						Object[] nextToLastValueObj = ( nextToLastEvent != null ) ? nextToLastEvent.GetCurrentValue( changedFieldName ).Value.ToArray() : null;
						object[] currentValueObj = lastEvent.GetCurrentValue( changedFieldName ).Value.ToArray();
						eventQueue.Enqueue( new FieldValueChanged( changedFieldName,
						                                                  oldValueObj,
						                                                  currentValueObj ) );
					}

					transactions = new List<FieldValueTransaction>( lastEvent.CommitedTransactions );
				}
				nextToLastEvent = lastEvent;
			}

			// Writing, post-processing and mark application follow the same order as in
			// ProcessFieldKeyUp.
			bool changed = false;
			if ( lastEvent != null )
			{
				foreach ( string fieldName in eventPasses.Keys )
				{
					document.Fields.FieldValueStore[ fieldName ] = lastEvent.GetCurrentValue( fieldName ).Value.ToArray();
					changed = true;
				}
				this.PostProcessFieldChangedEvent( startTime, document, lastEvent, hadProcesses );
			}
			if ( transactions != null )
			{
				foreach ( FieldValueTransaction transaction in transactions )
				{
					if ( transaction.HasVerificationMap )
					{
						foreach ( string fieldName in transaction.FieldVerificationMarkMap.Keys )
						{
							document.Fields.FieldValueStore.SetVerificationMark( fieldName, transaction.FieldVerificationMarkMap[ fieldName ] );
						}
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// Builds the summary from the committed transactions and treats the last entry in the list
		/// as the latest commit. For example, 3 transactions with the last one committed 1.5
		/// seconds after startTime format Message_Summary with 3 and "1.50", because the N02 format
		/// keeps two decimals. With no transactions, the no-change message is used only if a
		/// process ran without cancelling; otherwise an empty message is still passed to
		/// ShowDebugMessage.
		/// </summary>
		protected virtual void PostProcessFieldChangedEvent( DateTime startTime, ISessionItem sessionItem, FieldChangedEvent fieldEvent, bool hadProcesses )
		{
			if ( this.printTransactionSummary )
			{
				string message = string.Empty;
				List<FieldValueTransaction> transactions = new List<FieldValueTransaction>( fieldEvent.CommitedTransactions );
				if ( transactions.Count > 0 )
				{
					DateTime lastCommit = transactions[ transactions.Count - 1 ].CommitTime;
					message = string.Format( Resources.Message_Summary, transactions.Count, ( lastCommit - startTime ).TotalSeconds.ToString( "N02" ) );
				}
				else if ( hadProcesses )
				{
					message = Resources.Message_NoFieldsChanged;
				}
				BaseProject.ShowDebugMessage( message );
			}
			if ( this.printTransactionDetails )
			{
				foreach ( FieldValueTransaction transaction in fieldEvent.CommitedTransactions )
				{
					transaction.PrintTransactionDetails( sessionItem );
				}
			}
		}

		/// <summary>
		/// The property argument is ignored; only the type of context decides.
		/// </summary>
		[NYI]
		protected virtual bool IsFieldsProperty( PropertyInfo property, object context )
		{
			return context is FieldProperties;
		}

		/// <summary>
		/// Logging is on only at High verbosity and off at every other level.
		/// </summary>
		private void SetOutputLevel( FieldChangedEvent fieldEvent, OutputVerbosity outputVerbosity )
		{
			fieldEvent.LogOutputMessages = ( outputVerbosity == OutputVerbosity.High );
		}

		/// <summary>
		/// Writes the recorded values and marks back while capturing the values and marks they
		/// replace. It then pushes those captured values as a new FieldChanged entry, so the
		/// restore can itself be reversed. The mark lookup indexes VerificationMap by field name
		/// and MarkId, so it depends on a mark still existing under that pair. Afterwards the
		/// document's Fields view is refreshed when it is the current item, and the Fields property
		/// is selected.
		/// </summary>
		internal static void UndoFieldChange( FieldChangedUndoData data )
		{
			IDocument document = data.Document;
			IDictionary<string, object[]> oldFieldValues = new Dictionary<string, object[]>();
			// Values are swapped one field at a time: the current value is saved before the
			// recorded one overwrites it.
			foreach ( KeyValuePair<string, object[]> pair in data.FieldValues )
			{
				oldFieldValues.Add( pair.Key, (object[])document.Fields.FieldValueStore[ pair.Key ] );
				document.Fields.FieldValueStore[ pair.Key ] = pair.Value;
			}

			var newVerificationMarks = new List<Pair<string, FieldVerificationMark>>();
			foreach ( var verificationMark in data.VerificationMarks )
			{
				FieldVerificationMark existingMark =
					document.Fields.FieldValueStore.VerificationMap[ verificationMark.First ][ verificationMark.Second.MarkId ];
				newVerificationMarks.Add( new Pair<string, FieldVerificationMark>( verificationMark.First, existingMark ) );
				document.Fields.FieldValueStore.SetVerificationMark( verificationMark.First, verificationMark.Second );
			}

			if ( BPManager.Instance.CurrentSession.UndoManager != null )
			{
				IUndo<string> documentUndo = BPManager.Instance.CurrentSession.UndoManager[ document ];
				if ( documentUndo != null )
				{
					documentUndo.BeginTransaction();
					try
					{
						FieldChangedUndoData undoData = new FieldChangedUndoData( document, oldFieldValues, newVerificationMarks );
						documentUndo.Add( FieldChanged, undoData );
					}
					finally
					{
						documentUndo.EndTransaction();
					}
				}

				// The refresh sits inside the undo-manager check, so it is skipped when there is
				// no undo manager.
				if ( document == BPManager.Instance.CurrentItem )
				{
					BPManager.Instance.ItemProcessor.UpdateItem( document, "Fields" );
				}
			}
			BPManager.Instance.PropertyViewer.SelectProperty( "Fields" );
		}

		/// <summary>
		/// Holds what one field-change undo entry needs: the document's key, the field values to
		/// restore, and the marks to put back.
		/// </summary>
		internal class FieldChangedUndoData
		{
			private string documentKey;
			private IDictionary<string, object[]> fieldValues;
			private IList<Pair<string, FieldVerificationMark>> verificationMarks;

			public FieldChangedUndoData( IDocument document, IDictionary<string, object[]> fieldValues, IList<Pair<string, FieldVerificationMark>> verificationMarks )
			{
				// Only the key is kept, and the document is looked up again each time Document is
				// read.
				this.documentKey = document.Key;
				// Both collections are stored as given, not copied.
				this.fieldValues = fieldValues;
				this.verificationMarks = verificationMarks;
			}

			public IDocument Document
			{
				get
				{
					// Yields null when the found item is not an IDocument.
					return BPManager.Instance.ItemFinder.FindItem( this.documentKey ) as IDocument;
				}
			}

			public IDictionary<string, object[]> FieldValues
			{
				get { return this.fieldValues; }
			}

			public IList<Pair<string, FieldVerificationMark>> VerificationMarks
			{
				get { return this.verificationMarks; }
			}
		}
	  }
}
