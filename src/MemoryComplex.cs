/*
 * Presents one OrgComplexData record of a MemoryModel as an OrgComplex. Name, referent and picture
 * are read from the record, and picture changes are written back to it.
 */
namespace Ixvetra
{
    class MemoryComplex : OrgComplex
    {
        private OrgComplexData data;
        public OrgComplexData Data
        {
            get { return data; }
        }

        public override int Id
        {
            // The id is the record's current position in the model's list, so it is -1 for a
            // record not in the list and shifts when earlier records are removed.
            get { return ((MemoryModel)Model).datas.IndexOf(data); }
        }

        public override string Name
        {
            get { return data.Name; }
        }

        public override string Referent
        {
            get { return data.Referent; }
        }

        public override byte[] Picture
        {
            get { return data.Picture; }
            set { data.Picture = value; }
        }

        public MemoryComplex(MemoryModel model, OrgComplexData data) : base(model)
        {
            this.data = data;
        }
        
        public override bool Equals(object obj)
        {
            MemoryComplex other = obj as MemoryComplex;
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            
            // Two wrappers are equal when they share the same record object, whatever model each
            // was created with.
            return ReferenceEquals(data, other.data);
        }
    }
}
