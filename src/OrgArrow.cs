/*
 * Holds an arrow: an ingress complex plus a direction. Equality compares both, and this is what
 * lets arrow lists drop repeats.
 */
namespace Ixvetra
{
    public class OrgArrow
    {
        public OrgComplex Ingress { get; set; }
        public bool IsFore { get; set; }

        public OrgArrow(OrgComplex ingress, bool isFore)
        {
            this.Ingress = ingress;
            this.IsFore = isFore;
        }

        /// <summary>
        /// Equal when both are null, or when both share the ingress and the direction; ingresses
        /// are compared with OrgComplex's own ==.
        /// </summary>
        public static bool operator ==(OrgArrow a, OrgArrow b)
        {
            if (object.ReferenceEquals(a, b))
                return true;
            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
                return false;
            return a.Ingress == b.Ingress && a.IsFore == b.IsFore;
        }

        public static bool operator !=(OrgArrow a, OrgArrow b)
        {
            if (object.ReferenceEquals(a, b))
                return false;
            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
                return true;
            return a.Ingress != b.Ingress || a.IsFore != b.IsFore;
        }

        public override bool Equals(object obj)
        {
            OrgArrow o = obj as OrgArrow;
            if (object.ReferenceEquals(o, null))
                return false;
            return this.Ingress == o.Ingress && this.IsFore == o.IsFore;
        }

        public static char ForeChar = '>';
        public static char BackChar = '<';

        /// <summary>
        /// A fore arrow over an ingress named x prints as &gt;x, and a back arrow prints as &lt;x.
        /// </summary>
        public override string ToString()
        {
            return (this.IsFore ? '>' : '<') + this.Ingress.Name;
        }
	}
}
