/*
 * Models a half of a link as three roles, actor, ingress and resistor, with one role left out.
 * Only two complexes are stored, and No names the missing role so that the role getters can map
 * First and Second back to roles.
 */
using System;

namespace Ixvetra
{
    public class OrgHalf
    {
        public OrgComplex First { get; set; }
        public OrgComplex Second { get; set; }
        public OrgHalfNo No { get; set; }

        public bool HasActor { get { return No != OrgHalfNo.NoActor; } }
        public bool HasIngress { get { return No != OrgHalfNo.NoIngress; } }
        public bool HasResistor { get { return No != OrgHalfNo.NoResistor; } }

        public OrgComplex Actor { get { return No == OrgHalfNo.NoActor ? null : First; } }
        /// <summary>
        /// Ingress is First when the actor is missing and Second otherwise; for example, with
        /// NoResistor, First holds the actor and Second the ingress.
        /// </summary>
        public OrgComplex Ingress { get { return No == OrgHalfNo.NoIngress ? null : (No == OrgHalfNo.NoActor ? First : Second); } }
        public OrgComplex Resistor { get { return No == OrgHalfNo.NoResistor ? null : Second; } }

        public OrgHalf()
        {
        }

        public OrgHalf(OrgComplex first, OrgComplex second, OrgHalfNo no)
        {
            First = first;
            Second = second;
            No = no;
        }

        public OrgHalf(OrgComplex actor, OrgComplex ingress, OrgComplex resistor)
        {
            // Checks run actor, then ingress, then resistor, so the first null picks No; when none
            // is null the constructor throws.
            if (actor == null)
            {
                First = ingress; Second = resistor; No = OrgHalfNo.NoActor;
            }
            else
            {
                if (ingress == null)
                {
                    First = actor; Second = resistor; No = OrgHalfNo.NoIngress;
                }
                else
                {
                    if (resistor == null)
                    {
                        First = actor; Second = ingress; No = OrgHalfNo.NoResistor;
                    }
                    else
                    {
                        throw new Exception("Invalid half initialization");
                    }
                }
            }
        }

        public override string ToString()
        {
            // The ingress appears in parentheses between the actor and resistor positions; with no
            // ingress the parentheses are empty, as in "A () R".
            return No == OrgHalfNo.NoActor ? "(" + First.ToString() + ") " + Second.ToString()
                : (No != OrgHalfNo.NoResistor ? First.ToString() + " () " + Second.ToString()
                : First.ToString() + " (" + Second.ToString() + ")");
        }
    }
}
