/*
 * Shows one OrgComplex as a text box in the graph view and expands it into stub nodes for the
 * stubs ComplexNavigator returns for it. Constructing the node or setting Complex sets Remeasure,
 * and the next OnPaint recomputes the Width and Height that ClientRectangle and GetContour use. A
 * stub already held by a StubNode reuses that node, and a stub node shared with another complex
 * survives a collapse.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Postfuse;

namespace Ixvetra.Bigraph
{
    public class ComplexNode : BigraphNode
    {
        const int EdgeLength = 200;

        private OrgComplex complex;

        public float Width { get; set; }

        public float Height { get; set; }

        public bool Remeasure { get; set; }

        public OrgComplex Complex
        {
            get { return complex; }
            set { complex = value; Remeasure = true; }
        }

        public override bool Fixed
        {
            get { return Expanded; }
            set { }
        }

        public override Rectangle ClientRectangle
        {
            get { return GraphTextNode.GetClientRectangle(X, Y, Width, Height); }
        }

        public ComplexNode(float x, float y, OrgComplex complex)
            : base(x, y)
        {
            this.complex = complex;
            Remeasure = true;
        }

        private SizeF RemeasureText(Graphics g, string text, Font font)
        {
            SizeF size = g.MeasureString(text, font);

            // Aims at a roughly square box: a 400 by 16 single line gives sqrt(400*16*4) = 160,
            // which is raised to the 200 floor and used as the wrap width.
            int length = (int)Math.Sqrt(size.Width * size.Height * 4);
            if (length < EdgeLength)
                length = EdgeLength;

            size = g.MeasureString(text, font, length);
            size.Width += 1;

            return size;
        }

        public override void OnPaint(PaintEventArgs e)
        {
            // Width and Height stay zero until the first paint, so hit testing before then sees an
            // empty box.
            if (Remeasure)
            {
                SizeF size = RemeasureText(e.Graphics, complex.Name, View.Font);
                Width = size.Width;
                Height = size.Height;
                Remeasure = false;
            }

            GraphTextNode.Draw(e.Graphics, complex.Name, View.Font,
                Selected ? SystemPens.Highlight : (Expanded ? Pens.Black : Pens.Gray),
                Selected ? SystemBrushes.Highlight : (Expanded ? Brushes.Yellow : Brushes.Khaki),
                Selected ? SystemBrushes.HighlightText : (Expanded ? Brushes.Black : Brushes.Gray),
                X, Y, Width, Height, Focused
                );
        }

        public override PointF[] GetContour()
        {
            return GraphTextNode.GetContour(X, Y, Width, Height);
        }

        private StubNode FindStubNode(OrgStub stub)
        {
            // Compares stubs by reference across every StubNode in the view and returns the first
            // node holding the stub, or null.
            return View.Items.Find<StubNode>(delegate(StubNode i) { return i.Stubs.Exists(delegate(OrgStub j) { return j == stub; }); });
        }

        public void JoinOut(StubNode node, OrgStub stub)
        {
            if (GraphEdge.Exists(View, this, node) == false)
            {
                View.Items.Add(new IngressEdge(this, node, EdgeLength, stub.Ingress, stub.IsFore));
            }
        }

        public void AddOut(OrgStub stub)
        {
            StubNode node = FindStubNode(stub);
            if (node == null)
            {
                node = new StubNode(X, Y);
                View.Items.Add(node);
            }
            JoinOut(node, stub);
        }

        protected override void RemoveOut(BigraphNode node)
        {
            // A neighbour that is itself expanded and fed by more than one node loses only this
            // edge; otherwise it is removed with all its edges.
            if (node.Expanded && node.Ins.Count > 1)
            {
                UnjoinOut(node);
            }
            else
            {
                RemoveWithEdges(View, node);
            }
        }

        public override void Expand()
        {
            if (View == null || Expanded) return;

            foreach (OrgStub i in ComplexNavigator.Navigate(Mediator.Model, complex))
            {
                AddOut(i);
            }
        }

        public override void Collapse()
        {
            if (View == null || Expanded == false) return;

            foreach (StubNode i in Outs)
            {
                // A stub node with another incoming complex loses only this edge; one fed only by
                // this node goes through RemoveOut.
                if (i.Ins.Count > 1)
                {
                    UnjoinOut(i);
                }
                else
                {
                    RemoveOut(i);
                }
            }
        }

        public override void Drop()
        {
            // An expanded node is only collapsed here, so it takes two drops to remove it.
            if (Expanded) Collapse();
            else Remove();
        }

        public override String ToString()
        {
            return complex.ToString();
        }
    }
}
