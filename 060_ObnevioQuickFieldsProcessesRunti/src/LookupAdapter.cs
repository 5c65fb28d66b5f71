using System.Collections.Generic;

using Obnevio.Project.Data;

namespace Obnevio.QuickFields.Processes.Runtime
{
    /// <summary>
    /// An adapter for running lookup lists
    /// </summary>
    public class LookupAdapter : Adapter
    {
        #region Attributes
        private SourceInformation sourceInformation;
        private Criteria criteria;
        /// <summary>
        /// Built on the first ShouldExecute call and reused. Later edits to the criteria are not
        /// reflected until InitializeTokenList runs again.
        /// </summary>
        private List<string> tokensInProcess;
        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates the Look Up Adapter.
        /// </summary>
        /// <param name="source">Source information to get the lookup list information.</param>
        public LookupAdapter(SourceInformation source) : base(source)
        {
        }


        /// <summary>
        /// Instantiates the Look Up Adapter.
        /// </summary>
        /// <param name="criteria">List for the look up list.</param>
        /// <param name="source">Source information returns a look up list.</param>
        public LookupAdapter(Criteria criteria, SourceInformation source) : base(source)
        {
            this.criteria = criteria;
            this.sourceInformation = source;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Specifies the list that is returned from the Criteria
        /// </summary>
        public Criteria Criteria
        {
            get { return criteria; }
            set { criteria = value; }
        }

        /// <summary>
        /// Gets or sets the source information of the lookup list.
        /// </summary>
        public SourceInformation SourceInformation
        {
            get { return sourceInformation; }
            set { sourceInformation = value; }
        }
        #endregion

        #region Public Methods
        
        /// <summary>
        /// Check whether or not if it is possible to execute the query.
        /// In this method, tokens found in the criteria are checked to see
        /// if they are known by the QF process. If an unknown token is found,
        /// the query should not be executed.
        /// </summary>
        /// <returns></returns>
        public bool ShouldExecute(
            Interop.BPINTERFACES10Lib.IBPTokenManager tokenManager)
        {
            if(this.tokensInProcess == null)
                InitializeTokenList();

            // cache unknown tokens so we don't have to repeatedly check
            Dictionary<string, bool> seenTokenMap = new Dictionary<string, bool>();

            bool isValid = true;
            // The loop stops at the first unknown token. An empty list returns true without
            // calling the token manager.
            for(int i = 0; i < tokensInProcess.Count && isValid; i++)
            {
                string token = tokensInProcess[i];
                // Each distinct token is checked only once. For example, tokens A, B, A make two
                // IsToken calls.
                if(!seenTokenMap.ContainsKey(token))
                {
                    isValid &= tokenManager.IsToken(token);
                    seenTokenMap[token] = isValid;
                }
            }
            return isValid;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Used only for test purpose.
        /// </summary>
        internal int ExecuteResultCount()
        {
            if ( this.IsNull )
                ConfigureAdapter();

            List<Obnevio.Collections.Pair<string, string>> firstResult = ExecuteFirstResult();
            if(firstResult != null)
                return firstResult.Count;
            // A null result counts as zero rows.
            return 0;
        }

        /// <summary>
        /// Executes a predefined lookup list using the result of the command. 
        /// </summary>
        /// <returns></returns>
        public List<Obnevio.Collections.Pair<string, string>> Execute(
            Interop.BPINTERFACES10Lib.IBPTokenManager tokenManager,
            Interop.BPINTERFACES10Lib.IBPTokenResolver resolver)
        {
            // When the adapter is first created, the adapter is null.
            // This condition is to be able to set the properties on the adapter via
            // the UI and then use the adapter to execute the commands.
            if ( this.IsNull )
                ConfigureAdapter();

            // cache the original values in case token has to be substituted
            Dictionary<int, string> criteriaMap = new Dictionary<int, string>();
            // Values are replaced in place on the shared criteria. The finally block puts the
            // token text back; without it the next run would see resolved values and find no
            // tokens left to resolve.
            try
            {
                if(this.criteria.HasCustomQuery)
                {
                    // go through the each parameter & substitute it with the resolved token value
                    for(int i = 0; i < this.criteria.CustomCriteriaParameters.Count; i++)
                    {
                        // Each original is saved before it is replaced. If ResolveTokens throws
                        // partway, only the entries already changed are restored.
                        InputParameter param = this.criteria.CustomCriteriaParameters[i];
                        // save the old value for restoration
                        criteriaMap[i] = param.Value;
                        // resolve the token for querying
                        param.Value = resolver.ResolveTokens(tokenManager, param.Value);
                    }
                }
                else if(this.criteria.Count > 0)
                {
                    // go through the each parameter & substitute it with the resolved token value
                    for(int i = 0; i < this.criteria.Count; i++)
                    {
                        Criterion criterion = this.criteria[i];
                        // save the old value for restoration
                        criteriaMap[i] = criterion.Value;
                        // resolve the token for querying
                        criterion.Value = resolver.ResolveTokens(tokenManager, criterion.Value);
                    }
                }

                // The command is built while the criteria still hold the resolved values.
                this.InitializeCommand(this.criteria);
                return ExecuteFirstResult();
            }
            finally
            {
                // This must pick the same branch as the substitution above, or the saved values
                // are written into the wrong collection.
                if(this.criteria.HasCustomQuery)
                {
                    // restore the original value of each parameter
                    foreach(int i in criteriaMap.Keys)
                    {
                        this.criteria.CustomCriteriaParameters[i].Value = criteriaMap[i];
                    }
                }
                else if(this.criteria.Count > 0)
                {
                    foreach(int i in criteriaMap.Keys)
                    {
                        this.criteria[i].Value = criteriaMap[i];
                    }
                }
            }
        }
        #endregion

        #region Protected Methods
        protected internal virtual void ConfigureAdapter()
        {
            // The single-argument constructor passes source only to the base, so this property
            // stays null and nothing is configured until it is assigned.
            if ( this.SourceInformation != null )
                CreateAdapter();
        }
        #endregion
        
        /// <summary>
        /// Gets all the tokens that may be resolved at runtime.
        /// Sets the corresponding private property.
        /// </summary>
        public virtual void InitializeTokenList()
        {
            // Criteria must be set first; the single-argument constructor leaves it null. This
            // uses the same collection choice as Execute, and duplicate names are kept in order.
            this.tokensInProcess = new List<string>();
            if(this.criteria.HasCustomQuery)
            {
                foreach(InputParameter param in this.criteria.CustomCriteriaParameters)
                {
                    foreach(TokenParserMatch match in TokenParser.RetrieveTokens(param.Value))
                    {
                        this.tokensInProcess.Add(match.TokenName);
                    }
                }
            }
            else
            {
                foreach(Criterion param in this.criteria)
                {
                    foreach(TokenParserMatch match in TokenParser.RetrieveTokens(param.Value))
                    {
                        this.tokensInProcess.Add(match.TokenName);
                    }
                }
            }
        }
    }
}
