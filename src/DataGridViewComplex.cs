using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixvetra
{
    /// <summary>
    /// 単体のコレクションをあらわします。
    /// </summary>
    public class OrgComplexCollection : List<OrgComplex>
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public OrgComplexCollection()
        {
        }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public OrgComplexCollection(IEnumerable<OrgComplex> complexes) : base(complexes)
        {
        }

        /// <summary>
        /// 単体の名前を", "で繋いだ文字列を返します。
        /// </summary>
        public override string ToString()
        {
            return string.Join(", ", ConvertAll(i => i.Name).ToArray());
        }
    }

    /// <summary>
    /// 単体のコレクションを名前で編集する単元です。
    /// </summary>
    public class DataGridViewComplexCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// 単体のコレクションを名前の文字列で表示します。
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // The list's own converter would show "(Collection)".
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// キー入力では編集を始めません。
        /// </summary>
        public override bool KeyEntersEditMode(KeyEventArgs e)
        {
            // Editing starts with F2 only. Mono ignores the grid's EditOnF2 here, so Space would
            // start an edit that empties the cell.
            return false;
        }

        /// <summary>
        /// 入力された名前を単体のコレクションに変換します。
        /// </summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            var collection = new OrgComplexCollection();
            foreach (var name in ((string)formattedValue).Split(','))
            {
                // A name that matches no complex is left out.
                var complex = Mediator.Model.FindComplex(name.Trim());
                if (complex != null)
                {
                    collection.Add(complex);
                }
            }
            return collection;
        }
    }

    /// <summary>
    /// 単体の列をあらわします。
    /// </summary>
    public class DataGridViewComplexColumn : DataGridViewColumn
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public DataGridViewComplexColumn(OrgComplex complex) : base(new DataGridViewComplexCell())
        {
            Complex = complex;
            HeaderText = complex.Name;
            ValueType = typeof(OrgComplexCollection);
        }

        /// <summary>
        /// 列の単体です。
        /// </summary>
        public OrgComplex Complex { get; private set; }
    }

    /// <summary>
    /// 単体の行をあらわします。
    /// </summary>
    public class DataGridViewComplexRow : DataGridViewRow
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public DataGridViewComplexRow(OrgComplex complex)
        {
            Complex = complex;
            HeaderCell.Value = complex.Name;
        }

        /// <summary>
        /// 行の単体です。
        /// </summary>
        public OrgComplex Complex { get; private set; }
    }
}
