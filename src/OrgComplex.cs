namespace Ixvetra
{
    /// <summary>
    /// A named concept of a model, with a referent text and an optional picture. The model may
    /// hand out a new object for every lookup, so == and != compare through Equals.
    /// </summary>
    public abstract class OrgComplex
    {
        private OrgModel model;
        public OrgModel Model
        {
            get { return model; }
        }

        public abstract int Id { get; }
        public abstract string Name { get; }
        public abstract string Referent { get; }
        public abstract byte[] Picture { get; set; }

        protected OrgComplex(OrgModel model)
        {
            this.model = model;
        }

        public static bool operator ==(OrgComplex a, OrgComplex b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(OrgComplex a, OrgComplex b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
