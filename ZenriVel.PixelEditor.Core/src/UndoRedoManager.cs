using System;
using System.Collections.Generic;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// Undo and redo stacks of steps, each step the operations pushed during one transaction, run
    /// last first. Every change pushed while a transaction is open is one undo step (a push outside
    /// any transaction is a step of its own); an operation pushed while undoing goes on the redo
    /// stack, and while redoing on the undo stack. A new step empties the redo stack.
    /// </summary>
    public class UndoRedoManager
    {
        public delegate void OnStackStatusChanged(bool hasItems);

        public event OnStackStatusChanged UndoStackStatusChanged;
        public event OnStackStatusChanged RedoStackStatusChanged;

        private readonly Stack<List<Action>> m_Undo = new Stack<List<Action>>();
        private readonly Stack<List<Action>> m_Redo = new Stack<List<Action>>();
        private List<Action> m_Current;
        private int m_Depth;
        private bool m_Undoing;
        private bool m_Redoing;

        public bool HasUndoOperations { get { return m_Undo.Count > 0; } }
        public bool HasRedoOperations { get { return m_Redo.Count > 0; } }

        /// <summary>A transaction started inside another one joins it.</summary>
        public UndoTransaction StartTransaction(string name)
        {
            if (m_Depth++ == 0) m_Current = new List<Action>();
            return new UndoTransaction(this);
        }

        public void Push<T>(UndoRedoOperation<T> operation, T undoData)
        {
            using (StartTransaction(""))
            {
                m_Current.Add(() => operation(undoData));
            }
        }

        public void Undo()
        {
            Replay(m_Undo, ref m_Undoing);
        }

        public void Redo()
        {
            Replay(m_Redo, ref m_Redoing);
        }

        /// <summary>Forgets every step, as for a sequence loaded afresh.</summary>
        internal void Clear()
        {
            m_Undo.Clear();
            m_Redo.Clear();
            RaiseStatus();
        }

        private void Replay(Stack<List<Action>> from, ref bool replaying)
        {
            if (from.Count == 0) return;
            List<Action> step = from.Pop();
            replaying = true;
            try
            {
                using (StartTransaction(""))
                {
                    for (int i = step.Count - 1; i >= 0; i--)
                    {
                        step[i]();
                    }
                }
            }
            finally
            {
                replaying = false;
            }
            RaiseStatus();
        }

        private void EndTransaction()
        {
            if (--m_Depth > 0 || m_Current.Count == 0) return;
            if (m_Undoing)
            {
                m_Redo.Push(m_Current);
            }
            else
            {
                m_Undo.Push(m_Current);
                if (!m_Redoing) m_Redo.Clear();
            }
            RaiseStatus();
        }

        private void RaiseStatus()
        {
            if (UndoStackStatusChanged != null) UndoStackStatusChanged(HasUndoOperations);
            if (RedoStackStatusChanged != null) RedoStackStatusChanged(HasRedoOperations);
        }

        public class UndoTransaction : IDisposable
        {
            private UndoRedoManager m_Manager;

            internal UndoTransaction(UndoRedoManager manager)
            {
                m_Manager = manager;
            }

            /// <summary>Ends the transaction once, however often it is disposed.</summary>
            public void Dispose()
            {
                if (m_Manager != null) m_Manager.EndTransaction();
                m_Manager = null;
            }
        }
    }
}
