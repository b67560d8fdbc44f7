using System;
using System.Linq;

namespace Nornenia.Utils
{
    /// <summary>
    /// The TriState structure that models tristate logic.
    /// </summary>
    public struct TriState : IComparable<TriState>
    {
        #region public data

        /// <summary>
        /// The three possible states of a tristate value.  NotSet=0,
        /// True=1, False=2.
        /// </summary>
        public enum State : byte
        {
            /// <summary>
            /// NotSet is 0, so default(TriState) and a cleared value are both NotSet.
            /// </summary>
            NotSet = 0,
            True,
            False
        }
        #endregion

        #region private data

        /// <summary>
        /// Value can assign any byte cast to State, so this field is not limited to the three named
        /// members.
        /// </summary>
        private State _state;

        #endregion

        #region constructor

        /// <summary>
        /// Constructs a new TriState object.
        /// </summary>
        /// <remarks>The value is set to True or False according to <paramref name="value"/>.</remarks>
        public TriState (bool value)
        {
            _state = (value == true ? State.True : State.False);
        }

        /// <summary>
        /// Constructs a new TriState object based on the value of another
        /// TriState object.
        /// </summary>
        /// <param name="value">The TriState value to be copied.</param>
        public TriState (TriState value)
        {
            _state = value._state;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the underlying value.  The value is of type
        /// State or an "operational representation" like True, False,
        /// or NotSet.
        /// </summary>
        public TriState.State Value
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        /// <summary>
        /// Gets whether the value of this TriState object is True.
        /// </summary>
        public bool IsTrue
        {
            get
            {
                // Reading IsTrue or IsFalse on a NotSet value throws instead of returning false.
                CheckIfValid();
                return _state == State.True;
            }
        }

        /// <summary>
        /// Gets whether the value of this TriState object is False.
        /// </summary>
        public bool IsFalse
        {
            get
            {
                CheckIfValid();
                return _state == State.False;
            }
        }

        /// <summary>
        /// Gets whether the value of this TriState object is has been
        /// set to either True or False.
        /// </summary>
        public bool IsSet
        {
            get
            {
                // Unlike IsTrue and IsFalse, this never throws.
                return _state != State.NotSet;
            }
        }

        /// <summary>
        /// Gets whether the value of this TriState object is NotSet.
        /// </summary>
        public bool IsNotSet
        {
            get
            {
                return _state == State.NotSet;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Clears the contents of an object, setting the contents to
        /// their default values.
        /// </summary>
        public void Clear()
        {
            _state = State.NotSet;
        }

        /// <summary>
        /// Methods returns a string representation of the underlying
        /// _state.
        /// </summary>
        public override string ToString()
        {
            return _state.ToString ();
        }

        #endregion

        #region conversions

        /// <summary>
        /// Converts from a bool to TriState.
        /// </summary>
        public static implicit operator TriState (bool value)
        {
            return new TriState (value);
        }

        /// <summary>
        /// Converts a TriState to a bool.
        /// </summary>
        public static implicit operator bool (TriState val)
        {
            // Converting a NotSet value to bool throws through CheckIfValid instead of yielding
            // false.
            return val.IsTrue;
        }

        #endregion

        #region private methods

        /// <summary>
        /// A private method to act as a debugging aid.  Checks that
        /// the current state of the TriState object is valid.
        /// </summary>
        private void CheckIfValid()
        {
            if (IsNotSet)
            {
                throw new ApplicationException
                    ("Structure is in invalid state.");
            }
        }

        #endregion
        int IComparable<TriState>.CompareTo(TriState other)
        {
            // The ordering follows the byte values: NotSet (0) comes before True (1), which comes
            // before False (2).
            return _state.CompareTo(other._state);
        }
    }
}
