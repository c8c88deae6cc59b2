/*
 * An abstract store of complexes and the links between them. Subclasses supply adding, modifying,
 * removing and deleting complexes and links, name lookups, and masked searches capped by a count.
 * The concrete overloads only reshape their arguments before calling the abstract forms.
 */
using System.Collections.Generic;

namespace Ixvetra {
	public abstract class OrgModel {
		public abstract void SwapComplexes (OrgComplex complex1, OrgComplex complex2);

		public abstract string GetName ();
		public abstract bool AcceptComplexNode (string name);

		public abstract bool ModifyComplex (OrgComplex complex, string name, string referent, byte[] picture);
		public abstract OrgComplex AddComplex (string name, string referent, byte[] picture);
		public abstract bool AddComplex (OrgComplex complex);
		public abstract bool RemoveComplex (OrgComplex complex);
		public abstract bool DeleteComplex (OrgComplex complex);

		public abstract bool AddLink (OrgLink link);
		public abstract bool RemoveLink (OrgLink link);

		public abstract OrgComplex FindComplex (string name);

		public abstract List<OrgComplex> FindComplexes (List<OrgStub> stubs, string mask, int count);
		public List<OrgComplex> FindComplexes (OrgStub stub, string mask, int count) {
			// A single stub is wrapped in a one-element list for the list form.
			return FindComplexes(new List<OrgStub>(new OrgStub[] { stub }), mask, count);
		}
		public List<OrgComplex> FindComplexes (string mask, int count) {
			// The cast is needed because a bare null would match both list overloads. It picks the
			// stub-list form.
			return FindComplexes((List<OrgStub>) null, mask, count);
		}
		public abstract List<OrgComplex> FindComplexes (List<OrgHalf> halfs, string mask, int count);

		public List<OrgStub> FindStubs (OrgComplex complex, bool fore, bool back, string mask, int count) {
			// Each arrow from FindArrows becomes a stub paired with the same complex, in the same
			// order as the arrows.
			return FindArrows(complex, fore, back, mask, count).ConvertAll(delegate(OrgArrow i) { return new OrgStub(complex, i); });
		}
		public abstract List<OrgArrow> FindArrows (OrgComplex complex, bool fore, bool back, string mask, int count);

		public abstract bool HasActor (OrgComplex complex);
		public abstract bool HasIngress (OrgComplex complex);
		public abstract bool HasResistor (OrgComplex complex);

		public abstract List<OrgComplex> FindIngresses ();
		public abstract List<OrgComplex> FindActorIngresses (OrgComplex complex);
		public abstract List<OrgComplex> FindResistorIngresses (OrgComplex complex);
		public abstract List<OrgComplex> FindIngressActors (OrgComplex complex);
		public abstract List<OrgComplex> FindIngressResistors (OrgComplex complex);

		public abstract List<OrgLink> FindActors (OrgComplex ingress, OrgComplex resistor);
		public abstract List<OrgLink> FindIngresses (OrgComplex actor, OrgComplex resistor);
		public abstract List<OrgLink> FindResistors (OrgComplex actor, OrgComplex ingress);

		public abstract List<OrgComplex> FindLinkedComplexes (OrgComplex complex, bool fore, bool back, string mask, int count);
		public abstract List<OrgStub> FindLinkedStubs (OrgComplex complex, bool fore, bool back, string complexMask, string ingressMask, int count);
	}
}
