/*
 * Changes a complex's name, referent and picture through Mediator as an undoable command. The old
 * values are captured on each Do, just before the change. Undo therefore restores what the complex
 * held when the command was last done, not when the command was built.
 */
namespace Ixvetra
{
    public class ModifyComplexCommand : Command
    {
        private OrgComplex complex;
        private string oldName;
        private string oldReferent;
        private string newName;
        private string newReferent;
        private byte[] oldPicture, newPicture;

        public ModifyComplexCommand(OrgComplex complex, string name, string referent, byte[] picture)
        {
            this.complex = complex;
            this.newName = name;
            this.newReferent = referent;
            this.newPicture = picture;
        }

        public override string Text { get { return "Modify complex '" + complex.ToString() + "'"; } }

        public override bool DoOperation()
        {
            oldName = complex.Name;
            oldReferent = complex.Referent;
            oldPicture = complex.Picture;
            return Mediator.ModifyComplex(complex, newName, newReferent, newPicture);
        }

        public override bool UndoOperation()
        {
            return Mediator.ModifyComplex(complex, oldName, oldReferent, oldPicture);
        }
    }
}
