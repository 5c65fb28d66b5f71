/*
 * Tracks a two-sided on/off flag that passes through intermediate states, all under one lock.
 * Activation moves Inactive to TransitioningToActive, then to Active or back to Inactive on abort;
 * deactivation mirrors this from Active through TransitioningToInactive. Each public method
 * accepts only one prior state, returns whether the move happened and reports the state after the
 * attempt.
 */
using System.Linq;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
    public class TransitionStateMachine
    {
        private TransitionState state;
        /// <summary>
        /// Every read and change of state takes this lock, so the check and the assignment in
        /// TryChangeState cannot interleave with another caller.
        /// </summary>
        private object objLock = new object();

        public TransitionStateMachine(TransitionState initialState = TransitionState.Inactive)
        {
            this.state = initialState;
        }

        public TransitionState GetState()
        {
            lock (this.objLock)
            {
                return this.state;
            }
        }

        /// <summary>
        /// Example: from Inactive the state becomes TransitioningToActive and the method returns
        /// true; from Active it returns false, leaves the state alone and reports Active.
        /// </summary>
        public bool TryStartBecomingTrue(out TransitionState updatedState)
        {
            lock (this.objLock)
            {
                bool success = this.TryChangeState(TransitionState.TransitioningToActive, new TransitionState[] { TransitionState.Inactive });

                // Read inside the lock, so the reported state is the one the decision was made
                // against.
                updatedState = this.state;
                return success;
            }
        }

        public bool BecomingTrueComplete(out TransitionState updatedState)
        {
            lock (this.objLock)
            {
                bool success = this.TryChangeState(TransitionState.Active, new TransitionState[] { TransitionState.TransitioningToActive });
                updatedState = this.state;
                return success;
            }
        }

        /// <summary>
        /// Rolls a started activation back to Inactive; this fails once BecomingTrueComplete has
        /// already moved the state to Active.
        /// </summary>
        public bool AbortBecomingTrue(out TransitionState updatedState)
        {
            lock (this.objLock)
            {
                bool success = this.TryChangeState(TransitionState.Inactive, new TransitionState[] { TransitionState.TransitioningToActive });
                updatedState = this.state;
                return success;
            }
        }

        public bool TryStartBecomingFalse(out TransitionState updatedState)
        {
            lock (this.objLock)
            {
                bool success = this.TryChangeState(TransitionState.TransitioningToInactive, new TransitionState[] { TransitionState.Active });
                updatedState = this.state;
                return success;
            }
        }

        public bool BecomingFalseComplete(out TransitionState updatedState)
        {
            lock (this.objLock)
            {
                bool success = this.TryChangeState(TransitionState.Inactive, new TransitionState[] { TransitionState.TransitioningToInactive });
                updatedState = this.state;
                return success;
            }
        }

        public bool AbortBecomingFalse(out TransitionState updatedState)
        {
            lock (this.objLock)
            {
                bool success = this.TryChangeState(TransitionState.Active, new TransitionState[] { TransitionState.TransitioningToInactive });
                updatedState = this.state;
                return success;
            }
        }

        /// <summary>
        /// Takes no lock itself, so callers must already hold objLock. A request whose target
        /// equals the current state still fails unless that state is listed as legal.
        /// </summary>
        private bool TryChangeState(TransitionState requestedState, TransitionState[] legalStates)
        {
            if (legalStates.Contains(this.state))
            {
                this.state = requestedState;
                return true;
            }

            return false;
        }
    }
}
