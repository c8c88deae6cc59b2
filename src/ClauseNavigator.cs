using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Postfuse;

namespace Ixvetra
{
    /// <summary>
    /// Represents a navigator that goes through a sequence of complexes.
    /// </summary>
    public abstract class ClauseNavigator
    {
        #region Separator constants

        /// <summary>
        /// Open separator that divides box from stub/metastub.
        /// </summary>
        protected const char OpenSeparator = '(';

        /// <summary>
        /// Closse separator that divides box from stub/metastub.
        /// </summary>
        protected const char CloseSeparator = ')';

        /// <summary>
        /// All separators used in clauses.
        /// </summary>
        protected static char[] Separators = new char[] { OpenSeparator, CloseSeparator };

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets clause that navigator uses to prepare lists.
        /// </summary>
        public abstract string Clause { get; set; }

        #endregion

        #region CSCL methods

        /// <summary>
        /// Returns navigator object by specified clause.
        /// </summary>
        public static ClauseNavigator Create(string clause)
        {
            // Any "(" followed later by ")" makes the clause a link clause. Everything else is
            // read as a complex clause.
            if (IsLinkFormat(clause))
                return new LinkClauseNavigator(clause);
            return new ComplexClauseNavigator(clause);
        }

        /// <summary>
        /// Returns true if specified clause used format of links.
        /// </summary>
        public static bool IsLinkFormat(string clause)
        {
            int oi = clause.IndexOf(OpenSeparator);
            if (oi == -1) return false;
            // The close separator is searched only after the open one, so ")x(" is not a link
            // format.
            int ci = clause.IndexOf(CloseSeparator, oi + 1);
            if (ci == -1) return false;
            return true;
        }
        #endregion

        #region General CSCL methods

        /// <summary>
        /// Correces specified clause and (or) complex.    
        /// </summary>
        protected static bool Synchronize(OrgModel model, ref string c, ref OrgComplex complex)
        {
            // An already-resolved complex wins, and the clause is left untouched.
            if (complex != null) return false;
            if (Wildcard.IsMask(c)) return true;
            complex = model.FindComplex(c);
            if (complex != null) return false;
            c = Wildcard.AnyString + c + Wildcard.AnyString;
            return true;
        }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Returns a list of navigators that contains variants of base navigator.
        /// </summary>
        /// <param name="model">Model to be used as source in navigating.</param>
        /// <param name="count">Count of results.</param>
        public abstract List<ClauseNavigator> Navigate(OrgModel model, int count);

        #endregion

        #region Constructors

        /// <summary>
        /// Prepares a new instance of the ClauseNavigator
        /// used by derived classes.
        /// </summary>
        protected ClauseNavigator() { }

        #endregion
    }

    /// <summary>
    /// Represents a navigator for complexes.
    /// </summary>
    public class ComplexClauseNavigator : ClauseNavigator
    {
        #region Data

        /// <summary>
        /// String for complex.
        /// </summary>
        string c;

        /// <summary>
        /// Complex as object.
        /// </summary>
        OrgComplex complex;

        /// <summary>
        /// Associated link.
        /// </summary>
        OrgLink link;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets complex string.
        /// </summary>
        public string C
        {
            get { return this.c; }
            set { this.c = value; }
        }

        /// <summary>
        /// Gets or sets complex.
        /// </summary>
        public OrgComplex Complex
        {
            get { return this.complex; }
            set { this.complex = value; }
        }

        /// <summary>
        /// Gets or sets link owning the complex.
        /// </summary>
        public OrgLink Link
        {
            get { return this.link; }
            set { this.link = value; }
        }

        /// <summary>
        /// Gets or sets clause this navigator uses.
        /// </summary>
        public override string Clause
        {
            get
            {
                return c;
            }
            set
            {
                Parse(value);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Prepares a new instance of the ComplexClauseNavigator class.
        /// </summary>
        public ComplexClauseNavigator(string clause)
        {
            Parse(clause);
        }

        /// <summary>
        /// Prepares a new instance of the ComplexClauseNavigator class
        /// by specified complex.
        /// </summary>
        public ComplexClauseNavigator(OrgComplex complex)
        {
            this.complex = complex;
            this.c = complex.Name;
        }

        /// <summary>
        /// Prepares a new instance of the ComplexClauseNavigator class
        /// by specified complex and link that references the complex.
        /// </summary>
        public ComplexClauseNavigator(OrgComplex complex, OrgLink link)
        {
            this.complex = complex;
            this.c = complex.Name;
            this.link = link;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Parses specified clause.
        /// </summary>
        void Parse(string clause)
        {
            // Only the text before the first separator is kept. For "dog (has)" c becomes "dog".
            int si = clause.IndexOfAny(Separators);
            if (si != -1)
                c = clause.Substring(0, si).Trim();
            else
                c = clause.Trim();
            //no need to check CloseSeparator index here
        }

        /// <summary>
        /// Returns list that contains navigators socked up by current clause.
        /// </summary>
        public override List<ClauseNavigator> Navigate(OrgModel model, int count)
        {
            List<ClauseNavigator> list = new List<ClauseNavigator>();
            // Synchronize may rewrite c and set complex, so a later Navigate call takes the
            // resolved branch.
            if (ClauseNavigator.Synchronize(model, ref c, ref complex))
            {
                foreach (OrgComplex i in model.FindComplexes(c, count))
                    list.Add(new ComplexClauseNavigator(i));
            }
            else
            {
                //enters
                if (model.HasIngress(complex))
                    list.Add(new LinkClauseNavigator(string.Empty, complex, string.Empty));

                //actors
                model.FindActorIngresses(complex).ForEach(i
                    => list.Add(new LinkClauseNavigator(complex, i, string.Empty)));
                //resistors
                model.FindResistorIngresses(complex).ForEach(i
                    => list.Add(new LinkClauseNavigator(string.Empty, i, complex)));
            }
            return list;
        }

        #endregion
    }

    /// <summary>
    /// Represents a navigator for link clauses "A (N) R".
    /// </summary>
    public class LinkClauseNavigator : ClauseNavigator
    {
        #region Data

        /// <summary>
        /// Strings for actor, ingress and resistor.
        /// </summary>
        string a, n, r;

        /// <summary>
        /// Actor, ingress and resistor as objects.
        /// </summary>
        OrgComplex actor, ingress, resistor;

        #endregion

        #region Properties

        /// <summary>
        /// Gets actor string.
        /// </summary>
        public string A
        {
            get { return this.a; }
        }

        /// <summary>
        /// Gets ingress string.
        /// </summary>
        public string N
        {
            get { return this.n; }
        }

        /// <summary>
        /// Gets resistor string.
        /// </summary>
        public string R
        {
            get { return this.r; }
        }

        /// <summary>
        /// Gets actor.
        /// </summary>
        public OrgComplex Actor
        {
            get { return this.actor; }
        }

        /// <summary>
        /// Gets ingress.
        /// </summary>
        public OrgComplex Ingress
        {
            get { return this.ingress; }
        }

        /// <summary>
        /// Gets resistor.
        /// </summary>
        public OrgComplex Resistor
        {
            get { return this.resistor; }
        }

        /// <summary>
        /// Returns true if exactly two of the three complexes are set.
        /// </summary>
        public bool IsHalf
        {
            get { return new OrgLink(actor, ingress, resistor).IsHalf; }
        }

        /// <summary>
        /// Gets or sets clause this navigator uses.
        /// </summary>
        public override string Clause
        {
            get
            {
                return (PartName(actor, a) + " " + OpenSeparator + PartName(ingress, n) + CloseSeparator + " " + PartName(resistor, r)).Trim();
            }
            set
            {
                Parse(value);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Prepares a new instance of the LinkClauseNavigator class.
        /// </summary>
        public LinkClauseNavigator(string clause)
        {
            Parse(clause);
        }

        /// <summary>
        /// Prepares a new instance of the LinkClauseNavigator class by specified ingress.
        /// </summary>
        public LinkClauseNavigator(string actor, OrgComplex ingress, string resistor)
            : this(null, actor, ingress, null, resistor) { }

        /// <summary>
        /// Prepares a new instance of the LinkClauseNavigator class by actor and ingress.
        /// </summary>
        public LinkClauseNavigator(OrgComplex actor, OrgComplex ingress, string resistor)
            : this(actor, actor.Name, ingress, null, resistor) { }

        /// <summary>
        /// Prepares a new instance of the LinkClauseNavigator class by ingress and resistor.
        /// </summary>
        public LinkClauseNavigator(string actor, OrgComplex ingress, OrgComplex resistor)
            : this(null, actor, ingress, resistor, resistor.Name) { }

        /// <summary>
        /// Prepares a new instance of the LinkClauseNavigator class by all parts.
        /// </summary>
        LinkClauseNavigator(OrgComplex actor, string a, OrgComplex ingress, OrgComplex resistor, string r)
        {
            this.actor = actor;
            this.a = a;
            this.ingress = ingress;
            this.n = ingress.Name;
            this.resistor = resistor;
            this.r = r;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns name of the complex if it is set, otherwise the string.
        /// </summary>
        static string PartName(OrgComplex complex, string s)
        {
            return complex != null ? complex.Name : s;
        }

        /// <summary>
        /// Parses specified clause.
        /// </summary>
        void Parse(string clause)
        {
            actor = ingress = resistor = null;
            // "dog (has) bone": a is before "(", n between "(" and ")", r after ")".
            int oi = clause.IndexOf(OpenSeparator);
            int ci = oi == -1 ? -1 : clause.IndexOf(CloseSeparator, oi + 1);
            a = (oi == -1 ? clause : clause.Substring(0, oi)).Trim();
            n = oi == -1 ? string.Empty : (ci == -1 ? clause.Substring(oi + 1) : clause.Substring(oi + 1, ci - oi - 1)).Trim();
            r = ci == -1 ? string.Empty : clause.Substring(ci + 1).Trim();
        }

        /// <summary>
        /// Returns list that contains navigators socked up by current clause.
        /// </summary>
        public override List<ClauseNavigator> Navigate(OrgModel model, int count)
        {
            List<ClauseNavigator> list = new List<ClauseNavigator>();
            // Parts that name no complex stay masks and filter the role that is listed.
            bool sa = ClauseNavigator.Synchronize(model, ref a, ref actor);
            bool sn = ClauseNavigator.Synchronize(model, ref n, ref ingress);
            bool sr = ClauseNavigator.Synchronize(model, ref r, ref resistor);
            if (!sa && !sn)
            {
                //resistors
                foreach (OrgLink i in model.FindResistors(actor, ingress))
                    if (list.Count < count && Wildcard.Match(i.Resistor.Name, r))
                        list.Add(new ComplexClauseNavigator(i.Resistor, i));
            }
            else if (!sn && !sr)
            {
                //actors
                foreach (OrgLink i in model.FindActors(ingress, resistor))
                    if (list.Count < count && Wildcard.Match(i.Actor.Name, a))
                        list.Add(new ComplexClauseNavigator(i.Actor, i));
            }
            else if (!sa && !sr)
            {
                //ingresses
                foreach (OrgLink i in model.FindIngresses(actor, resistor))
                    if (list.Count < count && Wildcard.Match(i.Ingress.Name, n))
                        list.Add(new ComplexClauseNavigator(i.Ingress, i));
            }
            else if (!sn)
            {
                //actors of the ingress
                foreach (OrgComplex i in model.FindIngressActors(ingress))
                    if (list.Count < count && Wildcard.Match(i.Name, a))
                        list.Add(new LinkClauseNavigator(i, ingress, string.Empty));
            }
            return list;
        }

        #endregion
    }

    /// <summary>
    /// Returns the objects that a DynamicSourceComboBox offers for the given text.
    /// </summary>
    public delegate IList GetDynamicSourceHandler(object sender, string text);

    /// <summary>
    /// Represents a control that is connected to an object source that can be changed.
    /// </summary>
    public class DynamicSourceComboBox : ComboBox
    {
        #region Properties

        /// <summary>
        /// Gets or sest function to dynamically change the objects source.
        /// </summary>
        public GetDynamicSourceHandler GetDynamicSource
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true if the DataSource has no objects.
        /// </summary>
        bool IsEmptySource()
        {
            IList list = this.DataSource as IList;
            if (list == null) return true;
            // A DataSource that is not an IList counts as empty.
            return !(list.Count > 0);
        }

        /// <summary>
        /// Invokes creation of a list and replaces the DataSource by the list.
        /// </summary>
        void UpdateSource()
        {
            if (GetDynamicSource != null)
            {
                // Replacing DataSource resets the text and selection, so both are saved first and
                // restored afterward. SelectionLength is set before SelectionStart.
                string text = this.Text;
                int ss = this.SelectionStart;
                int sl = this.SelectionLength;
                IList list = GetDynamicSource(this, this.Text);
                this.DataSource = list;
                this.Text = text;
                this.SelectionLength = sl;
                this.SelectionStart = ss;
                // The list drops down only when there are matches and the box is visible, so an
                // empty or null list, or a hidden box, hides it.
                this.DroppedDown = this.Visible && list != null && list.Count > 0;
                Mediator.MainForm.Cursor = Cursors.Default;
            }
        }


        #endregion

        #region Event handling

        /// <summary>
        /// Typing rebuilds the source before the base event runs, so handlers see the new list.
        /// </summary>
        protected override void OnTextUpdate(EventArgs e)
        {
            UpdateSource();
            base.OnTextUpdate(e);
        }

        /// <summary>
        /// The source is also rebuilt when the box is shown or hidden, so it never opens with a
        /// stale list.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            UpdateSource();
            base.OnVisibleChanged(e);
        }

        #endregion
    }

}
