/*
 * Checks, when a field event fires on a document, whether a database lookup built from the
 * configured criteria returns a result, and marks each configured verification field as verified
 * or unverified. PerformAction opens an Adapter on Source, resolves document and field tokens into
 * the query values and runs the query. It then hands a non-empty result to ProcessResults and
 * anything else to ProcessNullResults. Both handlers write through one field-value transaction
 * that is committed even when a field fails. A per-instance mark string is registered with
 * FieldVerificationManager at construction, re-keyed when a session supplies a saved mark, and
 * unregistered in Dispose. Errors are turned into output messages and shown rather than rethrown.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

using Obnevio.Base;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Runtime.Revision;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.Processes.Revision.UI;
using Obnevio.UI.EditPanel;
using Obnevio.QuickFields.Processes.Revision.Design;

namespace Obnevio.QuickFields.Processes.Revision
{
    /// <summary>
    /// Summary description for RealTimeFieldVerification.
    /// </summary>
    [SRDisplayNameAttribute("RealTimeFieldVerification_Name")]
    [SRDescriptionAttribute("RealTimeFieldVerification_Description")]
    [SRBitmapAttribute("RealTimeFieldVerification")]
    [Designer(typeof(VerificationProcessDesigner), typeof(DataProcessDesigner))]
    [LicenseFlag( "Lookup" )]
    public class RealTimeFieldVerificationProcess : DataRevisionProcess
    {
        /// <summary>
        /// Key under which this instance is registered with FieldVerificationManager and passed to
        /// SetFieldVerificationMark. The GUID suffix keeps each new instance's key distinct, and a
        /// session read can replace it with a saved value.
        /// </summary>
        private string verificationMark = "RTV_" + Guid.NewGuid().ToString();
        private TokenVerificationInformation criteria = new TokenVerificationInformation();
        /// <summary>
        /// Defaults to logging only unverified fields; HasOptionFlag reads these bits when results
        /// are processed.
        /// </summary>
        private FieldVerificationFlags options = FieldVerificationFlags.LogUnverifiedMessages;

        /// <summary>
        /// Registration happens here, so every constructed instance, including those made by
        /// CreateNewInstance for clones, is known to the manager under its fresh mark until Dispose
        /// unregisters it.
        /// </summary>
        public RealTimeFieldVerificationProcess()
        {
            Action = new DataVerificationProcessAction();
            this.Description = Resources.RealTimeFieldVerification_DefaultDescription;
            FieldVerificationManager.RegisterInstance( this.verificationMark, this );
            // Without the Lookup license feature the process is kept disabled.
            AlwaysDisabled = !QFLicenseManager.HasFeature( "Lookup" );
        }

        #region Properties
        [Browsable( true )]
        [Sortable( 70 )]
        [EditControl( typeof( EditRadioEnumControl ), false, ConstructorArguments = new object[] { typeof( FieldVerificationFlags ) } )]
        [SRDisplayName( "Options" )]
        public virtual FieldVerificationFlags Options
        {
            get
            {
                return options;
            }
            set
            {
                options = value;
            }
        }

        [Browsable( true )]
        [Sortable( 40 )]
        [EditControl( typeof( VerificationCriteriaControl ), false )]
        [SRDisplayName( "CriteriaDisplayName" )]
        public TokenVerificationInformation Criteria
        {
            get
            {
                return criteria;
            }
            set
            {
                criteria = value;
            }
        }

        /// <summary>
        /// Overridden only to attach the verification action editor and display settings; storage
        /// stays in the base class.
        /// </summary>
        [EditControl( typeof( VerificationActionControl ), false )]
        [SRDisplayName( "ActionDisplayName" )]
        [Sortable( 50 )]
        public override DataProcessAction Action
        {
            get
            {
                return base.Action;
            }
            set
            {
                base.Action = value;
            }
        }

        [Browsable( false )]
        public DataVerificationProcessAction OutputFieldAction
        {
            // Casts Action, so any action that is not a DataVerificationProcessAction makes this
            // getter throw InvalidCastException. The constructor and ResetProperties both install
            // the expected type.
            get
            {
                return ( DataVerificationProcessAction )this.Action;
            }
        }
        #endregion

        /// <summary>
        /// For document items the answer depends only on the Lookup license feature, whatever the
        /// action; other item types defer to the base class.
        /// </summary>
        public override bool SupportsPropertyAction( SessionItemType itemType, RevisionPropertyAction action )
        {
            if( itemType == SessionItemType.Document )
                return QFLicenseManager.HasFeature( "Lookup" );
            else
                return base.SupportsPropertyAction( itemType, action );
        }

        public bool HasOptionFlag( FieldVerificationFlags option )
        {
            // True only when every bit of option is set in options. A mask combining two flags
            // needs both to be present, and a zero mask is always true.
            return ( options & option ) == option;
        }

        #region Process Actions
        /// <summary>
        /// Options are left as they were; only the criteria, trigger and action return to fresh
        /// defaults.
        /// </summary>
        protected internal override void ResetProperties()
        {
            criteria = new TokenVerificationInformation();
            Trigger = new DataProcessTrigger();
            Action = new DataVerificationProcessAction();
        }

        /// <summary>
        /// Runs the lookup only when the criteria are configured and a Source exists; otherwise it
        /// reports an error naming the first missing piece. Any exception, including one thrown by
        /// the result handlers, lands in the outer catch, so a failed lookup does not propagate to
        /// the caller of the process.
        /// </summary>
        protected override void PerformAction( ISessionItem item, IFieldEvent fieldEvent )
        {
            QFDocument doc = item as QFDocument;
            try
            {
                if( criteria.IsConfigured && Source != null )
                {
                    using( Adapter adapter = new Adapter( Source ) )
                    {
                        adapter.CreateAdapter();
                        // The local shadows the field: token values are resolved into the Criteria
                        // produced by ConvertToCriteria, not into the configured
                        // TokenVerificationInformation.
                        Criteria criteria = this.criteria.ConvertToCriteria();
                        // Stays empty and is passed unchanged to whichever result handler runs.
                        string inputValue = string.Empty;
                        using( BPTokenResolver resolver = new BPTokenResolver( doc.Tokens ) )
                        {
                            // The field callbacks, with fieldEvent as UserData, let tokens that
                            // refer to document fields resolve against the values of the current
                            // field event.
                            resolver.CustomTokenCallback = ResolveFieldToken;
                            resolver.UserData = fieldEvent;
                            resolver.CustomShouldResolveTokenCallback = ShouldResolveFieldToken;

                            // A custom query takes its values from its parameters and a plain
                            // criteria list from each criterion; only the branch in use is
                            // resolved.
                            if( criteria.HasCustomQuery )
                            {
                                foreach( InputParameter parameter in criteria.CustomCriteriaParameters )
                                {
                                    parameter.Value = resolver.ResolveTokens( parameter.Value );
                                }
                            }
                            else
                            {
                                foreach( Criterion criterion in criteria )
                                {
                                    criterion.Value = resolver.ResolveTokens( criterion.Value );
                                }
                            }
                        }

                        // The resolver has already been disposed at this point; the command is
                        // built from the values resolved into the local criteria.
                        adapter.InitializeCommand( criteria );
                        List<Pair<string, string>> results = null;
                        try
                        {
                            results = adapter.ExecuteFirstResult();
                        }
                        catch( Obnevio.Project.Data.Runtime.DataTypeMismatchException e )
                        {
                            // A type mismatch is reported to both sinks and shown. Execution then
                            // continues with results still null, so the fields are treated as
                            // unverified.
                            Exception qException = ER.NewInvalidOperationException( 4201, e );
                            OutputMessage message = new OutputMessage( qException.Message, OutputMessageType.Error );
                            if( BPManager.Instance.ProcessResults != null )
                            {
                                BPManager.Instance.ProcessResults.AddMessage( message );
                            }
                            if( BPManager.Instance.OutputViewer != null )
                            {
                                BPManager.Instance.OutputViewer.AddMessage( message );
                            }
                            BaseProject.ShowErrorMessage( qException, true );
                        }

                        // Both null and an empty list count as no match.
                        if( results == null || results.Count == 0 )
                        {
                            ProcessNullResults( item, fieldEvent, inputValue );
                        }
                        else
                        {
                            ProcessResults( item, fieldEvent, results, inputValue );
                        }
                    }
                }
                else
                {
                    // Checks run in the order Source, Table, Column. When all three are present
                    // but the criteria still report not configured, the same code as for a missing
                    // Source is used.
                    Exception qException = null;
                    if( Source == null )
                    {
                        qException = ER.NewInvalidOperationException( 4202 );
                    }
                    else if( criteria.Table == null )
                    {
                        qException = ER.NewInvalidOperationException( 4203 );
                    }
                    else if( criteria.Column == null )
                    {
                        qException = ER.NewInvalidOperationException( 4204 );
                    }
                    else
                    {
                        qException = ER.NewInvalidOperationException( 4202 );
                    }
                    // This message carries the document and process name, so it is tied to the
                    // item being processed.
                    OutputMessage message = new OutputMessage( qException.Message, OutputMessageType.Error, doc, Name );

                    if( BPManager.Instance.ProcessResults != null )
                    {
                        BPManager.Instance.ProcessResults.AddMessage( message );
                    }
                    if( BPManager.Instance.OutputViewer != null )
                    {
                        BPManager.Instance.OutputViewer.AddMessage( message );
                    }
                    BaseProject.ShowErrorMessage( qException, true );
                }
            }
            catch( Exception ex )
            {
                // Messages go to every sink that exists, then the error is shown; nothing is
                // rethrown.
                OutputMessage message = new OutputMessage( ex.Message, OutputMessageType.Error, doc, Name );
                if( BPManager.Instance.ProcessResults != null )
                {
                    BPManager.Instance.ProcessResults.AddMessage( message );
                }
                if( BPManager.Instance.OutputViewer != null )
                {
                    BPManager.Instance.OutputViewer.AddMessage( message );
                }
                BaseProject.ShowErrorMessage( ex, true );
            }
        }

        /// <summary>
        /// The returned values are not read here: a non-empty result alone marks every verification
        /// field as verified. Each field's MarkField setting is passed along with the mark.
        /// </summary>
        protected virtual void ProcessResults( ISessionItem item, IFieldEvent fieldEvent, List<Pair<string, string>> results, string inputValue )
        {
            // All marks go into one transaction opened with false as its second argument.
            // Committing in finally keeps any marks already set even when a later field throws.
            IFieldValueTransaction trans = fieldEvent.BeginFieldValueTransaction( Name, false );
            try
            {
                foreach( DataVerificationField outputField in OutputFieldAction.VerificationFields )
                {
                    if( HasOptionFlag( FieldVerificationFlags.LogVerifiedMessages ) )
                    {
                        string messageText = string.Format( CultureInfo.CurrentCulture, Resources.FieldVerification_VerifiedMessage, outputField.Field.Name );
                        OutputMessage message = new OutputMessage( messageText, OutputMessageType.Information, item as IDocument );
                        message.Process = this.Name;

                        message.NonFocusing = true;
                        // The message is added only when ProcessResults exists.
                        if( BPManager.Instance.ProcessResults != null )
                        {
                            BPManager.Instance.ProcessResults.AddMessage( message );
                        }
                    }
                    // handle verify checkbox
                    SetFieldVerificationMark( trans, outputField.Field.Name, true, outputField.MarkField, verificationMark );
                }
            }
            finally
            {
                trans.CommitTransaction();
            }
        }

        /// <summary>
        /// Marks every verification field unverified, optionally logs each one, and clears fields
        /// whose ClearData is set.
        /// </summary>
        protected virtual void ProcessNullResults( ISessionItem item, IFieldEvent fieldEvent, string inputValue )
        {
            IFieldValueTransaction trans = fieldEvent.BeginFieldValueTransaction( Name, false );
            try
            {
                foreach( DataVerificationField outputField in OutputFieldAction.VerificationFields )
                {
                    // handle verify checkbox
                    SetFieldVerificationMark( trans, outputField.Field.Name, false, outputField.MarkField, verificationMark );

                    // logging
                    if( HasOptionFlag( FieldVerificationFlags.LogUnverifiedMessages ) )
                    {
                        string message = string.Format( CultureInfo.CurrentCulture, Resources.FieldVerfication_UnverifiedMessage, outputField.Field.Name );
                        OutputMessage msg = new OutputMessage( message, OutputMessageType.Information, item as IDocument );
                        msg.NonFocusing = true;
                        msg.Process = Name;
                        try
                        {
                            // Unverified messages go to ProcessResults when it exists and only
                            // otherwise to the OutputViewer. A failure while logging is shown, and
                            // the loop goes on to the next field.
                            if( BPManager.Instance.ProcessResults != null )
                            {
                                BPManager.Instance.ProcessResults.AddMessage( msg );
                            }
                            else if( BPManager.Instance.OutputViewer != null )
                            {
                                BPManager.Instance.OutputViewer.AddMessage( msg );
                            }
                        }
                        catch( Exception ex )
                        {
                            BaseProject.ShowErrorMessage( ex );
                        }
                    }

                    // handle clear checkbox.
                    if( outputField.ClearData )
                    {
                        IFieldValue value = fieldEvent.GetCurrentValue( outputField.Field.Name );
                        // Deletion is skipped for values already deleted or empty, so no redundant
                        // delete enters the transaction.
                        if( !value.IsDeleted && !IsFieldValueEmpty( value.Value ) )
                        {
                            trans.DeleteField( value.FieldName );
                        }
                    }
                }
            }
            finally
            {
                trans.CommitTransaction();
            }
        }
        #endregion

        #region RevisionProcess Overrides
        /// <summary>
        /// Used for cloning; the new instance registers its own fresh mark in its constructor.
        /// </summary>
        protected override RevisionProcess CreateNewInstance()
        {
            return new RealTimeFieldVerificationProcess();
        }

        /// <summary>
        /// Gives the clone its own copy of the criteria through Clone, then lets the base class
        /// copy its part. The clone keeps the mark its constructor generated.
        /// </summary>
        protected override void OnCloneProperties( RevisionProcess process )
        {
            ( ( RealTimeFieldVerificationProcess )process ).criteria = criteria.Clone();
            base.OnCloneProperties( process );
        }

        /// <summary>
        /// Writes the base properties, then the criteria, then the VerificationMark element;
        /// OnReadSessionXmlProperties reads them back in the same order.
        /// </summary>
        protected override void OnWriteSessionXmlProperties( XmlWriter writer, IServiceProvider provider )
        {
            base.OnWriteSessionXmlProperties( writer, provider );
            criteria.WriteXml( writer, provider );
            writer.WriteElementString( "VerificationMark", verificationMark );
        }

        protected override void OnReadSessionXmlProperties( XmlReader reader, Version version, IServiceProvider provider )
        {
            base.OnReadSessionXmlProperties( reader, version, provider );
            criteria.ReadXml( reader, version, provider );

            // The mark element is optional, and when it is absent the generated mark stays. When
            // it is present, the manager's registration moves from the old key to the saved one,
            // so lookups by mark still find this instance.
            if( reader.Name == "VerificationMark" )
            {
                string oldMark = verificationMark;
                verificationMark = reader.ReadElementContentAsString();
                FieldVerificationManager.ChangeRegistration( oldMark, verificationMark );
            }
        }

        protected override void Dispose( bool disposing )
        {
            // Removes the manager's entry for this instance before the base disposal runs.
            FieldVerificationManager.UnregisterIntsance( verificationMark );
            base.Dispose( disposing );
        }

        #endregion
    }
}
