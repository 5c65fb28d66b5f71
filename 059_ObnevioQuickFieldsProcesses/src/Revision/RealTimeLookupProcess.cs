/*
 * Fills document fields from a database lookup when a field event fires. RunLookup builds the
 * query from the configured Criteria, resolves document and field tokens into its values and
 * executes it. It routes a returned result to ProcessResults and a null result to
 * ProcessNullResults. ProcessResults writes each output field's resolved value through one
 * field-value transaction and sets its verification mark, while ProcessNullResults marks fields
 * unverified and can clear them. The instance registers a mark string with
 * FieldVerificationManager, re-keys it when a session supplies a saved one, and unregisters it on
 * Dispose. GetTokens exposes one token per column of the lookup table.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Obnevio.Base;
using Obnevio.Project;
using Obnevio.ComponentModel;
using Obnevio.Collections;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Runtime.Revision;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.Processes.Revision.UI;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

using Obnevio.UI.EditPanel;
using Obnevio.QuickFields.Processes.Revision.Design;

namespace Obnevio.QuickFields.Processes.Revision
{
    [SRDisplayNameAttribute( "RealTimeLookup_Name" )]
    [SRDescriptionAttribute( "RealTimeLookup_Description" )]
    [SRBitmapAttribute( "RealTimeLookup" )]
    [Designer( typeof( LookupProcessDesigner ), typeof( DataProcessDesigner ) )]
    [Designer( typeof( RtlCriteriaFieldVerbDesigner ), typeof( RevisionProcessFieldVerbDesigner ) )]
    [Designer( typeof( RtlOutputFieldVerbDesigner ), typeof( RevisionProcessFieldVerbDesigner ) )]
    [LicenseFlag( "Lookup" )]
    public class RealTimeLookupProcess : DataRevisionProcess
    {
        /// <summary>
        /// Registration key passed to SetFieldVerificationMark. The GUID suffix makes each new
        /// instance's key distinct, but clones are given the source's key and sessions can load a
        /// saved one.
        /// </summary>
        private string verificationMark = "RTL_" + Guid.NewGuid().ToString();
        /// <summary>
        /// Defaults to field icons only; ClearFields, FieldVerification and VerbosityLevel are read
        /// through HasOptionFlag.
        /// </summary>
        private LookupOptionFlags options = LookupOptionFlags.FieldIcons;
        private Criteria criteria = new Criteria();

        /// <summary>
        /// Registers under the fresh mark; without the Lookup license feature the process is kept
        /// disabled.
        /// </summary>
        public RealTimeLookupProcess()
        {
            Action = new DataOutputFieldProcessAction();
            this.Description = Resources.RealTimeLookup_DefaultDescription;
            FieldVerificationManager.RegisterInstance( this.verificationMark, this );
            AlwaysDisabled = !QFLicenseManager.HasFeature( "Lookup" );
        }

        #region Properties
        [Browsable( true )]
        [Sortable( 70 )]
        [EditControl( typeof( EditRadioEnumControl ), false, ConstructorArguments = new object[] { typeof( LookupOptionFlags ) } )]
        [SRDisplayName( "Options" )]
        public virtual LookupOptionFlags Options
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
        [EditControl( typeof( CriteriaEditControl ), false )]
        [SRDisplayName( "CriteriaDisplayName" )]
        public virtual Criteria Criteria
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

        [Browsable( false )]
        public DataOutputFieldProcessAction OutputFieldAction
        {
            // Casts Action, so any action that is not a DataOutputFieldProcessAction makes this
            // getter throw InvalidCastException. The constructor and ResetProperties both install
            // the expected type.
            get
            {
                return ( DataOutputFieldProcessAction )this.Action;
            }
        }
        #endregion

        /// <summary>
        /// For document items only the Lookup license feature decides; other item types defer to
        /// the base class.
        /// </summary>
        public override bool SupportsPropertyAction( SessionItemType itemType, RevisionPropertyAction action )
        {
            if( itemType == SessionItemType.Document )
                return QFLicenseManager.HasFeature( "Lookup" );
            else
                return base.SupportsPropertyAction( itemType, action );
        }

        /// <summary>
        /// Returns one token per column of the lookup table, typed by the column and owned by this
        /// process. For a column named City, the token text is the column-token prefix resource, a
        /// dot, and City. With no criteria, table or columns the list is empty.
        /// </summary>
        public override ReadOnlyCollection<Token> GetTokens()
        {
            List<Token> tokens = new List<Token>();
            if( criteria != null && criteria.Table != null && criteria.Table.Columns != null )
            {
                foreach( Column column in criteria.Table.Columns )
                {
                    Token t = new Token( string.Format( "{0}.{1}", Resources.DataProcessColumnTokenPrefix, column.Name ), column.Type, this );
                    tokens.Add( t );
                }
            }
            return tokens.AsReadOnly();
        }

        public bool HasOptionFlag( LookupOptionFlags option )
        {
            // True only when every bit of option is set in options; a zero mask is always true.
            return( options & option ) == option;
        }

        /// <summary>
        /// Registers the current mark again before base initialization. By then a clone or a
        /// session read may have replaced the constructor's mark, and this maps that mark to this
        /// instance.
        /// </summary>
        public override void Initialize( IServiceProvider provider, object value )
        {
            FieldVerificationManager.RegisterInstance( this.verificationMark, this );
            base.Initialize( provider, value );
        }


        #region Process Actions
        /// <summary>
        /// Options are left as they were; only criteria, trigger and action are replaced with fresh
        /// defaults.
        /// </summary>
        protected internal override void ResetProperties()
        {
            Criteria = new Criteria();
            Trigger = new DataProcessTrigger();
            Action = new DataOutputFieldProcessAction();
        }

        protected override void PerformAction( ISessionItem item, IFieldEvent fieldEvent )
        {
            RunLookup( item, fieldEvent );
        }

        /// <summary>
        /// Every exception from building the adapter through the result handlers is caught,
        /// reported to each existing sink and shown, never rethrown.
        /// </summary>
        protected virtual void RunLookup( ISessionItem item, IFieldEvent fieldEvent )
        {
            QFDocument doc = item as QFDocument;
            try
            {
                using( Adapter adapter = new Adapter( Source ) )
                {
                    adapter.CreateAdapter();
                    // Tokens are resolved into a Criteria constructed from the configured one, and
                    // the command is built from that instance.
                    Criteria criteria = new Criteria( this.Criteria);
                    using( BPTokenResolver resolver = new BPTokenResolver( doc.Tokens ) )
                    {
                        // The field callbacks, with fieldEvent as UserData, let field tokens
                        // resolve against the current field event's values.
                        resolver.CustomTokenCallback = ResolveFieldToken;
                        resolver.UserData = fieldEvent;
                        resolver.CustomShouldResolveTokenCallback = ShouldResolveFieldToken;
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
                    adapter.InitializeCommand( criteria );

                    List<Pair<string, string>> results = null;
                    try
                    {
                        results = adapter.ExecuteFirstResult();
                    }
                    catch( Obnevio.Project.Data.Runtime.DataTypeMismatchException e )
                    {
                        // A type mismatch is reported and results stays null, so the null-results
                        // path runs.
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

                    // Only null counts as no result here; a non-null list, even an empty one, goes
                    // to ProcessResults.
                    if( results == null )
                    {
                        ProcessNullResults( item, fieldEvent );
                    }
                    else
                    {
                        ProcessResults( item, fieldEvent, results );
                    }
                }
            }
            catch( Exception ex )
            {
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

        protected virtual void ProcessResults( ISessionItem item, IFieldEvent fieldEvent, List<Pair<string, string>> results )
        {
            // The VerbosityLevel option is passed into the transaction. Committing in finally
            // keeps changes already queued if a later field throws, and the exception then reaches
            // RunLookup's catch.
            IFieldValueTransaction trans = fieldEvent.BeginFieldValueTransaction( Name, HasOptionFlag( LookupOptionFlags.VerbosityLevel ) );

            try
            {
                foreach( DataOutputField outputField in OutputFieldAction.OutputFields )
                {
                    bool fieldVerified = true;
                    // ResolveResultTokens expands the field's value against the result pairs and
                    // reports fieldVerified, which drives the mark below.
                    string result = ResolveResultTokens( item, results, outputField.Value, fieldEvent, out fieldVerified );
                    List<object> values = new List<object>();
                    // Only the default case exists, so every field type receives the resolved
                    // string as a single value.
                    switch( outputField.Field.Type )
                    {
                        default:
                            values.Add( result );
                            break;
                    }

                    // handle verify checkbox
                    SetFieldVerificationMark( trans, outputField.Field.Name, fieldVerified, HasOptionFlag( LookupOptionFlags.FieldVerification ), verificationMark );

                    // add the value if it is different
                    IFieldValue fValue = fieldEvent.GetCurrentValue( outputField.Field.Name );
                    // A change is queued only when the current value is deleted or differs from
                    // the new one, so an unchanged field adds nothing to the transaction.
                    if( fValue.IsDeleted || FieldValueDiffers( fValue.Value, values.ToArray() ) )
                    {
                        trans.AddChange( outputField.Field.Name, values );
                    }
                }
            }
            finally
            {
                trans.CommitTransaction();
            }
        }

        /// <summary>
        /// Marks every output field unverified. With ClearFields set, it also deletes each field
        /// that currently holds a non-empty, undeleted value.
        /// </summary>
        protected virtual void ProcessNullResults( ISessionItem item, IFieldEvent fieldEvent )
        {
            IFieldValueTransaction trans = fieldEvent.BeginFieldValueTransaction( Name, HasOptionFlag( LookupOptionFlags.VerbosityLevel ) );

            try
            {
                foreach( DataOutputField outputField in OutputFieldAction.OutputFields )
                {
                    // handle verify checkbox
                    SetFieldVerificationMark( trans, outputField.Field.Name, false, HasOptionFlag( LookupOptionFlags.FieldVerification ), verificationMark );

                    // clear field is true.
                    if( HasOptionFlag( LookupOptionFlags.ClearFields ) )
                    {
                        IFieldValue value = fieldEvent.GetCurrentValue( outputField.Field.Name );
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
        protected override RevisionProcess CreateNewInstance()
        {
            return new RealTimeLookupProcess();
        }

        /// <summary>
        /// Copies the criteria through Clone and the options and mark directly, so the clone shares
        /// this process's mark string instead of the one its constructor generated. The base class
        /// copies its part afterward.
        /// </summary>
        protected override void OnCloneProperties( RevisionProcess process )
        {
            ( ( RealTimeLookupProcess )process ).criteria = criteria.Clone();
            ( ( RealTimeLookupProcess )process ).Options = Options;
            ( ( RealTimeLookupProcess )process ).verificationMark = verificationMark;
            base.OnCloneProperties( process );
        }

        protected override void OnWriteSessionXmlProperties( XmlWriter writer, IServiceProvider provider )
        {
            // Writes the base properties, then the criteria, the option flags and the mark, in the
            // order OnReadSessionXmlProperties expects.
            base.OnWriteSessionXmlProperties( writer, provider );
            criteria.WriteXml( writer, provider );
            writer.WriteElementString( "OptionFlags", options.ToString() );
            writer.WriteElementString( "VerificationMark", verificationMark );
        }

        protected override void OnReadSessionXmlProperties( XmlReader reader, Version version, IServiceProvider provider )
        {
            base.OnReadSessionXmlProperties( reader, version, provider );
            criteria.ReadXml( reader, version, provider );
            // Each element is optional and read in write order. Enum.Parse accepts the text
            // options.ToString wrote and throws on an unknown name.
            if( reader.Name == "OptionFlags" )
            {
                options = ( LookupOptionFlags )Enum.Parse( typeof( LookupOptionFlags ), reader.ReadElementContentAsString() );
            }
            // A LoggingLevel element, if present, is read past and its value discarded so the
            // reader reaches the mark element.
            if( reader.Name == "LoggingLevel" )
            {
                reader.ReadElementContentAsString();
            }

            // When a saved mark is present, the manager's registration moves from the current key
            // to the saved one.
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
