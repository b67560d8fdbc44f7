/*
 * Wraps an internal parse node as a public node that records its parent, its offset within that
 * parent and its index there, so absolute positions come from summing offsets up the parent chain.
 * Children are built lazily: internal children left out of the tree are flattened away so that
 * their included descendants become direct children, and the result is cached in an array. The
 * ChildEnumerationState cursor walks that array forward or backward, optionally clipped to a text
 * span, and the child, descendant, annotation and diagnostic enumerations are built on it.
 * Ancestor walks follow the stored parent references. Leading ignored content on a node's first
 * token can be searched through its structured nodes.
 */
using System;
using System.Collections.Generic;

using Infragistics.Windows;

namespace Infragistics.Documents.Parsing
{
	/// <summary>
	/// Child wrappers are created anew on each access rather than stored, so code should compare
	/// nodes with Equals and never by reference.
	/// </summary>
	public class SyntaxNode
	{
		#region MEMBERS

		#region PRIVATE
		// The filter used when no descend-into-children filter is supplied.
		private static readonly Func<SyntaxNode, bool> _defaultDescendIntoChildrenFilter = new Func<SyntaxNode, bool>(DefaultDescendIntoChildrenFilter);

		// Caches the child nodes.
		private SyntaxNodeInternal[] _directChildren;

		// The index of this node within its parent's children.
		private readonly int _index;

		// Indicates whether this node is ignored content.
		private readonly bool _isIgnoredContent;

		// The internal SyntaxNode that his node is wrapping.
		private readonly SyntaxNodeInternal _node;

		// The offset, relative to the parent, of this node within its parent.
		private readonly int _offsetInParent;

		// The parent node of this node.
		private readonly SyntaxNode _parentResolved;

		// The internal SyntaxTree that contains this node.
		private readonly ISyntaxTree _treeInternal;

		#endregion //PRIVATE

		#endregion //MEMBERS

		#region CONSTRUCTORS

        /// <summary>
        /// When parent is null, offsetInParent is used directly as the absolute offset. The index
        /// defaults to -1 for nodes that are not created as a child, such as a tree root.
        /// </summary>
        internal SyntaxNode(ISyntaxTree treeInternal, SyntaxNode parent, SyntaxNodeInternal node, int offsetInParent, int index = -1, bool isIgnoredContent = false)
		{
			_index = index;
			_isIgnoredContent = isIgnoredContent;
			_node = node;
			_offsetInParent = offsetInParent;
			_parentResolved = parent;
			_treeInternal = treeInternal;
		}

		#endregion //CONSTRUCTORS

		#region BASE METHOD OVERRIDES

		/// <summary>
		/// Two wrappers are equal when they wrap the same internal node of the same tree, by
		/// reference. Parent, offset and index are not compared, so separately created wrappers for
		/// one child are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			SyntaxNode otherNode = obj as SyntaxNode;

			return otherNode != null &&
				ReferenceEquals(otherNode._node, _node) &&
				ReferenceEquals(otherNode._treeInternal, _treeInternal);
		}

		/// <summary>
		/// Uses the same two references that Equals compares, so equal nodes always produce equal
		/// hash codes.
		/// </summary>
		public override int GetHashCode()
		{
			return _node.GetHashCode() ^ _treeInternal.GetHashCode();
		}

		/// <summary>
		/// Terminal nodes show their token text from the grammar, other nodes show their symbol
		/// name, and the base text is used when neither applies.
		/// </summary>
		public override string ToString()
		{
			TerminalSyntaxNode tokenNode = _node as TerminalSyntaxNode;

			if (tokenNode != null)
				return tokenNode.GetTokenText(this.Language.Grammar);

			Symbol symbol = this.Symbol;

			if (symbol != null)
				return symbol.Name;

			return base.ToString();
		}

		#endregion //BASE METHOD OVERRIDES

		#region PROPERTIES

		#region PUBLIC

		/// <summary>
		/// Counts the flattened direct children, which can differ from the internal node's own
		/// child count because excluded children are replaced by their included descendants.
		/// </summary>
		public int ChildCount
		{
			get
			{
				this.VerifyDirectChildren();

				return _directChildren.Length;
			}
		}

		public bool ContainsDiagnostics
		{
			get { return _node.ContainsDiagnostics; }
		}

		public SnapshotSpan FullSnapshotSpan
		{
			get { return new SnapshotSpan(this.Snapshot, this.FullSpan); }
		}

		public TextSpan FullSpan
		{
			get { return new TextSpan(this.OverallOffset, this.Length); }
		}

		public bool HasAnnotations
		{
			get { return _node.HasAnnotationsAttached; }
		}

		/// <summary>
		/// Only the first direct child is searched at this level. The recursive call inside it uses
		/// the default full search, so a first child that holds no token means this reports false.
		/// </summary>
		public bool HasLeadingIgnoredContent
		{
			get
			{
				SyntaxNode tokenNode = this.GetTokenNodeHelper(true, false);

				if (tokenNode == null)
					return false;

				TerminalSyntaxNode terminalSyntaxNode = tokenNode._node as TerminalSyntaxNode;

				if (terminalSyntaxNode == null)
				{
					Utilities.DebugFail("GetTokenNodeHelper should always return a token node or null");

					return false;
				}

				return terminalSyntaxNode.LeadingIgnoredContent != null;
			}
		}

		public int Index
		{
			get { return _index; }
		}

		public bool IsIgnoredContent
		{
			get { return _isIgnoredContent; }
		}

		public bool IsMissing
		{
			get { return _node.IsMissing; }
		}

		public bool IsSkipped
		{
			get { return _node.IsSkipped; }
		}

		public bool IsTokenNode
		{
			get { return _node.IsTerminal; }
		}

		public LanguageBase Language
		{
			get { return _treeInternal.Language; }
		}

		/// <summary>
		/// Uses the same first-token lookup as HasLeadingIgnoredContent and reports 0 when that
		/// lookup finds no token.
		/// </summary>
		public int LeadingIgnoredContentLength
		{
			get
			{
				SyntaxNode tokenNode = this.GetTokenNodeHelper(true, false);

				if (tokenNode == null)
					return 0;

				TerminalSyntaxNode terminalSyntaxNode = tokenNode._node as TerminalSyntaxNode;

				if (terminalSyntaxNode == null)
				{
					Utilities.DebugFail("GetTokenNodeHelper should always return a token node or null");

					return 0;
				}

				return terminalSyntaxNode.LeadingIgnoredContentLength;
			}
		}

		public int Length
		{
			get { return _node.Length; }
		}

		/// <summary>
		/// Recurses to the root, so the cost grows with depth; for example, a root at 0, a child at
		/// 10 and a grandchild at 3 within it give 13.
		/// </summary>
		public int OverallOffset
		{
			get
			{
				if (_parentResolved != null)
					return _parentResolved.OverallOffset + _offsetInParent;

				return _offsetInParent;
			}
		}

		public SyntaxNode Parent
		{
			get { return this.GetParent(false); }
		}

		public int RelativeOffset
		{
			get { return _offsetInParent; }
		}

		public SnapshotSpan SnapshotSpan
		{
			get { return new SnapshotSpan(this.Snapshot, this.Span); }
		}

		/// <summary>
		/// Strips the leading ignored content from the full span; for example, a full span at
		/// offset 20 with length 15 and 4 characters of leading content gives offset 24 and length
		/// 11.
		/// </summary>
		public TextSpan Span
		{
			get
			{
				int leadingIgnoredContent = this.LeadingIgnoredContentLength;

				return new TextSpan(this.OverallOffset + leadingIgnoredContent, this.Length - leadingIgnoredContent);
			}
		}

		/// <summary>
		/// Resolved from the grammar by symbol id on every access; nothing is cached.
		/// </summary>
		public Symbol Symbol
		{
			get { return this.Language.Grammar.SymbolFromId(_node.SymbolId); }
		}

		/// <summary>
		/// Null when the containing tree is an ISyntaxTree that is not a SyntaxTree.
		/// </summary>
		public SyntaxTree SyntaxTree
		{
			get { return _treeInternal as SyntaxTree; }
		}

		#endregion //PUBLIC

		#region INTERNAL

		internal bool HasDiagnosticsAttached
		{
			get { return _node.HasDiagnosticsAttached; }
		}

		internal SyntaxNodeInternal NodeInternal
		{
			get { return _node; }
		}

		internal TextDocumentSnapshot Snapshot
		{
			get { return _treeInternal.Snapshot; }
		}

		internal ISyntaxTree SyntaxTreeInternal
		{
			get { return _treeInternal; }
		}

		private bool ContainsAnnotations
		{
			get { return _node.ContainsAnnotations; }
		}

		#endregion //INTERNAL

		#endregion //PROPERTIES

		#region METHODS

		#region PUBLIC

		public IEnumerable<SyntaxNode> Ancestors(bool ascendOutOfIgnoredContent = false)
		{
			return this.AncestorsHelper(ascendOutOfIgnoredContent, false);
		}

		public IEnumerable<SyntaxNode> AncestorsAndSelf(bool ascendOutOfIgnoredContent = false)
		{
			return this.AncestorsHelper(ascendOutOfIgnoredContent, true);
		}

		public IEnumerable<SyntaxNode> Children(bool reverse = false)
		{
			return this.ChildrenHelper(null, reverse);
		}

		public IEnumerable<SyntaxNode> Children(TextSpan span, bool reverse = false)
		{
			return this.ChildrenHelper(span, reverse);
		}

		public IEnumerable<SyntaxNode> Descendants(Func<SyntaxNode, bool> descendIntoChildrenFilter = null, bool descendIntoIgnoredContent = false)
		{
			return this.DescendantsHelper(null, descendIntoChildrenFilter, descendIntoIgnoredContent, false);
		}

		public IEnumerable<SyntaxNode> Descendants(TextSpan span, Func<SyntaxNode, bool> descendIntoChildrenFilter = null, bool descendIntoIgnoredContent = false)
		{
			return this.DescendantsHelper(span, descendIntoChildrenFilter, descendIntoIgnoredContent, false);
		}

		public IEnumerable<SyntaxNode> DescendantsAndSelf(Func<SyntaxNode, bool> descendIntoChildrenFilter = null, bool descendIntoIgnoredContent = false)
		{
			return this.DescendantsHelper(null, descendIntoChildrenFilter, descendIntoIgnoredContent, true);
		}

		public IEnumerable<SyntaxNode> DescendantsAndSelf(TextSpan span, Func<SyntaxNode, bool> descendIntoChildrenFilter = null, bool descendIntoIgnoredContent = false)
		{
			return this.DescendantsHelper(span, descendIntoChildrenFilter, descendIntoIgnoredContent, true);
		}

		/// <summary>
		/// The ContainsAnnotations filter skips subtrees that hold no annotations. This node itself
		/// and structured ignored content are included, and only nodes with annotations attached
		/// directly are yielded.
		/// </summary>
		public IEnumerable<SyntaxNode> GetAnnotatedNodes(TextSpan? span = null)
		{
			foreach (SyntaxNode node in this.DescendantsHelper(span, n => n.ContainsAnnotations, true, true))
			{
				if (node.HasAnnotations)
					yield return node;
			}
		}

		/// <summary>
		/// The break yields each node at most once, even when several of its annotations match the
		/// type.
		/// </summary>
		public IEnumerable<SyntaxNode> GetAnnotatedNodes(Type annotationType, TextSpan? span = null)
		{
			Utilities.VerifyNotNull(annotationType, "annotationType");

			foreach (SyntaxNode node in this.GetAnnotatedNodes(span))
			{
				SyntaxAnnotation[] annotations = node.NodeInternal.GetAnnotations();

				if (annotations != null)
				{
					for (int i = 0; i < annotations.Length; i++)
					{
						SyntaxAnnotation syntaxAnnotation = annotations[i];

						if (syntaxAnnotation != null && annotationType.IsAssignableFrom(syntaxAnnotation.GetType()))
						{
							yield return node;
							break;
						}
					}
				}
			}
		}

		public IEnumerable<SyntaxAnnotation> GetAnnotations()
		{
			return this.GetAnnotations(typeof(SyntaxAnnotation));
		}

		/// <summary>
		/// IsAssignableFrom makes subclasses of annotationType match too. Null entries in the
		/// annotation array are skipped.
		/// </summary>
		public IEnumerable<SyntaxAnnotation> GetAnnotations(Type annotationType)
		{
			Utilities.VerifyNotNull(annotationType, "annotationType");

			SyntaxAnnotation[] annotations = this.NodeInternal.GetAnnotations();

			if (annotations != null)
			{
				for (int i = 0; i < annotations.Length; i++)
				{
					SyntaxAnnotation syntaxAnnotation = annotations[i];

					if (syntaxAnnotation != null && annotationType.IsAssignableFrom(syntaxAnnotation.GetType()))
						yield return syntaxAnnotation;
				}
			}
		}

		/// <summary>
		/// Token nodes throw for every index. The child's offset is the sum of the lengths of the
		/// earlier flattened children, so each call costs time linear in childIndex and returns a
		/// new wrapper.
		/// </summary>
		public SyntaxNode GetChild(int childIndex)
		{
			if (this._node as NonTerminalSyntaxNode == null || childIndex < 0)
			{
				throw new ArgumentOutOfRangeException("childIndex");
			}

			this.VerifyDirectChildren();

			if (_directChildren.Length <= childIndex)
			{
				throw new ArgumentOutOfRangeException("childIndex");
			}

			int currentRelativeOffset = this.GetRelativeOffsetOfDirectChild(childIndex);

			return this.GetDirectChildNode(_directChildren[childIndex], childIndex, currentRelativeOffset);
		}

		/// <summary>
		/// Prunes subtrees with ContainsDiagnostics and pairs each diagnostic attached to a node
		/// with that node, including nodes found in structured ignored content.
		/// </summary>
		public IEnumerable<NodeDiagnostic> GetDiagnostics(TextSpan? span = null)
		{
			foreach (SyntaxNode node in this.DescendantsHelper(span, n => n.ContainsDiagnostics, true, true))
			{
				if (node.HasDiagnosticsAttached)
				{
					Diagnostic[] errorInfos = node.NodeInternal.GetDiagnostics();

					if (errorInfos != null)
					{
						for (int i = 0; i < errorInfos.Length; i++)
							yield return new NodeDiagnostic(node, errorInfos[i]);
					}
				}
			}
		}

		/// <summary>
		/// Searches depth first, skipping children that contain no token; null when the subtree has
		/// none.
		/// </summary>
		public SyntaxNode GetFirstTokenNode()
		{
			return this.GetTokenNodeHelper(true);
		}

		public SyntaxNode GetLastTokenNode()
		{
			return this.GetTokenNodeHelper(false);
		}

		/// <summary>
		/// Returns the shared Empty list when the first-token lookup finds no token or that token
		/// has no leading ignored content.
		/// </summary>
		public IgnoredContentList GetLeadingIgnoredContent()
		{
			SyntaxNode tokenNode = this.GetTokenNodeHelper(true, false);

			if (tokenNode == null)
				return IgnoredContentList.Empty;

			TerminalSyntaxNode terminalSyntaxNode = tokenNode._node as TerminalSyntaxNode;

			if (terminalSyntaxNode == null)
			{
				Utilities.DebugFail("GetTokenNodeHelper should always return a token node or null");

				return IgnoredContentList.Empty;
			}

			SyntaxNodeInternal leadingIgnoredContent = terminalSyntaxNode.LeadingIgnoredContent;

			if (leadingIgnoredContent == null)
				return IgnoredContentList.Empty;

			return new IgnoredContentList(this, leadingIgnoredContent);
		}

		public string GetText(bool includeLeadingIgnoredContent = false)
		{
			return _node.GetText(includeLeadingIgnoredContent);
		}

		/// <summary>
		/// The node's offset includes its leading ignored content, so the token itself starts that
		/// many characters later. The line buffer is null when the tree has no snapshot.
		/// </summary>
		public Token GetToken()
		{
			TerminalSyntaxNode terminalSyntaxNode = _node as TerminalSyntaxNode;

			if (terminalSyntaxNode == null)
				throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_NodeIsNotToken"));

			TextDocumentSnapshot snapshot = this.Snapshot;
			TokenLineBufferInternal tokenLineBuffer = null;

			if (snapshot != null)
				tokenLineBuffer = snapshot.TokenLineBuffer;

			return new Token(terminalSyntaxNode.Token, tokenLineBuffer, this.OverallOffset + terminalSyntaxNode.LeadingIgnoredContentLength);
		}

		#endregion //PUBLIC

		#region INTERNAL

		/// <summary>
		/// Finds, within this subtree, the node that nodeMatchCondition pairs with oldNode,
		/// descending by relativeNodeStartOffset measured from this node's start.
		/// isTestingEmptyNode stops the search at an empty leaf instead of looking in ignored
		/// content.
		/// </summary>
		internal SyntaxNode GetEquivalentNode(int relativeNodeStartOffset, SyntaxNode oldNode, Func<SyntaxNodeInternal, SyntaxNodeInternal, bool> nodeMatchCondition,
			bool isTestingEmptyNode = false)
		{
			if (nodeMatchCondition(oldNode.NodeInternal, this.NodeInternal))
				return this;

			int currentRelativeStartOffset = 0;
			SyntaxNode node = this;

			// Try to find an equivalent node.
			while (true)
			{
				int childCount = node.ChildCount;

				// A leaf was reached, so the offset lies in the token's leading ignored content;
				// the token's start, which is where that content begins, is subtracted.
				if (childCount == 0)
				{
					// If this is an empty node, we don't find it by serching through content.
					if (isTestingEmptyNode)
						return null;

					if (!node.IsTokenNode)
					{
						Utilities.DebugFail("We should have a TerminalSyntaxNode here.");

						return null;
					}

					return node.GetEquivalentNodeInIgnoredContent(relativeNodeStartOffset - currentRelativeStartOffset, oldNode, nodeMatchCondition);
				}

				SyntaxNode childNodeInRange = null;

				// Both offsets stay relative to the original node across levels, so no reset is
				// needed per level. For example, with child lengths 5, 0 and 7 and an offset of 5,
				// the empty second child is tested first, and then the third child, spanning 5 to
				// 12, is chosen.
				for (int i = 0; i < childCount; i++)
				{
					childNodeInRange = node.GetChild(i);

					int nextRelativeStartOffset = currentRelativeStartOffset + childNodeInRange.Length;

					if (relativeNodeStartOffset < nextRelativeStartOffset)
						break;
					else if (relativeNodeStartOffset == nextRelativeStartOffset && childNodeInRange.Length == 0)
					{
						SyntaxNode maybeEqual = childNodeInRange.GetEquivalentNode(0, oldNode, nodeMatchCondition, true);

						if (maybeEqual != null)
							return maybeEqual;
					}

					currentRelativeStartOffset = nextRelativeStartOffset;
				}

				// If the offset lies at or past the end of every child, the loop leaves the last
				// child selected.
				if (nodeMatchCondition(oldNode.NodeInternal, childNodeInRange.NodeInternal))
					return childNodeInRange;

				node = childNodeInRange;
			}
		}

		#endregion //INTERNAL

		#region PRIVATE

		/// <summary>
		/// Stops at the edge of ignored content unless ascendOutOfIgnoredContent is set (see
		/// GetParent).
		/// </summary>
		private IEnumerable<SyntaxNode> AncestorsHelper(bool ascendOutOfIgnoredContent, bool includeSelf)
		{
			if (includeSelf)
				yield return this;

			SyntaxNode parent = this.GetParent(ascendOutOfIgnoredContent);

			while (parent != null)
			{
				yield return parent;

				parent = parent.GetParent(ascendOutOfIgnoredContent);
			}
		}

		/// <summary>
		/// A null state means there is nothing to yield: a token node, no children, or a span that
		/// misses them all.
		/// </summary>
		private IEnumerable<SyntaxNode> ChildrenHelper(TextSpan? span, bool reverse)
		{
			ChildEnumerationState? state = ChildEnumerationState.Create(this, span, reverse);

			if (state == null)
				yield break;

			ChildEnumerationState stateResolved = state.Value;

			while (stateResolved.MoveNext())
				yield return stateResolved.Current;
		}

		/// <summary>
		/// Flattens depth first using an explicit stack of (node, last visited index) pairs. On
		/// reaching an excluded child that holds included nodes, the current position is pushed
		/// before that child, so that iteration resumes after it and document order is kept. For
		/// example, children x, E(p, q), y with E excluded give x, p, q, y. Children that are
		/// neither included nor hold included nodes are dropped.
		/// </summary>
		private SyntaxNodeInternal[] CreateDirectChildren()
		{
			NonTerminalSyntaxNode nodeNonTerminal = _node as NonTerminalSyntaxNode;

			if (nodeNonTerminal == null)
				return SyntaxNodeInternal.EmptyArray;

			List<SyntaxNodeInternal> directChildren = new List<SyntaxNodeInternal>(_node.ChildCount);
			Stack<Tuple<NonTerminalSyntaxNode, int>> referenceStack = new Stack<Tuple<NonTerminalSyntaxNode, int>>();

			// Start with the child beyond this node.
			referenceStack.Push(Tuple.Create(nodeNonTerminal, -1));

			while (referenceStack.Count != 0)
			{
				Tuple<NonTerminalSyntaxNode, int> tuple = referenceStack.Pop();
				NonTerminalSyntaxNode node = tuple.Item1;

				for (int i = tuple.Item2 + 1, count = node.ChildCount; i < count; i++)
				{
					SyntaxNodeInternal child = node.GetChild(i);

					if (child.IsIncludedInTree)
						directChildren.Add(child);
					else if (child.HasIncludedNodesInTree)
					{
						NonTerminalSyntaxNode childNonTerminal = child as NonTerminalSyntaxNode;

						if (childNonTerminal != null)
						{
							referenceStack.Push(Tuple.Create(node, i));
							referenceStack.Push(Tuple.Create(childNonTerminal, -1));
							break;
						}
						else
							Utilities.DebugFail("The excluded child node should be an non-terminal.");
					}
				}
			}

			// The shared empty array is returned when there are no children, which avoids
			// allocating an array.
			return directChildren.Count == 0
				? SyntaxNodeInternal.EmptyArray
				: directChildren.ToArray();
		}

		private static bool DefaultDescendIntoChildrenFilter(SyntaxNode node)
		{
			return true;
		}

		/// <summary>
		/// Preorder depth-first walk. Each child is yielded before the filter is checked, so the
		/// filter decides only whether that node's children are visited and not whether the node
		/// appears. A token's structured ignored content is yielded right after the token, and
		/// nested ignored content inside it is not entered.
		/// </summary>
		private IEnumerable<SyntaxNode> DescendantsHelper(TextSpan? span, Func<SyntaxNode, bool> descendIntoChildrenFilter,
			bool descendIntoIgnoredContent, bool includeSelf)
		{
			if (includeSelf)
				yield return this;

			if (descendIntoChildrenFilter == null)
				descendIntoChildrenFilter = _defaultDescendIntoChildrenFilter;

			// A rejected starting node yields nothing further. When includeSelf is set, it has
			// already been yielded.
			if (!descendIntoChildrenFilter(this))
				yield break;

			if (this.IsTokenNode)
			{
				if (descendIntoIgnoredContent)
				{
					IgnoredContentList ignoredContent = this.GetLeadingIgnoredContent();

					for (int i = 0; i < ignoredContent.Count; i++)
					{
						IgnoredContent ignoredToken = ignoredContent[i];
						SyntaxNode structuredNode = ignoredToken.GetStructuredNode();

						if (structuredNode != null)
						{
							foreach (SyntaxNode descendant in structuredNode.DescendantsHelper(span, descendIntoChildrenFilter, false, true))
								yield return descendant;
						}
					}
				}
			}
			else
			{
				ChildEnumerationState? enumerationState = ChildEnumerationState.Create(this, span, false);

				if (enumerationState == null)
					yield break;

				Stack<ChildEnumerationState> pendingEnumerators = new Stack<ChildEnumerationState>();

				pendingEnumerators.Push(enumerationState.Value);

				while (pendingEnumerators.Count != 0)
				{
					ChildEnumerationState children = pendingEnumerators.Pop();

					while (children.MoveNext())
					{
						SyntaxNode currentChild = children.Current;

						yield return currentChild;

						if (!descendIntoChildrenFilter(currentChild))
							continue;

						if (descendIntoIgnoredContent && currentChild.IsTokenNode)
						{
							IgnoredContentList ignoredContent = currentChild.GetLeadingIgnoredContent();

							for (int i = 0; i < ignoredContent.Count; i++)
							{
								IgnoredContent ignoredToken = ignoredContent[i];
								SyntaxNode structuredNode = ignoredToken.GetStructuredNode();

								if (structuredNode != null)
								{
									foreach (SyntaxNode descendant in structuredNode.DescendantsHelper(span, descendIntoChildrenFilter, false, true))
										yield return descendant;
								}
							}
						}

						enumerationState = ChildEnumerationState.Create(currentChild, span, false);

						if (enumerationState != null)
						{
							// The struct copy is pushed with its position already advanced, so
							// after the child's subtree is done the parent resumes at the next
							// sibling.
							pendingEnumerators.Push(children);
							children = enumerationState.Value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Children inherit the ignored-content flag, so a whole structured ignored subtree reports
		/// IsIgnoredContent when its root does.
		/// </summary>
		private SyntaxNode GetDirectChildNode(SyntaxNodeInternal directChildInternal, int currentIndex, int currentRelativeOffset)
		{
			return new SyntaxNode(_treeInternal, this, directChildInternal, currentRelativeOffset, currentIndex, _isIgnoredContent);
		}

		/// <summary>
		/// Walks the ignored items by length to find the one containing the offset, then searches
		/// inside it. For example, with items of lengths 3 and 6, offset 5 falls in the second item
		/// at relative offset 2.
		/// </summary>
		private SyntaxNode GetEquivalentNodeInIgnoredContent(int nodeStartOffsetWithinIgnoredContent, SyntaxNode oldNode, Func<SyntaxNodeInternal, SyntaxNodeInternal, bool> nodeMatchCondition)
		{
			IgnoredContentList ignoredContent = this.GetLeadingIgnoredContent();

			if (ignoredContent.Count == 0)
			{
				Utilities.DebugFail("There was no ignored content in which to find the equivalent node.");

				return this;
			}

			int currentRelativeStartOffset = 0;

			for (int i = 0; i < ignoredContent.Count; i++)
			{
				IgnoredContent ignored = ignoredContent[i];
				int nextRelativeOffset = currentRelativeStartOffset + ignored.Span.Length;

				if (nodeStartOffsetWithinIgnoredContent < nextRelativeOffset)
				{
					// Found the start of the node we are looking for.
					if (!ignored.IsStructured)
					{
						Utilities.DebugFail("This should have been a structured node.");

						return null;
					}

					return ignored.GetStructuredNode().GetEquivalentNode(nodeStartOffsetWithinIgnoredContent - currentRelativeStartOffset, oldNode, nodeMatchCondition);
				}

				currentRelativeStartOffset = nextRelativeOffset;
			}

			Utilities.DebugFail("Could not find the equivalent node in the ignored content.");

			return null;
		}

		/// <summary>
		/// A node inside ignored content whose parent is not ignored content is the root of that
		/// content, so it reports no parent unless ascendOutOfIgnoredContent is set.
		/// </summary>
		private SyntaxNode GetParent(bool ascendOutOfIgnoredContent)
		{
			if (_parentResolved == null)
				return null;

			if (!ascendOutOfIgnoredContent && this.IsIgnoredContent && !_parentResolved.IsIgnoredContent)
				return null;

			return _parentResolved;
		}

		/// <summary>
		/// Sums the lengths of the earlier flattened children; for example, lengths 4, 0 and 6 give
		/// offset 4 for index 2.
		/// </summary>
		private int GetRelativeOffsetOfDirectChild(int childIndex)
		{
			this.VerifyDirectChildren();

			int currentRelativeOffset = 0;

			for (int i = 0; i < childIndex; i++)
			{
				SyntaxNodeInternal childInternal = _directChildren[i];

				currentRelativeOffset += childInternal.Length;
			}

			return currentRelativeOffset;
		}

		/// <summary>
		/// Returns this node when it is a token; otherwise it searches children from the front or
		/// the back. With traverseInteriorNodes false, only the outermost child at this level is
		/// tried, while the recursion below it still searches fully.
		/// </summary>
		private SyntaxNode GetTokenNodeHelper(bool first, bool traverseInteriorNodes = true)
		{
			if (this.IsTokenNode)
				return this;

			int childCount = this.ChildCount;

			if (first)
			{
				for (int i = 0; i < childCount; i++)
				{
					SyntaxNode tokenNode = this.GetChild(i).GetTokenNodeHelper(first);

					if (tokenNode != null)
						return tokenNode;

					if (!traverseInteriorNodes)
						break;
				}
			}
			else
			{
				for (int i = childCount - 1; i >= 0; i--)
				{
					SyntaxNode tokenNode = this.GetChild(i).GetTokenNodeHelper(first);

					if (tokenNode != null)
						return tokenNode;

					if (!traverseInteriorNodes)
						break;
				}
			}

			return null;
		}

		/// <summary>
		/// Builds the flattened children once, on first use; ChildCount, GetChild, the offset
		/// helper and the enumeration state all rely on the array existing afterwards.
		/// </summary>
		private void VerifyDirectChildren()
		{
			if (_directChildren == null)
			{
				_directChildren = this.CreateDirectChildren();
			}
		}

		#endregion //PRIVATE

		#endregion //METHODS

		#region NESTED TYPES

		/// <summary>
		/// A value-type cursor over a node's flattened children. _stopIndex is one step past the
		/// last index in the direction of travel, and _endRelativeOffset bounds the walk when a
		/// span is given.
		/// </summary>
		private struct ChildEnumerationState
		{
			#region MEMBERS

			private SyntaxNode _current;
			private int _currentIndex;
			private int _currentRelativeOffset;
			private int _endRelativeOffset;
			private sbyte _increment;
			private SyntaxNode _node;
			private bool _reverse;
			private int _stopIndex;

			#endregion //MEMBERS

			#region METHODS

			/// <summary>
			/// Returns null for tokens, for nodes without internal or flattened children, and for
			/// spans that miss the node. The span is clamped to the node; for example, a node at
			/// offset 100 with length 50 and a span from 120 to 200 give the range 20 to 50.
			/// </summary>
			public static ChildEnumerationState? Create(SyntaxNode node, TextSpan? span, bool reverse)
			{
				NonTerminalSyntaxNode nodeNonTerminal = node.NodeInternal as NonTerminalSyntaxNode;

				if (nodeNonTerminal == null)
					return null;

				int childCount = nodeNonTerminal.ChildCount;

				if (childCount == 0)
					return null;

				ChildEnumerationState state;

				state._current = null;
				state._node = node;
				state._reverse = reverse;

				int recordedChildCount = node.ChildCount;

				node.VerifyDirectChildren();

				int stopIndex;

				if (reverse)
				{
					state._currentIndex = recordedChildCount - 1;
					state._currentRelativeOffset = node.Length;
					stopIndex = 0;
					state._endRelativeOffset = 0;
					state._increment = -1;
				}
				else
				{
					state._currentIndex = 0;
					state._currentRelativeOffset = 0;
					stopIndex = recordedChildCount - 1;
					state._endRelativeOffset = node.Length;
					state._increment = 1;
				}

				// With no flattened children, the forward stopIndex is -1 and the reverse check
				// fails on a count of 0, so both directions return null.
				if (stopIndex < 0 || recordedChildCount <= stopIndex)
					return null;

				// Forward, this gives the child count as the stop; in reverse, it gives -1.
				state._stopIndex = stopIndex + state._increment;

				if (span != null)
				{
					int useSpanStart = Math.Max(span.Value.Start - node.OverallOffset, 0);
					int useSpanEnd = Math.Min(span.Value.End - node.OverallOffset, node.Length);

					if (useSpanEnd < useSpanStart)
						return null;

					// Reverse walks start from the child at the span's end, and forward walks from
					// the child at the span's start.
					int startingIndex = nodeNonTerminal.GetIndexOfRelativeOffset(reverse ? useSpanEnd : useSpanStart);

					state._endRelativeOffset = reverse ? useSpanStart : useSpanEnd;

					if (startingIndex < 0 || recordedChildCount <= startingIndex)
						return null;

					if (startingIndex != state._currentIndex)
					{
						state._currentIndex = startingIndex;
						state._currentRelativeOffset = node.GetRelativeOffsetOfDirectChild(state._currentIndex);

						// In reverse the cursor sits at the child's end, because MoveNext
						// subtracts the length before creating the node.
						if (reverse)
							state._currentRelativeOffset += node._directChildren[state._currentIndex].Length;
					}
				}

				return state;
			}

			/// <summary>
			/// Ends at the stop index or once the cursor passes the span bound. A child that begins
			/// exactly at the end bound, or ends exactly at the start bound in reverse, is still
			/// yielded.
			/// </summary>
			public bool MoveNext()
			{
				_current = null;

				if (_currentIndex == _stopIndex)
					return false;

				if (_reverse)
				{
					if (_currentRelativeOffset < _endRelativeOffset)
						return false;
				}
				else
				{
					if (_endRelativeOffset < _currentRelativeOffset)
						return false;
				}

				SyntaxNodeInternal childInternal = _node._directChildren[_currentIndex];

				// In reverse, the length is subtracted before the wrapper is created and, going
				// forward, added after, so each wrapper always gets the child's start offset.
				if (_reverse)
					_currentRelativeOffset -= childInternal.Length;

				_current = _node.GetDirectChildNode(childInternal, _currentIndex, _currentRelativeOffset);

				if (!_reverse)
					_currentRelativeOffset += childInternal.Length;

				_currentIndex += _increment;

				return true;
			}

			#endregion //METHODS

			#region PROPERTIES

			/// <summary>
			/// Null before the first MoveNext call and after MoveNext returns false.
			/// </summary>
			public SyntaxNode Current
			{
				get { return _current; }
			}

			#endregion //PROPERTIES
		}

		#endregion //NESTED TYPES
	}
}
