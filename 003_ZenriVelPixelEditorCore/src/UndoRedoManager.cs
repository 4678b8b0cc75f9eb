using System;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// SKELETON (issue 4): undo and redo stacks of operations. Every change pushed while a
    /// transaction is open is one undo step; an operation pushed while undoing goes on the redo
    /// stack, and while redoing on the undo stack.
    /// </summary>
    public class UndoRedoManager
    {
        public delegate void OnStackStatusChanged(bool hasItems);

        public event OnStackStatusChanged UndoStackStatusChanged;
        public event OnStackStatusChanged RedoStackStatusChanged;

        public bool HasUndoOperations { get { throw new NotImplementedException(); } }
        public bool HasRedoOperations { get { throw new NotImplementedException(); } }

        public UndoTransaction StartTransaction(string name) { throw new NotImplementedException(); }
        public void Push<T>(UndoRedoOperation<T> operation, T undoData) { throw new NotImplementedException(); }
        public void Undo() { throw new NotImplementedException(); }
        public void Redo() { throw new NotImplementedException(); }

        public class UndoTransaction : IDisposable
        {
            public void Dispose() { throw new NotImplementedException(); }
        }
    }
}
