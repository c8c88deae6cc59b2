/*
 * Displays a complex in the monograph view as a text box with its name, an optional picture, and a
 * corner mark when it has a referent. Size is measured lazily: creating the node or setting its
 * complex flags Remeasure, and the next paint measures and caches Width and Height. Expand asks
 * ComplexNavigator for the stubs linked to the complex. Through AddEnd and JoinEnd it then reuses
 * or creates one node per complex and adds one IngressEdge per ingress. Collapse and Drop undo
 * this, keeping neighbours that are expanded or joined elsewhere.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Postfuse;
using Ixvetra.Bigraph;

namespace Ixvetra.Monograph
{
    public static class ComplexNavigator
    {
        public static List<OrgStub> Navigate(OrgModel model, OrgComplex complex)
        {
            return model.FindLinkedStubs(complex, true, true, null, null, 100);
        }
    }

    public class ComplexNode : MonographNode
    {
        private const int EdgeLength = 200;
        
        /// <summary>
        /// Decoded from the complex's picture bytes at each remeasure and disposed at the next one.
        /// </summary>
        private Image picture;
        
        private OrgComplex complex;
        
        public OrgComplex Complex
        {
            get
            {
                return complex;
            }
            set
            {
                complex = value;
                
                // The new complex may have a different name or picture, so the next paint measures
                // again.
                Remeasure = true;
            }
        }

        public float Width { get; set; }
        public float Height { get; set; }

        public bool Remeasure { get; set; }
        
        public override bool Fixed
        {
            get
            {
                // Expanded nodes are fixed; assigning Fixed has no effect.
                return Expanded;
            }
            set
            {
            }
        }
        
        public override Rectangle ClientRectangle
        {
            get { return GraphTextNode.GetClientRectangle(X, Y, Width, Height); }
        }
        
        public ComplexNode(float x, float y, OrgComplex complex) : base(x, y)
        {
            this.complex = complex;
            
            Remeasure = true;
        }
        
        private SizeF RemeasureText(Graphics g, string text, Font font)
        {
            // The image of the last measure goes, as the picture may have changed or been removed.
            if (picture != null)
            {
                picture.Dispose();
                picture = null;
            }

            if (complex.Picture != null)
            {

                MemoryStream stream = new MemoryStream(complex.Picture);
                picture = Image.FromStream(stream);
                
                SizeF size = g.MeasureString(text, font);
                
                // Wraps to a width of twice the square root of the unwrapped area, at least
                // EdgeLength, which makes the box roughly four times wider than tall. An unwrapped
                // 600 by 15 gives 189, raised to 200, while 1000 by 20 gives 282.
                int length = (int)Math.Sqrt(size.Width * size.Height * 4);
                if (length < EdgeLength)
                {
                    length = EdgeLength;
                }
                size = g.MeasureString(text, font, length);

                // The box is at least as wide as the picture, and the picture's height plus one
                // pixel is added below the text.
                if (size.Width < picture.Width)
                {
                    size.Width = picture.Width;
                }
                
                size.Width += 1;
                
                size.Height += picture.Height + 1;
                
                return size;
            }
            else
            {
                SizeF size = g.MeasureString(text, font);
                
                int length = (int)Math.Sqrt(size.Width * size.Height * 4);
                if (length < EdgeLength)
                {
                    length = EdgeLength;
                }
                size = g.MeasureString(text, font, length);

                size.Width += 1;
                
                return size;
            }
        }
        
        public override void OnPaint(PaintEventArgs e)
        {
            if (Remeasure)
            {
                // Measuring needs a Graphics, so it happens on the first paint after Remeasure is
                // set, and the result is reused until the flag is set again.
                SizeF size = RemeasureText(e.Graphics, complex.Name, View.Font);
                Width = size.Width;
                Height = size.Height;
                
                Remeasure = false;
            }
            
            Pen pen = Selected ? SystemPens.Highlight : (Expanded ? Pens.Black : Pens.Gray);
            
            GraphTextNode.Draw(e.Graphics, complex.Name, View.Font, pen, 
                Selected ? SystemBrushes.Highlight : (Expanded ? Brushes.Yellow : Brushes.Khaki), 
                Selected ? SystemBrushes.HighlightText : (Expanded ? Brushes.Black : Brushes.Gray),
                X, Y, Width, Height, Focused
            );
            
            if (!string.IsNullOrEmpty(complex.Referent))
            {
                // The referent mark is a short diagonal across the bottom-right corner, with legs
                // a quarter of the font height: 4 pixels for a 16-pixel font.
                int d = View.Font.Height / 4;
                Rectangle rect = GraphTextNode.GetClientRectangle(X, Y, Width, Height);
                e.Graphics.DrawLine(pen, rect.Right - d, rect.Bottom, rect.Right, rect.Bottom - d);
            }
            
            if (picture != null)
            {
                Rectangle clientRect = GraphTextNode.GetClientRectangle(X, Y, Width, Height);
                
                // The picture is centred horizontally, one pixel to the right, and sits on the
                // bottom edge of the box, in the height RemeasureText added for it.
                e.Graphics.DrawImage(picture, 
                    clientRect.X + 1 + (clientRect.Width - picture.Width) / 2, 
                    clientRect.Y + clientRect.Height - picture.Height, 
                    picture.Width, picture.Height
                );
            }
        }

        public override PointF[] GetContour()
        {
            return GraphTextNode.GetContour(X, Y, Width, Height);
        }
        
        private ComplexNode FindComplexNode(OrgComplex complex)
        {
            // Finds the first node in the view whose complex compares equal with ==, so a complex
            // that is reached again reuses its node instead of getting a new one.
            return View.Items.Find<ComplexNode>(i => i.Complex == complex);
        }
        
        // Join nodes if not joined
        public void JoinEnd(ComplexNode node, OrgStub stub)
        {
            // Join if not joined
            if (IngressEdge.Find(View, this, node, stub.Ingress) == null)
            {
                // Edges are keyed by ingress, so two nodes can be joined once per ingress. The
                // edge runs from the other node to this one, and joining marks this node expanded.
                View.Items.Add(new IngressEdge(node, this, EdgeLength, stub.Ingress, stub.IsFore));
                expanded = true;
            }
        }

        // Creates a node if it doesn't exist
        public void AddEnd(OrgStub stub)
        {
            // Find target node
            ComplexNode node = FindComplexNode(stub.Complex);
            
            // If it is not found
            if (node == null)
            {
                // Then create a new one
                node = new ComplexNode(X, Y, stub.Complex);
                // A new node starts at this node's position and is added before JoinEnd looks for
                // edges to it.
                View.Items.Add(node);
            }
            
            // Join node if not joined
            JoinEnd(node, stub);
        }

        protected override void RemoveEnd(MonographNode node)
        {
            // An expanded neighbour keeps its own links and only loses its edges to this node; a
            // collapsed one is removed with all its edges.
            if (node.Expanded)
            {
                UnjoinEnd(node);
            }
            else
            {
                GraphNode.RemoveWithEdges(View, node);
            }
        }
        
        public override void Expand()
        {
            // If node is not initialized or expanded - escape
            if (View == null || expanded)
            {
                return;
            }

            // Each stub adds or reuses a node and an edge. The expanded flag is set afterwards
            // even when no stubs are found.
            foreach (OrgStub stub in ComplexNavigator.Navigate(Mediator.Model, complex))
            {
                AddEnd(stub);
            }
            
            expanded = true;
        }
        
        public override void Collapse()
        {
            // If node is not initialized or collapsed - escape
            if (View == null || !expanded)
            {
                return;
            }
            
            // Remove all targets of node
            foreach (ComplexNode end in Ends)
            {
                // If final node is complex node itself
                if (end == this)
                {
                    // Then we simply unjoin it 
                    UnjoinEnd(end);
                }
                else if (end.Ends.Count > 1)
                {
                    // A neighbour that also has other ends loses its edges to this node only when
                    // it is collapsed; an expanded one keeps them.
                    if (!end.Expanded) UnjoinEnd(end);
                }
                else
                {
                    // A neighbour reached only through this node goes through RemoveEnd, which
                    // removes it unless it is expanded. Ends is a new list built before the loop,
                    // so these removals do not disturb the iteration.
                    RemoveEnd(end);
                }
            }

            expanded = false;
        }
        
        public override void Drop()
        {
            if (expanded)
            {
                // Then we collapse it
                Collapse();
            }
            else
            {
                // Remove itself because we can't collapse it
                Remove();
            }
        }

        public override string ToString()
        {
            return complex.ToString();
        }
    }

}
