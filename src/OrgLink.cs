/*
 * Represents one link, in which an actor complex connects to a resistor complex through an ingress
 * complex. The constructors build a full link from partial forms: an arrow between two complexes,
 * a stub plus a complex, or a half plus its missing complex. The properties break a link back down
 * into stubs and arrows.
 */
namespace Ixvetra
{
    public class OrgLink
    {
        public OrgComplex Actor { get; set; }
        public OrgComplex Resistor { get; set; }
        public OrgComplex Ingress { get; set; }
        /// <summary>
        /// True when exactly two of the three roles are set, for example an actor and an ingress
        /// but no resistor.
        /// </summary>
        public bool IsHalf { get { return ((this.Actor != null ? 1 : 0) + (this.Ingress != null ? 1 : 0) + (this.Resistor != null ? 1 : 0)) == 2; } }
        /// <summary>
        /// The fore stub keeps the actor side and the back stub the resistor side, each together
        /// with the ingress.
        /// </summary>
        public OrgStub ForeStub { get { return new OrgStub(this.Actor, this.Ingress, true); } }
        public OrgStub BackStub { get { return new OrgStub(this.Resistor, this.Ingress, false); } }
        public OrgArrow ForeArrow { get { return new OrgArrow(this.Ingress, true); } }
        public OrgArrow BackArrow { get { return new OrgArrow(this.Ingress, false); } }

        public OrgLink()
        {
        }

        public OrgLink(OrgComplex actor, OrgComplex ingress, OrgComplex resistor)
        {
            this.Actor = actor;
            this.Ingress = ingress;
            this.Resistor = resistor;
        }

        /// <summary>
        /// A fore arrow reads from actor to resistor; a back arrow reverses this, so from becomes
        /// the resistor.
        /// </summary>
        public OrgLink(OrgComplex from, OrgArrow arrow, OrgComplex to)
        {
            if (arrow.IsFore)
            {
                this.Actor = from;
                this.Ingress = arrow.Ingress;
                this.Resistor = to;
            }
            else
            {
                this.Actor = to;
                this.Ingress = arrow.Ingress;
                this.Resistor = from;
            }
        }

        public OrgLink(OrgStub stub, OrgComplex complex)
        {
            this.Ingress = stub.Ingress;
            if (stub.IsFore)
            {
                this.Actor = stub.Complex;
                this.Resistor = complex;
            }
            else
            {
                this.Actor = complex;
                this.Resistor = stub.Complex;
            }
        }

        /// <summary>
        /// The complex fills the role that half.No names as missing, and First and Second take the
        /// other two roles in actor, ingress, resistor order. Any other No value leaves all three
        /// roles null.
        /// </summary>
        public OrgLink(OrgHalf half, OrgComplex complex)
        {
            switch (half.No)
            {
                case OrgHalfNo.NoActor:
                    this.Actor = complex;
                    this.Ingress = half.First;
                    this.Resistor = half.Second;
                    break;
                case OrgHalfNo.NoIngress:
                    this.Actor = half.First;
                    this.Ingress = complex;
                    this.Resistor = half.Second;
                    break;
                case OrgHalfNo.NoResistor:
                    this.Actor = half.First;
                    this.Ingress = half.Second;
                    this.Resistor = complex;
                    break;
            }
        }

        public override string ToString()
        {
            // Prints as actor (ingress) resistor; all three roles must be set.
            return this.Actor.ToString() + " (" + this.Ingress.ToString() + ") " + this.Resistor.ToString();
        }
    }
}
