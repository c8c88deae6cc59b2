namespace Ixvetra
{
    public class AddComplexCommand : Command
    {
        private string name, referent;
        private byte[] picture;
        private OrgComplex complex;

        public OrgComplex Complex { get { return complex; } }

        public AddComplexCommand(string name, string referent, byte[] picture)
        {
            this.name = name;
            this.referent = referent;
            this.picture = picture;
        }

        public override string Text { get { return "Add complex '" + name + "'"; } }

        /// <summary>
        /// On failure complex becomes null and the command stays not done, so Undo is never reached
        /// with a null complex. A redo puts back the complex that Undo removed, so the commands
        /// redone after it still refer to a complex of the model.
        /// </summary>
        public override bool DoOperation()
        {
            this.complex = complex == null ? Mediator.AddComplex(name, referent, picture) : Mediator.AddComplex(complex);
            return complex != null;
        }

        /// <summary>
        /// Removes the same instance Do created.
        /// </summary>
        public override bool UndoOperation()
        {
            return Mediator.RemoveComplex(complex);
        }
    }
}
