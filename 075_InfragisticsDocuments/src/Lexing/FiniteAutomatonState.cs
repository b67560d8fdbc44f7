/*
 * Represents one state of a lexer's finite automaton, mapping each input character, and optionally
 * end of stream, to a next state. Transitions are first collected in a SetLookup of sorted,
 * non-overlapping ranges. Optimize may then switch the state to a cheaper form: one character, a
 * dense array over the spanned characters, or no transitions at all. TransitionOn and
 * TransitionOnEndOfStream dispatch on _type and return the shared Empty state when nothing
 * matches, so a lookup yields Empty rather than null. All Add calls must come before Optimize,
 * since any change of form sets _setLookup to null.
 */
using System;
using Infragistics.Documents.Parsing;

namespace Infragistics.Documents.Lexing
{
    internal class FiniteAutomatonState
    {
        /// <summary>
        /// Starts as the empty array, and the Symbols setter maps null back to it.
        /// </summary>
        private TerminalSymbol[] _symbols;
        /// <summary>
        /// Read only when _type is Single, together with _singleCharTransition.
        /// </summary>
        private char _singleChar;
        private FiniteAutomatonState _singleCharTransition;
        /// <summary>
        /// Set only when Optimize switches the state to Range.
        /// </summary>
        private RangeLookup _rangeLookup;
        /// <summary>
        /// Every state starts in Sets form with a fresh SetLookup; only Optimize changes this.
        /// </summary>
        private StateType _type = StateType.Sets;
        private SetLookup _setLookup = new SetLookup();

        /// <summary>
        /// Shared sentinel meaning "no transition". It has no SetLookup, so Add calls on it would
        /// fail, and Optimize refuses to touch it.
        /// </summary>
        internal static readonly FiniteAutomatonState Empty = new FiniteAutomatonState
        {
            _setLookup = null,
            _type = StateType.Empty
        };

        public FiniteAutomatonState()
        {
            _symbols = TerminalSymbol.EmptyArray;
        }

        /// <summary>
        /// Returns this so calls can be chained; a later call replaces an earlier end-of-stream
        /// target.
        /// </summary>
        public FiniteAutomatonState AddEndOfStreamTransition(FiniteAutomatonState state)
        {
            _setLookup.AddEndOfStreamTransition(state);
            return this;
        }

        /// <summary>
        /// A single character is stored as the one-character range input..input.
        /// </summary>
        public FiniteAutomatonState AddTransition(char input, FiniteAutomatonState state)
        {
            _setLookup.AddTransition(new CharacterRange(input, input), state);
            return this;
        }

        public FiniteAutomatonState AddTransition(CharacterRange inputRange, FiniteAutomatonState state)
        {
            _setLookup.AddTransition(inputRange, state);
            return this;
        }

        /// <summary>
        /// Adds one range per range in the set, and also records the set's state as the
        /// end-of-stream target when the set contains end of stream.
        /// </summary>
        public FiniteAutomatonState AddTransition(CharacterSet inputSet, FiniteAutomatonState state)
        {
            _setLookup.AddTransition(inputSet, state);
            return this;
        }

        public long[][] Encode()
        {
            FiniteAutomatonStateEncoder encoder = new FiniteAutomatonStateEncoder(this);
            return encoder.Encode();
        }

        /// <summary>
        /// Yields (range, target) pairs for whichever form the state is in; the Single, None and
        /// Empty forms go through an iterator helper.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<CharacterRange, FiniteAutomatonState>> GetAllRangeTransitions()
        {
            switch (_type)
            {
                case StateType.Range:
                    return _rangeLookup.GetAllRangeTransitions();
                case StateType.Sets:
                    return _setLookup.GetAllRangeTransitions();
                default:
                    return GetAllRangeTransitionsHelper();
            }
        }

        private System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<CharacterRange, FiniteAutomatonState>> GetAllRangeTransitionsHelper()
        {
            switch (_type)
            {
                case StateType.Single:
                    yield return new System.Collections.Generic.KeyValuePair<CharacterRange, FiniteAutomatonState>(
                        new CharacterRange(_singleChar, _singleChar), _singleCharTransition);
                    break;
                case StateType.None:
                case StateType.Empty:
                    break;
                default:
                    Utilities.DebugFail("Unknown StateType: " + _type.ToString());
                    break;
            }
        }

        /// <summary>
        /// Picks the cheapest form. One range 'q'..'q' becomes Single. Ranges 'a'..'c' and 'x',
        /// which span 24 characters, become Range. Ranges whose span exceeds 512 characters stay
        /// Sets. No ranges at all becomes None.
        /// </summary>
        public void Optimize()
        {
            if (_type == StateType.Empty)
            {
                Utilities.DebugFail("We should not optimize the Empty state.");
                return;
            }
            // A state with an end-of-stream transition keeps Sets form, because only SetLookup
            // answers TransitionOnEndOfStream. A null lookup means the state was already
            // optimized, so a second call does nothing.
            if (_setLookup == null || _setLookup.HasEndOfStreamTransition)
                return;
            int sortedRangeCount = _setLookup.SortedRangeCount;
            if (sortedRangeCount != 0)
            {
                if (sortedRangeCount == 1)
                {
                    CharacterRange sortedRange = _setLookup.SortedRanges[0];
                    if (sortedRange.First == sortedRange.Last)
                    {
                        _singleChar = sortedRange.First;
                        _singleCharTransition = _setLookup.Transitions[0];
                        _setLookup = null;
                        _type = StateType.Single;
                        return;
                    }
                }
                // Create returns null when the span is too wide; the state then stays in Sets
                // form.
                _rangeLookup = RangeLookup.Create(_setLookup);
                if (_rangeLookup == null)
                    return;
                _setLookup = null;
                _type = StateType.Range;
            }
            else
            {
                // No character ranges and no end-of-stream target, so nothing is reachable from
                // this state.
                _setLookup = null;
                _type = StateType.None;
            }
        }

        public FiniteAutomatonState TransitionOn(char input)
        {
            switch (_type)
            {
                case StateType.Single:
                    // Any character other than _singleChar falls to the Empty sentinel.
                    return input != _singleChar ? Empty : _singleCharTransition;
                case StateType.Range:
                    return _rangeLookup.TransitionOn(input);
                case StateType.Sets:
                    return _setLookup.TransitionOn(input);
                case StateType.None:
                case StateType.Empty:
                    return Empty;
                default:
                    Utilities.DebugFail("Unknown StateType: " + _type.ToString());
                    break;
            }
            return Empty;
        }

        /// <summary>
        /// Only Sets form can hold an end-of-stream target, because Optimize keeps any state that
        /// has one in that form.
        /// </summary>
        public FiniteAutomatonState TransitionOnEndOfStream()
        {
            switch (_type)
            {
                case StateType.Sets:
                    return _setLookup.TransitionOnEndOfStream();
                case StateType.Single:
                case StateType.Range:
                case StateType.None:
                case StateType.Empty:
                    return Empty;
                default:
                    Utilities.DebugFail("Unknown StateType: " + _type.ToString());
                    return Empty;
            }
        }

        /// <summary>
        /// True for Sets form even when no transition has been added yet; only None and Empty
        /// report false.
        /// </summary>
        public bool HasTransitions
        {
            get
            {
                switch (_type)
                {
                    case StateType.None:
                    case StateType.Empty:
                        return false;
                    default:
                        return true;
                }
            }
        }

        public bool IsAcceptor { get; set; }

        public bool IsEmpty
        {
            get
            {
                return _type == StateType.Empty;
            }
        }

        public TerminalSymbol[] Symbols
        {
            get
            {
                return _symbols;
            }
            set
            {
                _symbols = value ?? TerminalSymbol.EmptyArray;
            }
        }

        /// <summary>
        /// Dense table indexed by character minus _rangeOffset. Null entries are gaps between
        /// ranges, and they map to Empty.
        /// </summary>
        private sealed class RangeLookup
        {
            /// <summary>
            /// Upper limit on the table length, so widely spread ranges do not allocate large
            /// arrays.
            /// </summary>
            private const int MaxRangeDifference = 512;
            private char _rangeOffset;
            private FiniteAutomatonState[] _rangeTransitions;

            public static RangeLookup Create(SetLookup setLookup)
            {
                char first = setLookup.SortedRanges[0].First;
                // Span from the first range's start to the last range's end, inclusive. For
                // example, 'a' (97) through 'z' (122) gives 26 entries.
                int num1 = setLookup.SortedRanges[setLookup.SortedRangeCount - 1].Last
                    - first + 1;
                if (MaxRangeDifference < num1)
                    return null;
                RangeLookup rangeLookup = new RangeLookup();
                rangeLookup._rangeTransitions = new FiniteAutomatonState[num1];
                rangeLookup._rangeOffset = first;
                for (int index = 0; index < setLookup.SortedRangeCount; ++index)
                {
                    CharacterRange sortedRange = setLookup.SortedRanges[index];
                    FiniteAutomatonState transition = setLookup.Transitions[index];
                    // Fills every slot the range covers with its target. The ranges do not
                    // overlap, so no slot is written twice.
                    for (int cIndex = sortedRange.First; cIndex <= sortedRange.Last; ++cIndex)
                        rangeLookup._rangeTransitions[cIndex - rangeLookup._rangeOffset] = transition;
                }
                return rangeLookup;
            }

            /// <summary>
            /// Merges runs of equal adjacent entries back into ranges and skips null gaps. For
            /// [A,A,null,B] starting at 'a', the inner loop yields ('a'..'b', A) when it reaches
            /// the gap. 'd' ends the array, so ('d'..'d', B) comes from the final yield.
            /// </summary>
            public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<CharacterRange, FiniteAutomatonState>> GetAllRangeTransitions()
            {
                int num = 0;
                int length = _rangeTransitions.Length;
                char ch = _rangeOffset;
                FiniteAutomatonState transition = null;
                while (num < length)
                {
                    ch = (char)(_rangeOffset + num);
                    transition = _rangeTransitions[num];
                    ++num;
                    if (transition != null)
                    {
                        while (num < length)
                        {
                            if (_rangeTransitions[num] != transition)
                            {
                                yield return new System.Collections.Generic.KeyValuePair<CharacterRange, FiniteAutomatonState>(
                                    new CharacterRange(ch, (char)(_rangeOffset + num - 1)), transition);
                                break;
                            }
                            ++num;
                        }
                    }
                }
                // The last run reaches the end of the table and is never closed by a differing
                // entry, so it is emitted here.
                if (transition != null)
                    yield return new System.Collections.Generic.KeyValuePair<CharacterRange, FiniteAutomatonState>(
                        new CharacterRange(ch, (char)(_rangeOffset + _rangeTransitions.Length - 1)), transition);
            }

            public FiniteAutomatonState TransitionOn(char input)
            {
                // Characters below the offset give a negative index, and those above the span give
                // one at or past Length; both return Empty.
                int index = input - _rangeOffset;
                return index < 0 || _rangeTransitions.Length <= index ? FiniteAutomatonState.Empty : _rangeTransitions[index] ?? FiniteAutomatonState.Empty;
            }
        }

        /// <summary>
        /// Parallel storage: _sortedRanges[i] pairs with _transitions[i]. Both are kept ordered by
        /// range start through insertion at the binary-search position.
        /// </summary>
        private sealed class SetLookup
        {
            /// <summary>
            /// Initial capacity of 4, doubled when full. Only the first _sortedRangeCount entries
            /// are meaningful.
            /// </summary>
            private CharacterRange[] _sortedRanges = new CharacterRange[4];
            private System.Collections.Generic.List<FiniteAutomatonState> _transitions = new System.Collections.Generic.List<FiniteAutomatonState>();
            /// <summary>
            /// Null means no end-of-stream transition, which HasEndOfStreamTransition and Optimize
            /// rely on.
            /// </summary>
            private FiniteAutomatonState _endOfStreamTransiton;
            private int _sortedRangeCount;

            public void AddEndOfStreamTransition(FiniteAutomatonState state)
            {
                _endOfStreamTransiton = state;
            }

            public void AddTransition(CharacterSet inputSet, FiniteAutomatonState state)
            {
                foreach (CharacterRange range in inputSet)
                    AddTransition(range, state);
                if (!inputSet.ContainsEndOfStream())
                    return;
                _endOfStreamTransiton = state;
            }

            public void AddTransition(CharacterRange range, FiniteAutomatonState state)
            {
                // A non-negative result means the new range's first character falls in an existing
                // range. That overlap is reported, and the range is not added.
                int num = CharacterRange.BinarySearch(_sortedRanges, _sortedRangeCount, range.First);
                if (0 <= num)
                {
                    Utilities.DebugFail("There should be no overlap of transitions in a DFA.");
                }
                else
                {
                    // Here num is negative, and its complement is the position that keeps the
                    // ranges sorted.
                    int index = 0 > num ? ~num : num;
                    // When full, copies into an array of double the size and leaves a hole at
                    // index for the new range.
                    if (_sortedRangeCount == _sortedRanges.Length)
                    {
                        CharacterRange[] first = new CharacterRange[_sortedRanges.Length * 2];
                        Array.Copy(_sortedRanges, 0, first, 0, index);
                        first[index] = range;
                        Array.Copy(_sortedRanges, index, first, index + 1, _sortedRangeCount
                            - index);
                        _sortedRanges = first;
                    }
                    else
                    {
                        // Shifts the tail right by one to open the slot, unless the range goes at
                        // the end.
                        if (index < _sortedRangeCount)
                            Array.Copy(_sortedRanges, index, _sortedRanges, index + 1,
                                _sortedRangeCount - index);
                        _sortedRanges[index] = range;
                    }
                    ++_sortedRangeCount;
                    // Inserting at the same index keeps the transition list aligned with the
                    // ranges.
                    _transitions.Insert(index, state);
                }
            }

            public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<CharacterRange, FiniteAutomatonState>> GetAllRangeTransitions()
            {
                int count = _sortedRangeCount;
                for (int i = 0; i < count; ++i)
                    yield return new System.Collections.Generic.KeyValuePair<CharacterRange, FiniteAutomatonState>(
                        _sortedRanges[i], _transitions[i]);
            }

            /// <summary>
            /// A non-negative result is the index of the range containing input; a negative one
            /// means no range does.
            /// </summary>
            public FiniteAutomatonState TransitionOn(char input)
            {
                int max = CharacterRange.BinarySearch(_sortedRanges, _sortedRangeCount, input);
                return 0 > max ? FiniteAutomatonState.Empty : _transitions[max];
            }

            public FiniteAutomatonState TransitionOnEndOfStream()
            {
                return _endOfStreamTransiton ?? FiniteAutomatonState.Empty;
            }

            public bool HasEndOfStreamTransition
            {
                get
                {
                    return _endOfStreamTransiton != null;
                }
            }

            public int SortedRangeCount
            {
                get
                {
                    return _sortedRangeCount;
                }
            }

            public CharacterRange[] SortedRanges
            {
                get
                {
                    return _sortedRanges;
                }
            }

            public System.Collections.Generic.List<FiniteAutomatonState> Transitions
            {
                get
                {
                    return _transitions;
                }
            }
        }

        /// <summary>
        /// Form of the state's lookup; Optimize moves a state out of Sets into Single, Range or
        /// None.
        /// </summary>
        private enum StateType : byte
        {
            Single,
            Range,
            Sets,
            None,
            Empty,
        }
    }
}
