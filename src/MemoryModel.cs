/*
 * Keeps an organisation model entirely in memory as two lists: complex records and links, each
 * link tying an actor, an ingress and a resistor complex. Complex handles are MemoryComplex
 * wrappers made new around a stored record on each lookup, and code that needs the stored record
 * reaches it through the wrapper's Data. The query methods scan those lists in stored order,
 * filter by wildcard masks and stop once a count is reached. The editing methods refuse duplicate
 * names and duplicate link triples. Load and Save move both lists to and from an XML file in which
 * links refer to elements by position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Ixvetra
{
    public class MemoryModel : OrgModel
    {
        /// <summary>
        /// Display name returned by GetName; Load sets it to the file name without its folder.
        /// </summary>
        string name;
        /// <summary>
        /// Complex records in model order; this order is the numbering that Save writes and Load
        /// reads back for links, so reordering it renumbers every saved link.
        /// </summary>
        public List<OrgComplexData> datas = new List<OrgComplexData>();
        /// <summary>
        /// AddLink keeps each actor, ingress and resistor triple unique; Load appends without that
        /// check.
        /// </summary>
        public List<OrgLink> links = new List<OrgLink>();

        public MemoryModel(string name)
        {
            this.name = name;
        }

        public override string GetName()
        {
            return this.name;
        }

        /// <summary>
        /// Swaps the positions of two records in datas. Worked: with [A, B, C], swapping A and C
        /// gives i1 = 0 and i2 = 2; the first two steps give [C, B, C], and the last two replace
        /// the old C at 2 with A, giving [C, B, A]. The list length is the same between the two
        /// pairs of steps, so i2 still points at the right slot. Swapping a complex with itself
        /// leaves the list unchanged. Both arguments must be MemoryComplex or the casts throw.
        /// </summary>
        public override void SwapComplexes(OrgComplex complex1, OrgComplex complex2)
        {
            MemoryComplex c1 = (MemoryComplex)complex1;
            MemoryComplex c2 = (MemoryComplex)complex2;
            int i1 = this.datas.IndexOf(c1.Data);
            int i2 = this.datas.IndexOf(c2.Data);
            this.datas.RemoveAt(i1);
            this.datas.Insert(i1, c2.Data);
            this.datas.RemoveAt(i2);
            this.datas.Insert(i2, c1.Data);
        }

        /// <summary>
        /// A name is acceptable only when it has a non-blank character and no record already has
        /// exactly that name; the comparison is ordinary case-sensitive string equality.
        /// </summary>
        public override bool AcceptComplexNode(string name)
        {
            if (name == null || name.Trim().Length <= 0)
                return false;
            return this.FindComplex(name) == null;
        }

        /// <summary>
        /// Returns the first record with exactly this name, wrapped in a new MemoryComplex, or null
        /// when none matches.
        /// </summary>
        public override OrgComplex FindComplex(string name)
        {
            foreach (OrgComplexData data in this.datas)
                if (data.Name == name)
                    return new MemoryComplex(this, data);
            return null;
        }

        /// <summary>
        /// True when a stored link has the same actor, ingress and resistor as the given one,
        /// whether or not it is the same object.
        /// </summary>
        bool CheckLink(OrgLink link)
        {
            return this.links.Find(i => i.Actor == link.Actor && i.Ingress == link.Ingress && i.Resistor == link.Resistor) != null;
        }

        /// <summary>
        /// Lists complexes in datas order whose names match mask (null skips the name test) and
        /// which complete every given stub into a stored link. Null stubs skips the link test, and
        /// an empty list passes every complex. The count test runs after each add, so a count of
        /// zero or less still returns the first match.
        /// </summary>
        public override List<OrgComplex> FindComplexes(List<OrgStub> stubs, string mask, int count)
        {
            List<OrgComplex> complexes = new List<OrgComplex>();
            foreach (OrgComplexData data in this.datas)
            {
                if (mask != null)
                    if (!Wildcard.Match(data.Name, mask))
                        continue;
                MemoryComplex complex = new MemoryComplex(this, data);
                if (stubs != null)
                    if (!stubs.TrueForAll(j => CheckLink(new OrgLink(j, complex))))
                        continue;
                complexes.Add(complex);
                if (complexes.Count >= count)
                    break;
            }
            return complexes;
        }

        /// <summary>
        /// Same scan as the stub overload, except that each half is completed with the candidate in
        /// its missing role before the stored link is looked up.
        /// </summary>
        public override List<OrgComplex> FindComplexes(List<OrgHalf> halfs, string mask, int count)
        {
            List<OrgComplex> complexes = new List<OrgComplex>();
            foreach (OrgComplexData data in this.datas)
            {
                if (mask != null)
                    if (!Wildcard.Match(data.Name, mask))
                        continue;
                MemoryComplex complex = new MemoryComplex(this, data);
                if (halfs != null)
                    if (!halfs.TrueForAll(j => CheckLink(new OrgLink(j, complex))))
                        continue;
                complexes.Add(complex);
                if (complexes.Count >= count)
                    break;
            }
            return complexes;
        }

        /// <summary>
        /// Collects arrows for links where complex is the actor, as fore arrows, and where it is
        /// the resistor, as back arrows, filtered by the ingress name. Contains uses
        /// OrgArrow.Equals, so two links with the same ingress and direction give one arrow. Count
        /// is tested once per link, so a link whose actor and resistor are both complex can add two
        /// arrows and leave the list one past count.
        /// </summary>
        public override List<OrgArrow> FindArrows(OrgComplex complex, bool fore, bool back, string mask, int count)
        {
            List<OrgArrow> arrows = new List<OrgArrow>();
            foreach (OrgLink link in this.links)
            {
                if (fore && link.Actor == complex)
                {
                    if (mask == null || Wildcard.Match(link.Ingress.Name, mask))
                        if (!arrows.Contains(link.ForeArrow))
                            arrows.Add(link.ForeArrow);
                }
                if (back && link.Resistor == complex)
                {
                    if (mask == null || Wildcard.Match(link.Ingress.Name, mask))
                        if (!arrows.Contains(link.BackArrow))
                            arrows.Add(link.BackArrow);
                }
                if (arrows.Count >= count)
                    break;
            }
            return arrows;
        }

        /// <summary>
        /// For each link touching complex, returns the stub on the far side: as actor it yields the
        /// resistor's back stub, as resistor the actor's fore stub. ingressMask is matched against
        /// the ingress name and complexMask against the far complex's name.
        /// </summary>
        public override List<OrgStub> FindLinkedStubs(OrgComplex complex, bool fore, bool back, string complexMask, string ingressMask, int count)
        {
            List<OrgStub> stubs = new List<OrgStub>();
            foreach (OrgLink link in this.links)
            {
                if (fore && link.Actor == complex)
                {
                    if (ingressMask == null || Wildcard.Match(link.Ingress.Name, ingressMask))
                        if (complexMask == null || Wildcard.Match(link.Resistor.Name, complexMask))
                            if (!stubs.Contains(link.BackStub))
                                stubs.Add(link.BackStub);
                }
                if (back && link.Resistor == complex)
                {
                    if (ingressMask == null || Wildcard.Match(link.Ingress.Name, ingressMask))
                        if (complexMask == null || Wildcard.Match(link.Actor.Name, complexMask))
                            if (!stubs.Contains(link.ForeStub))
                                stubs.Add(link.ForeStub);
                }
                if (stubs.Count >= count)
                    break;
            }
            return stubs;
        }

        /// <summary>
        /// Returns the complexes at the other end of links touching complex: resistors when it is
        /// the actor (fore), actors when it is the resistor (back), each listed once, with mask
        /// applied to that other complex's name.
        /// </summary>
        public override List<OrgComplex> FindLinkedComplexes(OrgComplex complex, bool fore, bool back, string mask, int count)
        {
            List<OrgComplex> complexes = new List<OrgComplex>();
            foreach (OrgLink link in this.links)
            {
                if (fore && link.Actor == complex)
                {
                    if (mask == null || Wildcard.Match(link.Resistor.Name, mask))
                        if (!complexes.Contains(link.Resistor))
                            complexes.Add(link.Resistor);
                }
                if (back && link.Resistor == complex)
                {
                    if (mask == null || Wildcard.Match(link.Actor.Name, mask))
                        if (!complexes.Contains(link.Actor))
                            complexes.Add(link.Actor);
                }
                if (complexes.Count >= count)
                    break;
            }
            return complexes;
        }

        /// <summary>
        /// These three tests report whether complex fills the named role in at least one stored
        /// link.
        /// </summary>
        public override bool HasActor(OrgComplex complex)
        {
            return this.links.Find(i => i.Actor == complex) != null;
        }

        public override bool HasIngress(OrgComplex complex)
        {
            return this.links.Find(i => i.Ingress == complex) != null;
        }

        public override bool HasResistor(OrgComplex complex)
        {
            return this.links.Find(i => i.Resistor == complex) != null;
        }

        /// <summary>
        /// Shared scan for the ingress queries below: keeps links that pass match, maps each
        /// through converter, and with checkDoubles skips complexes already listed. Unlike the
        /// public overload it takes no mask and no count.
        /// </summary>
        List<OrgComplex> FindLinkedComplexes(Predicate<OrgLink> match, Converter<OrgLink, OrgComplex> converter, bool checkDoubles)
        {
            List<OrgComplex> complexes = new List<OrgComplex>();
            if (checkDoubles)
            {
                foreach (OrgLink link in this.links)
                {
                    if (!match(link))
                        continue;
                    OrgComplex complex = converter(link);
                    if (!complexes.Contains(complex))
                        complexes.Add(complex);
                }
            }
            else
            {
                foreach (OrgLink link in this.links)
                {
                    if (!match(link))
                        continue;
                    complexes.Add(converter(link));
                }
            }
            return complexes;
        }

        public override List<OrgComplex> FindIngresses()
        {
            return FindLinkedComplexes(i => true, i => i.Ingress, true);
        }

        public override List<OrgComplex> FindActorIngresses(OrgComplex complex)
        {
            return FindLinkedComplexes(i => i.Actor == complex, i => i.Ingress, true);
        }

        public override List<OrgComplex> FindResistorIngresses(OrgComplex complex)
        {
            return FindLinkedComplexes(i => i.Resistor == complex, i => i.Ingress, true);
        }

        public override List<OrgComplex> FindIngressActors(OrgComplex complex)
        {
            return FindLinkedComplexes(i => i.Ingress == complex, i => i.Actor, true);
        }

        public override List<OrgComplex> FindIngressResistors(OrgComplex complex)
        {
            return FindLinkedComplexes(i => i.Ingress == complex, i => i.Resistor, true);
        }

        /// <summary>
        /// These three return whole links, not complexes: every link matching the two given roles,
        /// with the role in the method name left free.
        /// </summary>
        public override List<OrgLink> FindActors(OrgComplex ingress, OrgComplex resistor)
        {
            return this.links.FindAll(i => i.Ingress == ingress && i.Resistor == resistor);
        }

        public override List<OrgLink> FindIngresses(OrgComplex actor, OrgComplex resistor)
        {
            return this.links.FindAll(i => i.Actor == actor && i.Resistor == resistor);
        }

        public override List<OrgLink> FindResistors(OrgComplex actor, OrgComplex ingress)
        {
            return this.links.FindAll(i => i.Actor == actor && i.Ingress == ingress);
        }

        /// <summary>
        /// A null argument leaves that field as it is. Only a MemoryComplex's record can be
        /// changed; any other OrgComplex gives false.
        /// </summary>
        public override bool ModifyComplex(OrgComplex complex, string name, string referent, byte[] picture)
        {
            OrgComplexData data = complex is MemoryComplex ? ((MemoryComplex)complex).Data : null;
            if (data == null)
                return false;
            if (name != null)
                data.Name = name;
            if (referent != null)
                data.Referent = referent;
            if (picture != null)
                data.Picture = picture;
            return true;
        }

        /// <summary>
        /// Returns null without adding when any record already has this name; a null name counts as
        /// taken when another record's name is null too.
        /// </summary>
        public override OrgComplex AddComplex(string name, string referent, byte[] picture)
        {
            if (!this.datas.TrueForAll(i => i.Name != name))
                return null;
            OrgComplexData data = new OrgComplexData(name, referent, picture);
            this.datas.Add(data);
            return new MemoryComplex(this, data);
        }

        /// <summary>
        /// Puts a removed complex's own record back, so links that refer to it stay valid. Fails
        /// when its name is used again.
        /// </summary>
        public override bool AddComplex(OrgComplex complex)
        {
            OrgComplexData data = ((MemoryComplex)complex).Data;
            if (!this.datas.TrueForAll(i => i.Name != data.Name))
                return false;
            this.datas.Add(data);
            return true;
        }

        /// <summary>
        /// Removes the record only when it is in datas and no link uses the complex in any role;
        /// DeleteComplex is the variant that drops those links first.
        /// </summary>
        public override bool RemoveComplex(OrgComplex complex)
        {
            OrgComplexData data = complex is MemoryComplex ? ((MemoryComplex)complex).Data : null;
            if (data == null)
                return false;
            if (!this.datas.Contains(data))
                return false;
            if (!this.links.TrueForAll(i => i.Actor != complex && i.Ingress != complex && i.Resistor != complex))
                return false;
            this.datas.Remove(data);
            return true;
        }

        public override bool DeleteComplex(OrgComplex complex)
        {
            OrgComplexData data = complex is MemoryComplex ? ((MemoryComplex)complex).Data : null;
            if (data == null)
                return false;
            if (!this.datas.Contains(data))
                return false;
            // Links are removed before the record so none is left pointing at a complex that Save
            // could no longer number.
            this.links.RemoveAll(i => i.Actor == complex || i.Ingress == complex || i.Resistor == complex);
            this.datas.Remove(data);
            return true;
        }

        /// <summary>
        /// Refuses a link whose actor, ingress and resistor all match a stored link; links that
        /// differ in any one role can be stored together.
        /// </summary>
        public override bool AddLink(OrgLink link)
        {
            if (!this.links.TrueForAll(i => i.Actor != link.Actor || i.Ingress != link.Ingress || i.Resistor != link.Resistor))
                return false;
            this.links.Add(link);
            return true;
        }

        public override bool RemoveLink(OrgLink link)
        {
            // Looks the link up by its triple and removes the stored instance, so a caller may
            // pass a newly built OrgLink with equal roles.
            OrgLink stored = this.links.Find(i => i.Actor == link.Actor && i.Ingress == link.Ingress && i.Resistor == link.Resistor);
            if (stored == null)
                return false;
            this.links.Remove(stored);
            return true;
        }

        /// <summary>
        /// Throws if any of the Ixvetra, Model, Elements or Links sections is missing. Elements are
        /// read before links because link numbers are positions in the element list.
        /// </summary>
        public static MemoryModel Load(string file)
        {
            XmlDocument xdm = new XmlDocument();
            // A null resolver stops the XmlDocument from fetching external entities or DTDs that
            // the file refers to.
            xdm.XmlResolver = null;
            xdm.Load(file);
            // GetElementsByTagName searches all descendants, so each section is the first element
            // with that tag at any depth, not only a direct child.
            XmlElement xml = (XmlElement)xdm.GetElementsByTagName("Ixvetra").Item(0);
            if (xml == null)
                throw new Exception("Invalid format");
            XmlElement xmlModel = (XmlElement)xml.GetElementsByTagName("Model").Item(0);
            if (xmlModel == null)
                throw new Exception("File has not model.");
            XmlElement xmlElements = (XmlElement)xmlModel.GetElementsByTagName("Elements").Item(0);
            if (xmlElements == null)
                throw new Exception("Model has not elements.");
            XmlElement xmlLinks = (XmlElement)xmlModel.GetElementsByTagName("Links").Item(0);
            if (xmlLinks == null)
                throw new Exception("Model has not links.");

            MemoryModel model = new MemoryModel(Path.GetFileName(file));
            // Each Element becomes one record, in file order. A missing Name, Referent or Picture
            // leaves that field at the record's default, and a Picture that is not valid Base64
            // makes Convert throw.
            foreach (XmlElement xmlElement in xmlElements.GetElementsByTagName("Element"))
            {
                OrgComplexData data = new OrgComplexData();
                XmlElement xmlName = (XmlElement)xmlElement.GetElementsByTagName("Name").Item(0);
                if (xmlName != null)
                    data.Name = xmlName.InnerText;
                XmlElement xmlReferent = (XmlElement)xmlElement.GetElementsByTagName("Referent").Item(0);
                if (xmlReferent != null)
                    data.Referent = xmlReferent.InnerText;
                XmlElement xmlPicture = (XmlElement)xmlElement.GetElementsByTagName("Picture").Item(0);
                if (xmlPicture != null)
                    data.Picture = Convert.FromBase64String(xmlPicture.InnerText);
                model.datas.Add(data);
            }

            foreach (XmlElement xmlLink in xmlLinks.GetElementsByTagName("Link"))
            {
                XmlElement xmlActor = (XmlElement)xmlLink.GetElementsByTagName("Actor").Item(0);
                if (xmlActor == null)
                    throw new Exception("Link has not actor.");
                XmlElement xmlIngress = (XmlElement)xmlLink.GetElementsByTagName("Ingress").Item(0);
                if (xmlIngress == null)
                    throw new Exception("Link has not ingress.");
                XmlElement xmlResistor = (XmlElement)xmlLink.GetElementsByTagName("Resistor").Item(0);
                if (xmlResistor == null)
                    throw new Exception("Link has not resistor.");

                // Numbers are zero-based positions in datas: with three elements, 0 to 2 are
                // valid, and any other number makes the list indexer throw. Each role gets its own
                // new wrapper over the indexed record.
                int iActor = int.Parse(xmlActor.InnerText);
                MemoryComplex cActor = new MemoryComplex(model, model.datas[iActor]);

                int iIngress = int.Parse(xmlIngress.InnerText);
                MemoryComplex cIngress = new MemoryComplex(model, model.datas[iIngress]);

                int iResistor = int.Parse(xmlResistor.InnerText);
                MemoryComplex cResistor = new MemoryComplex(model, model.datas[iResistor]);

                // Records and links are added straight to the lists, so the uniqueness checks of
                // AddComplex and AddLink are not applied to loaded data.
                model.links.Add(new OrgLink(cActor, cIngress, cResistor));
            }

            return model;
        }

        /// <summary>
        /// Writes the layout Load reads. A null or empty Name or Referent is left out. A null
        /// Picture is left out, but an empty one is written as an empty element, which Load reads
        /// back as an empty array.
        /// </summary>
        public void Save(string file)
        {
            XmlDocument xdm = new XmlDocument();

            XmlNode xml = xdm.AppendChild(xdm.CreateElement("Ixvetra"));
            XmlNode xmlModel = xml.AppendChild(xdm.CreateElement("Model"));
            XmlNode xmlElements = xmlModel.AppendChild(xdm.CreateElement("Elements"));

            // Maps each record to its position so links can be written as numbers. A link to a
            // complex whose record is not in datas makes the lookup throw, and a link holding a
            // complex that is not a MemoryComplex makes the cast throw.
            Dictionary<OrgComplexData, int> indexes = new Dictionary<OrgComplexData, int>();
            int i = 0;
            foreach (OrgComplexData data in this.datas)
            {
                XmlNode xmlElement = xmlElements.AppendChild(xdm.CreateElement("Element"));

                if (!String.IsNullOrEmpty(data.Name))
                {
                    XmlNode xmlName = xmlElement.AppendChild(xdm.CreateElement("Name"));
                    xmlName.InnerText = data.Name;
                }

                if (!String.IsNullOrEmpty(data.Referent))
                {
                    XmlNode xmlReferent = xmlElement.AppendChild(xdm.CreateElement("Referent"));
                    xmlReferent.InnerText = data.Referent;
                }

                if (data.Picture != null)
                {
                    XmlNode xmlPicture = xmlElement.AppendChild(xdm.CreateElement("Picture"));
                    xmlPicture.InnerText = Convert.ToBase64String(data.Picture);
                }

                indexes[data] = i;
                i++;
            }

            XmlNode xmlLinks = xmlModel.AppendChild(xdm.CreateElement("Links"));
            foreach (OrgLink link in this.links)
            {
                XmlNode xmlLink = xmlLinks.AppendChild(xdm.CreateElement("Link"));

                XmlNode xmlActor = xmlLink.AppendChild(xdm.CreateElement("Actor"));
                XmlNode xmlIngress = xmlLink.AppendChild(xdm.CreateElement("Ingress"));
                XmlNode xmlResistor = xmlLink.AppendChild(xdm.CreateElement("Resistor"));

                xmlActor.InnerText = indexes[((MemoryComplex)link.Actor).Data].ToString();
                xmlIngress.InnerText = indexes[((MemoryComplex)link.Ingress).Data].ToString();
                xmlResistor.InnerText = indexes[((MemoryComplex)link.Resistor).Data].ToString();
            }

            xdm.Save(file);
        }
    }
}
