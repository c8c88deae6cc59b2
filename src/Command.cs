/*
 * Base for undoable edits. Do and Undo run the subclass operation only from the matching state,
 * and they flip done only when the operation succeeds, so a failed step leaves the state
 * unchanged.
 */
namespace Ixvetra
{
    public abstract class Command
    {
        private bool done;

        public abstract string Text { get; }

        public bool Done { get { return done; } }

        public bool Do()
        {
            if (!done && DoOperation())
            {
                done = true;
                return true;
            }
            return false;
        }

        public bool Undo()
        {
            if (done && UndoOperation())
            {
                done = false;
                return true;
            }
            return false;
        }

        public abstract bool DoOperation();
        public abstract bool UndoOperation();
    }
}
