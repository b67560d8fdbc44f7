/*
 * Extension helpers for comparing, ordering, merging and walking collections and linked or
 * tree-shaped object graphs, plus hex conversion of byte arrays. The comparison helpers work
 * alone, except that IsEqual recurses through DictionaryEquals and SequenceEquals so that nested
 * dictionaries and sequences are compared by content. The ordered-insert family (SortIn,
 * InsertOrdered and their variants) mutates the given list in place and returns that same instance
 * for chaining. UpdateList fills in default callbacks and hands off to UpdateEnumerable, which
 * reconciles a list against a new set in three locked phases: drop, update, then add. Enumerate
 * and Flatten are lazy, so their callbacks run only as the caller iterates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
  /// <summary>
  /// Stateless apart from the lazily built hex-digit table used by FromHexString.
  /// </summary>
  public static class CollectionExtensions
  {
    /// <summary>
    /// Compares two collections element by element in order, using the default equality of T.
    /// </summary>
    public static bool ArrayEquals<T>(this ICollection<T> left, ICollection<T> right, bool emptyEqualsNull = true)
    {
      // Element types that are themselves arrays are rejected, because the default comparer would
      // compare nested arrays by reference.
      if (typeof(T).IsArray)
        throw new ArgumentException(string.Format("ArrayEquals for array-of-array type {0}[] is not implemented.", typeof(T)));

      // With emptyEqualsNull false, null differs from empty: null vs an empty list gives false
      // here, while with the default true the same pair is equal.
      if (!emptyEqualsNull)
      {
        if (left == null && right == null)
          return true;

        if (left == null || right == null)
          return false;
      }

      // From here null is treated as an empty list, so the checks below only need to handle
      // counts.
      var l1 = left ?? new List<T>();
      var l2 = right ?? new List<T>();

      if (l1.Count == 0 && l2.Count == 0)
        return true;

      if (l1.Count == 0 || l2.Count == 0)
        return false;

      if (l1.Count != l2.Count)
        return false;

      // ElementAt is used because ICollection has no indexer; the first mismatch ends the loop
      // with false.
      for (var i = 0; i < l1.Count; ++i)
        if (!EqualityComparer<T>.Default.Equals(l1.ElementAt(i), l2.ElementAt(i)))
          return false;

      return true;
    }

    /// <summary>
    /// Null and empty arrays both hash to 0; each element's hash is passed through CommonHelper.ROL
    /// with its index and XORed in, so position affects the result.
    /// </summary>
    public static int ArrayGetHashCode<T>(this T[] value)
    {
      if (value == null)
        return 0;

      var result = 0;

      for (var i = 0; i < value.Length; i++)
        result ^= CommonHelper.ROL(CommonHelper.SafeGetHashCode(value[i]), i);

      return result;
    }

    /// <summary>
    /// Returns the source items reordered to follow the position of their key in order; an empty
    /// order sequence leaves the source order unchanged.
    /// </summary>
    public static TSrc[] ArraySort<TSrc, TOrder, TKey>(this IEnumerable<TSrc> source, IEnumerable<TOrder> order, Func<TSrc, TKey> sourceToKey, Func<TOrder, TKey> orderToKey)
    {
      // A null source returns null before the other arguments are checked, so null callbacks are
      // only rejected when there is something to sort.
      if (source == null)
        return null;

      if (sourceToKey == null)
        throw new ArgumentNullException(nameof(sourceToKey));

      if (order == null)
        throw new ArgumentNullException(nameof(order));

      if (orderToKey == null)
        throw new ArgumentNullException(nameof(orderToKey));

      // Keys are computed once per item and kept with it, so sourceToKey runs exactly once per
      // item.
      var sKeys = source.Select(sourceItem => (sourceItem, key: sourceToKey(sourceItem)))
        .ToArray();

      // Maps each key to the index of its first occurrence in order; for order keys [a, c, a], a
      // maps to 0 and c to 1.
      var oMap = order.Select((ord, index) => (ord, index, key: orderToKey(ord)))
        .GroupBy(g => g.key)
        .Select(g => (g.Key, g.First().index))
        .ToDictionary(k => k.Key, v => v.index);

      // Keys absent from order get int.MaxValue from the fallback and so sort last; OrderBy is
      // stable, so ties keep their source order. Example: source [c, a, x] with order [a, c] gives
      // [a, c, x].
      return sKeys
        .Select(src => new { sourceItem = src.Item1, sortIndex = oMap.GetOrDefault(src.Item2, _ => int.MaxValue) })
        .OrderBy(a => a.sortIndex)
        .Select(a => a.sourceItem)
        .ToArray();
    }

    /// <summary>
    /// Sort a new element into a list of existing one
    /// </summary>
    public static TList SortIn<TList, T>(this TList self, T newElement, IComparer<T> comparer) where TList : IList<T>
      => comparer == null ? throw new ArgumentNullException(nameof(comparer)) : ((Func<TList>)(() =>
      {
        // Inserts before the first element that compares greater. On a tie it inserts right after
        // the first equal element, not after the whole run: adding 3 to [1, 3, 3, 5] stops at
        // index 1 and inserts at 2. If nothing compares greater or equal, the element is appended.
        for (var i = 0; i < self.Count; i++)
        {
          var comp_ret = comparer.Compare(newElement, self[i]);
          if (comp_ret < 0)
            return self.InsertOrAdd(i, newElement);

          if (comp_ret == 0)
            return self.InsertOrAdd(i + 1, newElement);
        }

        return self.InsertOrAdd(self.Count, newElement);

      })).Invoke();

    /// <summary>
    /// Null-tolerant form of SortIn: a null list yields default instead of being dereferenced.
    /// </summary>
    public static TList SortInOrDefault<TList, T>(this TList self, T newElement, IComparer<T> comparer) where TList : IList<T>
      => self == null ? default : self.SortIn(newElement, comparer);

    /// <summary>
    /// Insert freely without order
    /// </summary>
    public static TList InsertOrAdd<TList, T>(this TList self, int index, T newElement) where TList : IList<T>
    {
      // Clamps the index instead of throwing: an empty list or an index at or past Count appends,
      // a negative index inserts at the front. With Count 3, index 7 appends.
      if (self.Count == 0)
      {
        self.Add(newElement);
        return self;
      }

      if (index <= 0)
      {
        self.Insert(0, newElement);
        return self;
      }

      if (index < self.Count)
      {
        self.Insert(index, newElement);
        return self;
      }

      self.Add(newElement);
      return self;
    }

    /// <summary>
    /// Same clamping as InsertOrAdd, but a null list returns default without inserting.
    /// </summary>
    public static TList InsertOrAddNull<TList, T>(this TList self, int index, T newElement) where TList : IList<T>
    {
      if (self == null)
        return default;

      if (Equals(self, null))
        return self;

      if (self.Count == 0)
      {
        self.Add(newElement);
        return self;
      }

      if (index <= 0)
      {
        self.Insert(0, newElement);
        return self;
      }

      if (index < self.Count)
      {
        self.Insert(index, newElement);
        return self;
      }

      self.Add(newElement);
      return self;
    }

    /// <summary>
    /// The ObservableCollection constructor copies the items, so later changes to the source are
    /// not reflected.
    /// </summary>
    public static ObservableCollection<T> ToObservable<T>(this IEnumerable<T> self) => new ObservableCollection<T>(self);

    /// <summary>
    /// Kept for existing callers; returns null for a null source instead of throwing.
    /// </summary>
    [Obsolete("Use x.ToObservable() or x?.ToObservable()")]
    public static ObservableCollection<T> ToObservableOrDefault<T>(this IEnumerable<T> self)
      => self == null ? null : new ObservableCollection<T>(self);

    /// <summary>
    /// Same null-to-null behaviour, building a HashSet that drops duplicates by default equality.
    /// </summary>
    [Obsolete("Use System.Linq.Enumerable.ToHashSet() with x.ToHashSet() or x?.ToHashSet()")]
    public static HashSet<T> ToHashSetOrDefault<T>(this IEnumerable<T> self)
      => self == null ? null : new HashSet<T>(self);

    /// <summary>
    /// Convenience overload where new elements, existing elements and the comparer all share one
    /// type.
    /// </summary>
    public static TExistingList InsertOrdered<TExistingList, TExistingElement>(this TExistingList elements, IComparer<TExistingElement> compareTo, params TExistingElement[] newElements) where TExistingList : IList<TExistingElement>
      => elements.InsertOrderedEx2<TExistingList, TExistingElement, TExistingElement, TExistingElement>(compareTo, newElements);

    /// <summary>
    /// Lets the comparer be written for a base type of the list's elements.
    /// </summary>
    public static TExistingList InsertOrderedEx<TExistingList, TExistingElement, TBaseElement>(this TExistingList elements, IComparer<TBaseElement> compareTo, params TExistingElement[] newElements) where TExistingList : IList<TExistingElement> where TExistingElement : TBaseElement
        => elements.InsertOrderedEx2<TExistingList, TExistingElement, TExistingElement, TBaseElement>(compareTo, newElements);

    /// <summary>
    /// Inserts each new element, in the given order, before the first existing element that
    /// compares greater, so a new element goes after existing equal ones. Example: [1, 3, 5] with
    /// new 3 and 4 becomes [1, 3, 3, 4, 5]. The list is mutated and returned.
    /// </summary>
    public static TExistingList InsertOrderedEx2<TExistingList, TExistingElement, TNewElement, TBaseElement>(this TExistingList elements, IComparer<TBaseElement> compareTo, params TNewElement[] newElements) where TExistingList : IList<TExistingElement> where TExistingElement : TBaseElement where TNewElement : TExistingElement, TBaseElement
    {
      if (elements == null)
        throw new ArgumentNullException(nameof(elements));

      if (compareTo == null)
        throw new ArgumentNullException(nameof(compareTo));

      if (newElements == null)
        throw new ArgumentNullException(nameof(newElements));

      // Elements inserted earlier in this loop are already in the list, so later new elements are
      // positioned relative to them too.
      foreach (var newElement in newElements)
      {
        var inserted = false;
        for (var i = 0; i < elements.Count; i++)
        {
          // The existing element is the first argument here, the reverse of SortIn, so only r > 0
          // (existing greater than new) triggers an insert.
          var r = compareTo.Compare(elements[i], newElement);
          if (r > 0)
          {
            elements.Insert(i, newElement);
            inserted = true;
            break;
          }
        }

        // No greater element was found, so the new element belongs at the end.
        if (inserted == false)
          elements.Add(newElement);
      }

      return elements;
    }

    /// <summary>
    /// Callback that removes an element that no longer appears in the new set.
    /// </summary>
    public delegate void DropDelegate<TExistingList, TExistingElement>(TExistingList existingList, TExistingElement existingElement);

    /// <summary>
    /// Callback that replaces an existing element with its matched counterpart from the new set.
    /// </summary>
    public delegate void UpdateDelegate<TExistingList, TExistingElement, TNewElement>(TExistingList existingList, TExistingElement existingElement, TNewElement newElement);

    /// <summary>
    /// Callback that adds an element found only in the new set.
    /// </summary>
    public delegate void AddDelegate<TExistingList, TNewElement>(TExistingList existingList, TNewElement newElement);

    /// <summary>
    /// Updates list by replacing contents with new enumerable
    /// </summary>
    /// <typeparam name="TExistingList">Content List</typeparam>
    /// <typeparam name="TExistingElement">Element of List</typeparam>
    /// <typeparam name="TBaseElement">Base Element of all TransientClases</typeparam>
    /// <param name="existingElements">Content that should be updated</param>
    /// <param name="newElements">The new contents</param>
    /// <param name="dropOld">Logic for dropping old elements; default: list => item => list.Remove(item)</param>
    /// <param name="updateExisting">Logic for updating old elements; default: list => oldItem => newItem => list[list.IndexOf(oldItem)] = newItem</param>
    /// <param name="addNew">Logic for adding new elements; default: list => newItem => list.Add(newItem)</param>
    /// <param name="lock">Does <see cref="object.ReferenceEquals(object, object)"/> (<see cref="object"/>left, <see cref="object"/> right) on shared locking</param>
    /// <returns><paramref name="existingElements"/></returns>
    [SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "<Ausstehend>")]
    public static TExistingList UpdateList<TExistingList, TExistingElement, TBaseElement>(this TExistingList existingElements, IEnumerable<TExistingElement> newElements, DropDelegate<TExistingList, TExistingElement> dropOld = default, UpdateDelegate<TExistingList, TExistingElement, TExistingElement> updateExisting = default, AddDelegate<TExistingList, TExistingElement> addNew = default, object @lock = default, IEqualityComparer<TBaseElement> equalsTo = default)
      where TExistingList : IList<TExistingElement>
      where TExistingElement : TBaseElement
    {
      // Supplies list-based defaults for any callback left null, so UpdateEnumerable's null checks
      // always pass from this entry point.
      addNew ??= new AddDelegate<TExistingList, TExistingElement>((list, item) => list.Add(item));
      // The default replacement finds the old element with the list's own IndexOf, which uses
      // default equality rather than equalsTo.
      updateExisting ??= new UpdateDelegate<TExistingList, TExistingElement, TExistingElement>((list, old, @new) => { var idx = list.IndexOf(old); list[idx] = @new; });
      dropOld ??= new DropDelegate<TExistingList, TExistingElement>((list, item) => list.Remove(item));

      // Both element type parameters are TExistingElement, so new elements must already be of the
      // list's element type.
      return existingElements.UpdateEnumerable(newElements, dropOld: dropOld, updateExisting: updateExisting, addNew: addNew, @lock: @lock, equalsTo: equalsTo);
    }

    /// <summary>
    /// Reconciles existingElements with newElements, matching items by equalsTo. Example with
    /// equalsTo matching on a letter key: existing [A1, B1] and new [B2, C1] drops A1, replaces B1
    /// with B2, then adds C1.
    /// </summary>
    [SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "<Pending>")]
    public static TExistingList UpdateEnumerable<TExistingList, TExistingElement, TNewElement, TBaseElement>(this TExistingList existingElements, IEnumerable<TNewElement> newElements, DropDelegate<TExistingList, TExistingElement> dropOld, UpdateDelegate<TExistingList, TExistingElement, TNewElement> updateExisting, AddDelegate<TExistingList, TNewElement> addNew, object @lock, IEqualityComparer<TBaseElement> equalsTo)
      where TExistingList : IEnumerable<TExistingElement>
      where TExistingElement : TBaseElement
      where TNewElement : TBaseElement
    {
      if (existingElements == null)
        throw new ArgumentNullException(nameof(existingElements));

      if (newElements == null)
        throw new ArgumentNullException(nameof(newElements));

      // Without an explicit lock object the collection itself is locked; passing a shared object
      // lets other code synchronise on the same lock.
      @lock ??= existingElements;
      equalsTo ??= EqualityComparer<TBaseElement>.Default;

      if (addNew == null)
        throw new ArgumentNullException(nameof(addNew));

      if (updateExisting == null)
        throw new ArgumentNullException(nameof(updateExisting));

      if (dropOld == null)
        throw new ArgumentNullException(nameof(dropOld));

      /* First step: Drop all removed elements */
      lock (@lock)
      {
        // Except uses equalsTo and also removes duplicates; the result is materialised with
        // ToArray before dropOld runs, so removal does not disturb the enumeration.
        var removed = existingElements.Cast<TBaseElement>().Except(newElements.Cast<TBaseElement>(), equalsTo).ToArray();

        // The type test also skips null elements, so nulls are never passed to dropOld.
        foreach (var old in removed)
          if (old is TExistingElement existingElement)
            dropOld(existingElements, existingElement);
      }

      // Each phase takes the lock separately, so the lock is not held across the whole update.
      lock (@lock)
      {
        /* Second step: Update existing Elements */
        var existingUpdated = newElements.Where(a => existingElements.Cast<TBaseElement>().Contains(a, equalsTo)).ToArray();

        // Single throws if two existing elements are equal under equalsTo; a matching element
        // always exists because the filter above required one.
        for (var i = 0; i < existingUpdated.Length; i++)
        {
          var newElement = existingUpdated[i];
          var oldElement = existingElements.Single(a => equalsTo.Equals(a, newElement));

          // This check uses object.Equals, not equalsTo, so with the default equalsTo matched
          // pairs are always equal and updateExisting never runs; it only fires when equalsTo
          // matches on something looser than full equality.
          if (!Equals(oldElement, newElement)) // Avoid unnessesary notification when existing element was not updated
            updateExisting(existingElements, oldElement, newElement);
        }
      }

      // Runs after removal and update, so the list now holds the matched new elements and only
      // items without a match remain to be added.
      lock (@lock)
      {
        /* Third step: Add new Elements */
        var addedUpdated = newElements.Cast<TBaseElement>().Except(existingElements.Cast<TBaseElement>(), equalsTo).ToArray();

        // Except has already collapsed duplicates, so an item repeated in newElements is added
        // once; nulls fail the type test and are not added.
        foreach (var added in addedUpdated)
          if (added is TNewElement newElement)
            addNew(existingElements, newElement);
      }

      return existingElements;
    }

    /// <summary>
    /// Compares by content: dictionaries by key and value, other non-string sequences element by
    /// element, recursing into nested values, and everything else by comparer or object.Equals.
    /// </summary>
    public static bool IsEqual(this object left, object right, IEqualityComparer comparer = default)
    {
      // The dictionary test must come first because IDictionary is also IEnumerable; a dictionary
      // compared with a list falls through to the sequence comparison.
      if (IsDictionary(left, out var dictionaryLeft) && IsDictionary(right, out var dictionaryRight))
        return DictionaryEquals(dictionaryLeft, dictionaryRight, comparer);

      if (IsEnumerable(left, out var enumerableLeft) && IsEnumerable(right, out var enumerableRight))
        return SequenceEquals(enumerableLeft, enumerableRight, comparer);

      // The comparer is only applied to leaf values, not to the dictionaries or sequences that
      // contain them.
      return comparer is null
        ? Equals(left, right)
        : comparer.Equals(left, right);
    }

    public static bool IsDictionary(this object value, out IDictionary dictionary)
    {
      if (value is IDictionary d)
      {
        dictionary = d;
        return true;
      }

      dictionary = null;
      return false;
    }

    /// <summary>
    /// Strings are excluded so they are compared as whole values rather than character by
    /// character.
    /// </summary>
    public static bool IsEnumerable(this object value, out IEnumerable enumerable)
    {
      if (value is string)
      {
        enumerable = null;
        return false;
      }

      if (value is IEnumerable e)
      {
        enumerable = e;
        return true;
      }

      enumerable = null;
      return false;
    }

    /// <summary>
    /// Order-insensitive: both dictionaries must hold every key from the union of their keys, and
    /// each pair of values must be IsEqual.
    /// </summary>
    private static bool DictionaryEquals(IDictionary left, IDictionary right, IEqualityComparer comparer)
    {
      if (left == null && right == null)
        return true;

      if (left == null || right == null)
        return false;

      var list1 = left.Keys.Cast<object>();
      var list2 = right.Keys.Cast<object>();

      // The union is materialised so the key sets are read once before any recursive comparison
      // runs.
      foreach (var key in list1.Union(list2).ToArray())
      {
        if (!left.Contains(key))
          return false;

        if (!right.Contains(key))
          return false;

        if (!IsEqual(left[key], right[key], comparer))
          return false;
      }

      return true;
    }

    /// <summary>
    /// Order-sensitive and length-sensitive: [1, 2] against [2, 1] is false, and [1] against [1, 2]
    /// is false when the shorter side runs out first.
    /// </summary>
    private static bool SequenceEquals(IEnumerable left, IEnumerable right, IEqualityComparer comparer)
    {
      if (left == null && right == null)
        return true;

      if (left == null || right == null)
        return false;

      var leftEnumerator = left.GetEnumerator();
      var rightEnumerator = right.GetEnumerator();

      // Both enumerators advance together; the loop ends on a length difference or on the first
      // unequal pair.
      while (true)
      {
        var leftHasItem = leftEnumerator.MoveNext();
        var rightHasItem = rightEnumerator.MoveNext();

        if (!leftHasItem && !rightHasItem)
          return true;

        if (!leftHasItem || !rightHasItem)
          return false;

        // A mismatching pair leaves the loop to the false result below.
        if (!IsEqual(leftEnumerator.Current, rightEnumerator.Current, comparer))
          break;
      }

      return false;
    }

    /// <summary>
    /// Changed list order by swapping two entries.
    /// </summary>
    /// <typeparam name="T">Type of List</typeparam>
    /// <param name="self">List to change</param>
    /// <param name="indexA">Index of element A to swap with B</param>
    /// <param name="indexB">Index of element B to swap with A</param>
    /// <returns>The list with swapped elements</returns>
    public static IList<T> Swap<T>(this IList<T> self, int indexA, int indexB)
    {
      // A null list or identical indexes return at once; out-of-range indexes throw from the
      // list's indexer.
      if (self == null || indexA == indexB)
        return self;

      // Working with the ordered pair lets both branches remove the later position first so
      // earlier indexes stay valid.
      var max = indexA > indexB ? indexA : indexB;
      var min = indexA < indexB ? indexA : indexB;

      // Adjacent case: removing min shifts the other item down, and inserting at max puts the
      // removed one after it. [a, b, c] with 0 and 1 gives [b, a, c].
      if (max == min + 1)
      {
        var tmp = self[min];
        self.RemoveAt(min);
        self.Insert(max, tmp);
      }
      else
      {
        // Both items are read before the list changes. Example [a, b, c, d] with 0 and 2: removing
        // index 2 then 0 leaves [b, d], inserting c at 0 and a at 2 gives [c, b, a, d].
        var item1 = self[min];
        var item2 = self[max];

        self.RemoveAt(max);
        self.RemoveAt(min);

        self.Insert(min, item2);
        self.Insert(max, item1);
      }

      return self;
    }

    /// <summary>
    /// Enuerates items as a chained list.
    /// </summary>
    public static IEnumerable<TList> Enumerate<TList>(this TList self, Func<TList, TList> getNext) where TList : class
    {
      // Lazy: nothing runs until iteration, and a null start yields an empty sequence.
      if (self is null)
        yield break;

      yield return self;

      // Follows getNext until it returns null; a null getNext yields only the start item. A chain
      // that loops back never ends here, which is what EnumerateUnique guards against.
      while ((self = getNext?.Invoke(self)) is not null)
        yield return self;
    }

    /// <summary>
    /// Can be used to enumerate lists like folder hierarchies.
    /// </summary>
    public static IEnumerable<TList> EnumerateUnique<TList>(this TList self, Func<TList, TList> getNext, IEqualityComparer<TList> comparer = default) where TList : class
    {
      // Uses the list's default equality when no comparer is given, otherwise the comparer.
      static bool contains(List<TList> items, TList item, IEqualityComparer<TList> comparer)
        => comparer == null
          ? items.Contains(item)
          : items.Contains(item, comparer);

      // Remembers every yielded item and stops at the first repeat: a → b → c → b yields a, b, c.
      // Each check scans the whole list.
      var items = new List<TList>();
      foreach (var i in self.Enumerate(getNext))
      {
        if (contains(items, i, comparer))
          break;

        items.Add(i);
        yield return i;
      }
    }

    /// <summary>
    /// Marked as an error, so calls no longer compile; it forwards to Flatten.
    /// </summary>
    [Obsolete("Use Flatten() for trees of Enumerate() for lists", true)]
    public static IEnumerable<TTree> Enumerate<TTree>(this TTree self, Func<TTree, IEnumerable<TTree>> childs) where TTree : class
      => self.Flatten(childs);

    /// <summary>
    /// Enuerates items as a tree.
    /// </summary>
    public static IEnumerable<TTree> Flatten<TTree>(this TTree self, Func<TTree, IEnumerable<TTree>> getChildren) where TTree : class
    {
      // Lazy pre-order depth-first walk: a node comes before all of its descendants.
      if (self == null)
        yield break;

      yield return self;
      // A null child list marks a leaf, and null children yield nothing because Flatten on null
      // breaks at once. There is no repeat detection, so a cyclic graph never ends.
      var items = getChildren?.Invoke(self);
      if (items is not null)
        foreach (var child in items.SelectMany(a => a.Flatten(getChildren)))
          yield return child;
    }

    /// <summary>
    /// Can be used to unique-enumerate nested trees thar faster and less memory demand.
    /// </summary>
    public static IEnumerable<TTree> FlattenUnique<TTree>(this IEnumerable<TTree> self, Func<TTree, IEnumerable<TTree>> getChildren, IEqualityComparer<TTree> comparer = default) where TTree : class
    {
      // Same comparer fallback as in EnumerateUnique.
      static bool contains(List<TTree> items, TTree item, IEqualityComparer<TTree> comparer)
        => comparer == null
          ? items.Contains(item)
          : items.Contains(item, comparer);

      // nodesToExplore is the current frontier and exploredNodes holds everything already yielded;
      // null roots are skipped.
      var nodesToExplore = new List<TTree>();
      var exploredNodes = new List<TTree>();

      if (self != null)
        nodesToExplore.AddRange(self.Where(a => a != null));

      // Works round by round: every node of one frontier is handled before any child it added, so
      // output runs level by level from the roots.
      while (nodesToExplore.Any())
      {
        // A snapshot is iterated because children are appended to nodesToExplore during the loop.
        foreach (var node in nodesToExplore.ToArray())
        {
          nodesToExplore.Remove(node);
          if (!contains(exploredNodes, node, comparer))
          {
            exploredNodes.Add(node);
            yield return node;
          }

          // Children are read even for a node already yielded, but explored children are not
          // queued again; for a → b → a, a and b are yielded once and the walk ends.
          var children = getChildren?.Invoke(node);
          if (children?.Any() == true)
          {
            foreach (var sub in children)
            {
              if (sub == null)
                continue;

              if (contains(exploredNodes, sub, comparer))
                continue;

              nodesToExplore.Add(sub);
            }
          }
        }
      }
    }

    /// <summary>
    /// <code>
    /// IActionResult GetFile(Func&lt;byte[]> readStream, Func&lt;string, string> contentType, Func&lt;string, string> makeFileName, FileOps ops = default, Dictionary&lt;string, string> values = default)
    /// => new PipeResult(s => s.Pipe(readStream()).Flush())
    ///   .Do(i => {
    ///     i.Response.ContentType = contentType(".ndjson");
    ///     i.Response.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = makeFileName(".ndjson") }.ToString();
    ///     i.Response.ContentLength = readStream().Length;
    ///   })
    ///   .Do(pr => {
    ///     foreach (var op in ops.OrEmptyIfNull())
    ///       op(self: pr);
    ///   });
    /// </code>
    /// </summary>
    public static T Do<T>(this T self, Action<T> action)
    {
      // A null action is skipped; the same instance is returned so calls can be chained.
      action?.Invoke(self);
      return self;
    }

    /// <summary>
    /// Awaits each task before starting the next, so the actions run one at a time in sequence
    /// order; ConfigureAwait(false) lets continuations resume off the caller's context.
    /// </summary>
    public static async Task<IEnumerable<T>> ForEachAsync<T>(this IEnumerable<T> self, Func<T, Task> actionTask)
    {
      if (self != null && actionTask != null)
        foreach (var i in self)
          await actionTask.Invoke(i).ConfigureAwait(false);

      return self;
    }

    /// <summary>
    /// Runs eagerly and returns the same sequence; enumerating the result again re-runs a lazy
    /// source.
    /// </summary>
    public static IEnumerable<T> ForEach<T>(this IEnumerable<T> self, Action<T> action)
    {
      if (self != null && action != null)
        foreach (var i in self)
          action.Invoke(i);

      return self;
    }

    /// <summary>
    /// Passes a zero-based position with each item; with a null action the sequence is still
    /// enumerated but nothing runs.
    /// </summary>
    public static IEnumerable<T> ForEach<T>(this IEnumerable<T> self, Action<T, int> action)
    {
      var count = 0;
      if (self != null)
        foreach (var i in self)
          action?.Invoke(i, count++);

      return self;
    }

    /// <summary>
    /// Flags, so a sync that both adds and removes reports Added | Removed (3).
    /// </summary>
    [Flags]
    public enum SyncToResults
    {
      Unchanged = 0,
      Added = 1,
      Removed = 2
    }

    /// <summary>
    /// Synchronizes destination collection with source collection
    /// </summary>
    /// <typeparam name="T">Source collection</typeparam>
    /// <param name="source">Source collection</param>
    /// <param name="dest">Destination collection</param>
    /// <returns>Whether destination collection has been modified (added or removed items) or remained unchanged</returns>

    public static SyncToResults SyncTo<T>(this T source, IList dest) where T : class, IList
    {
      // Null on either side returns Unchanged without touching dest.
      if (source == null || dest == null)
        return SyncToResults.Unchanged;

      // Both difference sets are computed with each list's own Contains before dest is modified,
      // so additions cannot affect what counts as removed.
      var added = source.Cast<object>().Where(a => !dest.Contains(a)).ToArray();
      var removed = dest.Cast<object>().Where(a => !source.Contains(a)).ToArray();

      // Additions go to the end of dest, so its order is not brought into line with source.
      // Example: source [1, 2, 3], dest [2, 4] ends as [2, 1, 3] with Added | Removed.
      added.ForEach(a => dest.Add(a));
      removed.ForEach(a => dest.Remove(a));

      return (added.Length > 0 ? SyncToResults.Added : SyncToResults.Unchanged) | (removed.Length > 0 ? SyncToResults.Removed : SyncToResults.Unchanged);
    }

    /// <summary>
    /// Unions (and distinct values) of two enumerables and returns default (<code>Array.Empty&lt;<typeparamref name="TSource"/>>()</code>) in case of both enumerables are <c>null</c>
    /// </summary>
    /// <typeparam name="TSource">Type of elements in enumerable versions</typeparam>
    /// <param name="first">First enumerable</param>
    /// <param name="second">Second enumerable</param>
    /// <returns>Default value (<code>Array.Empty&lt;<typeparamref name="TSource"/>>()</code>) if all enumerables are <c>null</c>, otherwise union (or distinct) values of them otherwise</returns>
    public static IEnumerable<TSource> UnionOrDefault<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
    {
      // When one side is null the other is returned as is, so its duplicates are kept: [1, 1] with
      // null stays [1, 1].
      if (first is null) return second ?? Array.Empty<TSource>();
      // With both present the result is Linq's lazy, distinct Union: [1, 1] with [2] yields [1,
      // 2].
      if (second is null) return first;
      return first.Union(second) ?? Array.Empty<TSource>();
    }

    /// <summary>
    /// Returns the single element of a data source
    /// If numbers of elements are more than one
    /// </summary>
    /// <typeparam name="TSource">Type of element in the source</typeparam>
    /// <param name="self">Data source</param>
    /// <returns>Single element; otherwise null</returns>
    public static TSource SingleOrNull<TSource>(this IEnumerable<TSource> self)
    {
      // Unlike Single, this never throws: zero or several elements both give default.
      if (self == null)
        return default;

      // i counts elements seen so far: the first is kept, and reaching a second resets the result
      // and stops reading.
      var i = 1;
      var ret = default(TSource);

      // A single element equal to default is indistinguishable from the no-match result.
      foreach (var element in self)
      {
        if (i == 1)
          ret = element;

        if (i == 2)
        {
          ret = default;
          break;
        }

        i++;
      }

      return ret;
    }

    /// <summary>
    /// Stringifies byte-array h e x a d e c i m a l form
    /// </summary>
    /// <param name="self">Byte array to stringified</param>
    /// <returns>Array to hexadecimal form; otherwise null</returns>
    public static string ToHexString(this byte[] self)
    {
      if (self == null)
        return null;

      var ret = new StringBuilder();

      // Each byte becomes two uppercase digits regardless of culture: {0x0A, 0xFF} gives "0AFF";
      // an empty array gives an empty string.
      for (var i = 0; i < self.Length; ++i)
        ret.Append(self[i].ToString("X2", CultureInfo.InvariantCulture));

      return ret.ToString();
    }

    /// <summary>
    /// Built on first use; maps only uppercase digits, which is why FromHexString upper-cases its
    /// input first.
    /// </summary>
    private static readonly Lazy<Dictionary<char, int>> _toNibble = new Lazy<Dictionary<char, int>>(() => "0123456789ABCDEF".ToCharArray().Select((c, i) => new { c, i }).ToDictionary(k => k.c, v => v.i));

    /// <exception cref="FormatException">The given string is not a <see cref="ToHexString(byte[])"/> string.</exception>
    [SuppressMessage("Major Code Smell", "S112:General or reserved exceptions should never be thrown", Justification = "Exception-Wrapping")]
    public static byte[] FromHexString(this string hexString)
    {
      // Null gives null and an empty string gives an empty array; upper-casing makes "0aF3" and
      // "0AF3" both decode to {0x0A, 0xF3}.
      if (hexString == null) return null;
      var hexChars = hexString.ToUpperInvariant().ToCharArray();
      // An odd length is rejected before the try block, so this exception is thrown directly
      // rather than wrapped.
      if ((hexChars.Length % 2) == 1)
        throw new FormatException($"The given string {hexString.FormatValue()} contains odd number of characters ({hexChars.Length}).");

      // Holds the start of the character pair being decoded, reported in the wrapped error
      // message; it stays -1 only if decoding fails before the first pair.
      var index = -1;

      try
      {
        var bytes = new byte[hexChars.Length / 2];
        var byteIndex = 0;

        for (var strIndex = 0; strIndex < hexChars.Length; strIndex += 2)
        {
          index = strIndex;

          // A character outside the table reaches the fallback, which throws; the catch below
          // wraps that error.
          var firstNibble = _toNibble.Value.GetOrDefault(hexChars[strIndex], c => throw new FormatException($"The character '{c}' is not a valid hex digit."));
          var secondNibble = _toNibble.Value.GetOrDefault(hexChars[strIndex + 1], c => throw new FormatException($"The character '{c}' is not a valid hex digit."));
          // The first character supplies the high four bits and the second the low four: "F3" is
          // 15 << 4 | 3 = 0xF3.
          bytes[byteIndex++] = (byte)((firstNibble << 4) | secondNibble);
        }

        return bytes;
      }
      catch (Exception ex)
      {
        // Every failure inside the loop surfaces as a FormatException carrying the original error
        // as its inner exception.
        throw new FormatException($"The given string {hexString.FormatValue()} is not a valid hex-string. Error near index {index}.", ex);
      }
    }

    /// <summary>
    /// The faster way to get a read-only collection from any source.
    /// </summary>
    public static ReadOnlyCollection<TSource> ToReadOnlyCollection<TSource>(this IEnumerable<TSource> source)
      => source switch
      {
        IList<TSource> list => new ReadOnlyCollection<TSource>(list),
        _ => new ReadOnlyCollection<TSource>(source.ToArray())
      };

    /// <summary>
    /// Null-tolerant form; an IList source is wrapped rather than copied, so later changes to that
    /// list show through, while other sources are copied into an array.
    /// </summary>
    public static ReadOnlyCollection<TSource> ToReadOnlyCollectionOrDefault<TSource>(this IEnumerable<TSource> source)
      => source == null ? null : source.ToReadOnlyCollection();

    /// <summary>
    /// Merge a list of dictionaries into one dictonary with values containing how often the entry occures in the list of dictionaries.
    /// </summary>
    public static Dictionary<TKey, Dictionary<TValue, int>> Merge<TKey, TValue>(this IEnumerable<Dictionary<TKey, TValue>> self)
    {
      // Counts, per key, how often each value occurs across all dictionaries: [{a:1}, {a:1},
      // {a:2}] gives {a: {1: 2, 2: 1}}.
      if (self == null)
        return null;

      // Outer and inner dictionaries use default comparers, whatever comparers the input
      // dictionaries had.
      var result = new Dictionary<TKey, Dictionary<TValue, int>>();

      // All dictionaries are flattened into one stream of key/value pairs, so the input order of
      // the dictionaries does not affect the counts.
      foreach (var x in self.SelectMany(a => a))
      {
        var key = x.Key;
        var value = x.Value;

        // The inner counter is created on the key's first occurrence and reused for later ones.
        if (!result.TryGetValue(key, out var wins))
          result.Add(key, wins = new Dictionary<TValue, int>());

        // Increments the count for this value under its key.
        wins[value] = wins.GetOrDefault(value) + 1;
      }

      return result;
    }

    /// <summary>
    /// Treats null and zero-count collections alike, so callers need only one check.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this ICollection<T> self) => self == null || self.Count == 0;

    public static bool IsNullOrEmpty<T>(this T[] self) => self == null || self.Length == 0;

    /// <summary>
    /// Null becomes the shared empty array from Array.Empty, so no new array is allocated.
    /// </summary>
    public static T[] NullToEmpty<T>(this T[] self) => self ?? Array.Empty<T>();

    /// <summary>
    /// Forwards items and limit, 50 unless given, to the ResultArray constructor.
    /// </summary>
    public static ResultArray<T> AsResultArray<T>(this IEnumerable<T> items, int limit = 50)
      => new ResultArray<T>(limit, items);
  }
}
