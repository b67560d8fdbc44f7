// Stand-in for the Infragistics undo framework (InfragisticsWPF, Infragistics.Undo), not served by any registry.
// Used by parts 068 (XamDiagram) and 069 (XamSyntaxEditor): a working undo/redo history with transactions.
namespace Infragistics.Undo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>One change that can be undone and redone.</summary>
    public abstract class UndoUnit
    {
        /// <summary>The object the change was made to.</summary>
        public abstract object Target { get; }

        public virtual string Description => this.GetType().Name;

        /// <summary>Reverts the change (<paramref name="isUndo"/>) or makes it again.</summary>
        public abstract void Execute(bool isUndo);
    }

    /// <summary>A step of the undo history.</summary>
    public class UndoHistoryItem
    {
        public UndoHistoryItem(UndoUnit unit) => this.Unit = unit;

        /// <summary>The recorded change (for a transaction of one change, that change).</summary>
        public UndoUnit Unit { get; }
    }

    /// <summary>What an undo or redo step is running in.</summary>
    public class UndoExecuteContext
    {
        public UndoExecuteContext(UndoManager manager, bool isUndo)
        {
            this.UndoManager = manager;
            this.IsUndo = isUndo;
        }

        public UndoManager UndoManager { get; }

        public bool IsUndo { get; }
    }

    /// <summary>Changes grouped into one undo step.</summary>
    public class UndoTransaction : UndoUnit
    {
        private UndoManager owner;

        internal UndoTransaction(UndoManager owner, UndoTransaction parent, string description, string detailedDescription)
        {
            this.owner = owner;
            this.Parent = parent;
            this.DescriptionText = description;
            this.DetailedDescription = detailedDescription;
        }

        /// <summary>A transaction started later with <see cref="UndoManager.StartTransaction(UndoTransaction)"/>.</summary>
        protected UndoTransaction(string description, string detailedDescription)
        {
            this.DescriptionText = description;
            this.DetailedDescription = detailedDescription;
        }

        internal UndoTransaction Parent { get; set; }

        internal UndoManager Owner { get => this.owner; set => this.owner = value; }

        internal List<UndoUnit> Units { get; } = new List<UndoUnit>();

        public string DescriptionText { get; }

        public string DetailedDescription { get; }

        public override string Description => this.DescriptionText;

        public override object Target => null;

        public bool IsClosed { get; private set; }

        /// <summary>Ends the transaction and keeps its changes as one undo step.</summary>
        public void Commit()
        {
            if (this.IsClosed)
                return;
            this.IsClosed = true;
            this.owner.OnTransactionClosed(this, true);
        }

        /// <summary>Ends the transaction and reverts its changes.</summary>
        public void Rollback()
        {
            if (this.IsClosed)
                return;
            this.IsClosed = true;
            this.owner.OnTransactionClosed(this, false);
        }

        public override void Execute(bool isUndo)
        {
            var units = isUndo ? Enumerable.Reverse(this.Units) : this.Units;
            foreach (var unit in units.ToList())
                unit.Execute(isUndo);
        }
    }

    /// <summary>The undo and redo history.</summary>
    public class UndoManager
    {
        private readonly List<UndoUnit> undoStack = new List<UndoUnit>();
        private readonly List<UndoUnit> redoStack = new List<UndoUnit>();
        private int suspendCount;
        private bool isExecuting;

        public bool CanUndo => this.undoStack.Count > 0 && this.CurrentTransaction == null;

        public bool CanRedo => this.redoStack.Count > 0 && this.CurrentTransaction == null;

        public UndoTransaction CurrentTransaction { get; private set; }

        public bool IsPerformingRollback { get; private set; }

        /// <summary>True while changes are not recorded (suspended, or while undoing/redoing).</summary>
        public bool IsSuspended => this.suspendCount > 0 || this.isExecuting;

        public void Suspend() => this.suspendCount++;

        public void Resume()
        {
            if (this.suspendCount > 0)
                this.suspendCount--;
        }

        /// <summary>Records a change (into the open transaction, if any); clears the redo history.</summary>
        public void AddChange(UndoUnit unit)
        {
            if (unit == null || this.IsSuspended)
                return;
            if (this.CurrentTransaction != null)
                this.CurrentTransaction.Units.Add(unit);
            else
            {
                this.undoStack.Add(unit);
                this.redoStack.Clear();
            }
        }

        /// <summary>The last recorded step (what Undo would revert), or null.</summary>
        public UndoHistoryItem CurrentHistoryItem => this.undoStack.Count == 0 ? null : new UndoHistoryItem(this.undoStack[this.undoStack.Count - 1]);

        /// <summary>Opens <paramref name="transaction"/> (created by the caller) as the current transaction.</summary>
        public UndoTransaction StartTransaction(UndoTransaction transaction)
        {
            transaction.Owner = this;
            transaction.Parent = this.CurrentTransaction;
            this.CurrentTransaction = transaction;
            return transaction;
        }

        public UndoTransaction StartTransaction(string description, string detailedDescription)
        {
            this.CurrentTransaction = new UndoTransaction(this, this.CurrentTransaction, description, detailedDescription);
            return this.CurrentTransaction;
        }

        public void Undo(int count)
        {
            this.Step(this.undoStack, this.redoStack, count, true);
        }

        public void Redo(int count)
        {
            this.Step(this.redoStack, this.undoStack, count, false);
        }

        /// <summary>Removes the recorded changes that match <paramref name="match"/> (inside transactions too).</summary>
        public void RemoveAll(Predicate<UndoUnit> match, bool includeRootTransaction)
        {
            RemoveFrom(this.undoStack, match, includeRootTransaction);
            RemoveFrom(this.redoStack, match, includeRootTransaction);
        }

        internal void OnTransactionClosed(UndoTransaction transaction, bool commit)
        {
            if (this.CurrentTransaction == transaction)
                this.CurrentTransaction = transaction.Parent;
            if (!commit)
            {
                this.IsPerformingRollback = true;
                this.isExecuting = true;
                try
                {
                    transaction.Execute(true);
                }
                finally
                {
                    this.isExecuting = false;
                    this.IsPerformingRollback = false;
                }

                return;
            }

            if (transaction.Units.Count > 0)
                this.AddChange(transaction);
        }

        private void Step(List<UndoUnit> from, List<UndoUnit> to, int count, bool isUndo)
        {
            for (int i = 0; i < count && from.Count > 0 && this.CurrentTransaction == null; i++)
            {
                var unit = from[from.Count - 1];
                from.RemoveAt(from.Count - 1);
                this.isExecuting = true;
                try
                {
                    unit.Execute(isUndo);
                }
                finally
                {
                    this.isExecuting = false;
                }

                to.Add(unit);
            }
        }

        private static void RemoveFrom(List<UndoUnit> list, Predicate<UndoUnit> match, bool includeRootTransaction)
        {
            list.RemoveAll(u => !(u is UndoTransaction) || includeRootTransaction ? match(u) : false);
            foreach (var t in list.OfType<UndoTransaction>())
                t.Units.RemoveAll(match);
        }
    }
}

