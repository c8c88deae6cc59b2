/*
 * Describes one end of a link as seen from its other side: the complex at that end, the ingress
 * complex of the link, and whether the end is the fore one. Actor and Resistor expose Complex only
 * on the matching side, Arrow builds a new OrgArrow from Ingress and IsFore on each read, and
 * equality compares all three fields.
 */
using System;

using Microsoft.Win32;

namespace Ixvetra
{
	public class OrgStub
	{
		public OrgComplex Complex { get; set; }

		public OrgComplex Ingress { get; set; }

		public Boolean IsFore { get; set; }

		public OrgComplex Actor { get { return this.IsFore ? this.Complex : null; } }

		public OrgComplex Resistor { get { return this.IsFore ? null : this.Complex; } }

		public OrgArrow Arrow { get { return new OrgArrow(this.Ingress, this.IsFore); } }

		public OrgStub(OrgComplex complex, OrgComplex ingress, Boolean isFore)
		{
			this.Complex = complex;
			this.Ingress = ingress;
			this.IsFore = isFore;
		}

		public OrgStub(OrgComplex complex, OrgArrow arrow)
		{
			this.Complex = complex;
			this.Ingress = arrow.Ingress;
			this.IsFore = arrow.IsFore;
		}

		#region Operators

		public static Boolean operator ==(OrgStub a, OrgStub b)
		{
			// Two nulls are equal through ReferenceEquals; one null against a value is unequal.
			return Object.ReferenceEquals(a, b) || !Object.ReferenceEquals(a, null) && !Object.ReferenceEquals(b, null) && a.Complex == b.Complex && a.Ingress == b.Ingress && a.IsFore == b.IsFore;
		}

		public static Boolean operator !=(OrgStub a, OrgStub b)
		{
			return !Object.ReferenceEquals(a, b) && (Object.ReferenceEquals(a, null) || Object.ReferenceEquals(b, null) || a.Complex != b.Complex || a.Ingress != b.Ingress || a.IsFore != b.IsFore);
		}

		public override Boolean Equals(Object obj)
		{
			OrgStub stub = obj as OrgStub;
			return !Object.ReferenceEquals(stub, null) && this.Complex == stub.Complex && this.Ingress == stub.Ingress && this.IsFore == stub.IsFore;
		}

		public override String ToString()
		{
			// With Complex "x" and Ingress "y", a fore stub prints "x (y)" and the other "(y)x".
			return this.IsFore ? this.Complex.Name + " (" + this.Ingress.Name + ")" : "(" + this.Ingress.Name + ")" + this.Complex.Name;
		}

		#endregion
	}
}
