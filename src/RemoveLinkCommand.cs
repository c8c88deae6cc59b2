/*
 * Mirror of AddLinkCommand: Do removes the link through Mediator, and Undo adds the same link
 * object back.
 */
namespace Ixvetra
{
    public class RemoveLinkCommand : Command
    {
        private OrgLink link;

        public RemoveLinkCommand(OrgLink link)
        {
            this.link = link;
        }

        public override string Text { get { return "Remove link '" + link.ToString() + "'"; } }

        public override bool DoOperation()
        {
            return Mediator.RemoveLink(link);
        }

        public override bool UndoOperation()
        {
            return Mediator.AddLink(link);
        }
    }
}
