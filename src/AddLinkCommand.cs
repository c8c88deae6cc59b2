/*
 * Wraps adding one link to the model as an undoable command: Do adds the link through Mediator,
 * and Undo removes that same link object.
 */
namespace Ixvetra
{
    public class AddLinkCommand : Command
    {
        private OrgLink link;

        public AddLinkCommand(OrgLink link)
        {
            this.link = link;
        }

        public override string Text { get { return "Add link '" + link.ToString() + "'"; } }

        public override bool DoOperation()
        {
            return Mediator.AddLink(link);
        }

        public override bool UndoOperation()
        {
            return Mediator.RemoveLink(link);
        }
    }
}
