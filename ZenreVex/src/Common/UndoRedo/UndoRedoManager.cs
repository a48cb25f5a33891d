using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Undo and redo stacks. An operation reverts a change by calling back into its target; what that
    /// call pushes goes on the redo stack while undoing and on the undo stack otherwise (a new change
    /// clears the redo stack). Everything pushed inside an UndoTransaction is undone as one step.
    /// </summary>
    public class UndoRedoManager
    {
        private readonly Stack<List<Action>> _undo = new Stack<List<Action>>();
        private readonly Stack<List<Action>> _redo = new Stack<List<Action>>();
        private List<Action> _collected;
        private int _depth;
        private bool _isUndoing;
        private bool _isRedoing;

        public bool HasUndoOperations => _undo.Count > 0;

        public bool HasRedoOperations => _redo.Count > 0;

        /// <summary>
        /// Pushes an operation that reverts a change of target; name only labels it.
        /// </summary>
        public void Push<T>(Action<T> undo, T target, string name = null)
        {
            Push(new UndoRedoOperation<T>(undo), target, name);
        }

        public void Push<T>(UndoRedoOperation<T> operation, T target, string name = null)
        {
            Begin();
            _collected.Add(() => operation.Execute(target));
            End();
        }

        public void Undo()
        {
            if (_undo.Count == 0)
                return;
            _isUndoing = true;
            try { Run(_undo.Pop()); }
            finally { _isUndoing = false; }
        }

        public void Redo()
        {
            if (_redo.Count == 0)
                return;
            _isRedoing = true;
            try { Run(_redo.Pop()); }
            finally { _isRedoing = false; }
        }

        /// <summary>
        /// Starts a step that lasts until EndTransaction, e.g. over a whole drag.
        /// </summary>
        public void StartTransaction(UndoTransaction transaction)
        {
            Begin();
        }

        public void EndTransaction(UndoTransaction transaction)
        {
            End();
        }

        internal void Begin()
        {
            if (_depth++ == 0)
                _collected = new List<Action>();
        }

        internal void End()
        {
            if (--_depth > 0)
                return;
            var step = _collected;
            _collected = null;
            if (step.Count == 0)
                return;
            if (_isUndoing)
                _redo.Push(step);
            else
            {
                _undo.Push(step);
                if (!_isRedoing)
                    _redo.Clear();
            }
        }

        private void Run(List<Action> step)
        {
            Begin();
            try
            {
                for (int i = step.Count - 1; i >= 0; i--)
                    step[i]();
            }
            finally
            {
                End();
            }
        }
    }

    /// <summary>
    /// An undo operation: an action called on the target to revert a change.
    /// </summary>
    public class UndoRedoOperation<T>
    {
        private readonly Action<T> _action;

        public UndoRedoOperation(Action<T> action)
        {
            _action = action;
        }

        public void Execute(T target)
        {
            _action(target);
        }
    }

    /// <summary>
    /// Groups the operations pushed until it is disposed into one undo step; transactions nest.
    /// </summary>
    public class UndoTransaction : IDisposable
    {
        private readonly UndoRedoManager _manager;

        public UndoTransaction(UndoRedoManager manager, string name = null)
        {
            _manager = manager;
            _manager?.Begin();
        }

        /// <summary>
        /// A transaction to pass to StartTransaction and EndTransaction.
        /// </summary>
        public UndoTransaction(string name) : this(null, name)
        {
        }

        public void Dispose()
        {
            _manager?.End();
        }
    }
}
