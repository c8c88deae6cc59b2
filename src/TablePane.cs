/*
 * Shows a grid of complexes from the model and edits links through it. The first text box names
 * the table complex, and the second and third hold queries for columns and rows. The fourth holds
 * a cell query in which @0, @1 and @2 stand for the table, column and row complexes. Each cell
 * lists what that query finds, and editing a cell turns the difference between its old and new
 * lists into link commands sent through Mediator, whose events later rebuild the grid. The four
 * texts are saved per model name in the registry, and key functions are published to Mediator
 * while the pane has focus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Postfuse;

namespace Ixvetra
{
    /// <summary>
    /// 表をあらわします。
    /// </summary>
    public class TablePane : UserControl, IMediable
    {
        /// <summary>
        /// 関数を初期化します。
        /// </summary>
        private void InitializeFunctions()
        {
            // Help, Copy, Move and Settings are built with a name only, and the rest are bound to
            // the commands below; CopyClipboardFunction is reached only through Ctrl+C, since
            // OnEnter never publishes it.
            HelpFunction = new Function("Help");
            RenameFunction = new Function("Rename", CmdRename);
            LinksFunction = new Function("Links", CmdViewLinks);
            ReferentFunction = new Function("Referent", CmdEditReferent);
            CopyFunction = new Function("Copy");
            MoveFunction = new Function("Move");
            InsertFunction = new Function("Insert", CmdInsert);
            RemoveFunction = new Function("Remove", CmdRemove);
            ClearFunction = new Function("Clear", CmdClear);
            SettingsFunction = new Function("Settings");
            AddFunction = new Function("Add Child", CmdAdd);
            DeleteFunction = new Function("Delete", CmdDelete);
            CopyClipboardFunction = new Function("Copy clipboard", CmdCopyClipboard);
        }

        /// <summary>
        /// 関数を供給します。
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            // 基本コマンドを設定します。
            Mediator.NoneF[0] = HelpFunction;
            Mediator.NoneF[1] = RenameFunction;
            Mediator.NoneF[2] = LinksFunction;
            Mediator.NoneF[3] = ReferentFunction;
            Mediator.NoneF[4] = CopyFunction;
            Mediator.NoneF[5] = MoveFunction;
            Mediator.NoneF[6] = InsertFunction;
            Mediator.NoneF[7] = RemoveFunction;
            Mediator.NoneF[10] = ClearFunction;
            Mediator.NoneF[11] = SettingsFunction;
            // Only slots 6 and 7 of ControlF are filled, matching Ctrl+Insert and Ctrl+Delete in
            // gridView_KeyDown, and NoneF slots 8 and 9 are not set here.
            Mediator.ControlF[6] = AddFunction;
            Mediator.ControlF[7] = DeleteFunction;
            UpdateFunctions();
            base.OnEnter(e); // イベントハンドラを実装するとき、基底機能を呼び出します。
        }

        /// <summary>
        /// 関数を供給を停止します。
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            // Clears both whole tables, not just the slots OnEnter filled, so the next control to
            // take focus starts from empty tables.
            Mediator.NoneF.Clear();
            Mediator.ControlF.Clear();
            base.OnLeave(e); // イベントハンドラを実装するとき、基底機能を呼び出します。
        }

        /// <summary>
        /// 関数を更新します。
        /// </summary>
        private void UpdateFunctions()
        {
        }

        /// <summary>
        /// 表を作成します。
        /// </summary>
        private void CmdCreateTable()
        {
            // Until CmdUpdateHeader has run, both lists are null and nothing is built;
            // GetDimension never returns null, so after one update this check passes.
            if (columnComplexes == null || rowComplexes == null)
            {
                return;
            }
            if (tableComplex != null)
            {
                // With no table complex, the corner cell keeps its earlier text rather than being
                // cleared.
                gridView.TopLeftHeaderCell.Value = tableComplex.Name;
            }
            gridView.Columns.Clear();
            gridView.Rows.Clear();
            foreach (var columnComplex in columnComplexes)
            {
                gridView.Columns.Add(new DataGridViewComplexColumn(columnComplex));
            }
            // An empty column list leaves the grid without rows as well.
            if (gridView.Columns.Count <= 0)
            {
                return;
            }
            foreach (var rowComplex in rowComplexes)
            {
                var items = new object[columnComplexes.Count];
                {
                    for (var columnIndex = 0; columnIndex < columnComplexes.Count; columnIndex++)
                    {
                        // Arguments go in the fixed order table, column, row, which is what @0, @1
                        // and @2 in the cell query refer to; a clause naming @2 resolves to this
                        // row's complex. The query runs once per cell, so a 20 by 30 grid makes
                        // 600 lookups.
                        var halfs = GetHalfs(cellBox.Text, tableComplex, columnComplexes[columnIndex], rowComplex);
                        // A cell query with no link clauses gives an empty collection without
                        // asking the model; this lookup passes 10 where the row and column lookups
                        // pass 1000.
                        items[columnIndex] = halfs.Count > 0 ? new OrgComplexCollection(Mediator.Model.FindComplexes(halfs, null, 10)) : new OrgComplexCollection();
                    }
                }
                // The row keeps its complex, as each column does, and gridView_CellEndEdit reads
                // both back by casting.
                var row = new DataGridViewComplexRow(rowComplex);
                row.CreateCells(gridView, items);
                gridView.Rows.Add(row);
            }
        }

        /// <summary>
        /// 単体を取得します。
        /// </summary>
        private OrgComplex GetComplex(string name, params OrgComplex[] args)
        {
            // A null or empty name resolves to null, so that side of the half is null.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            try
            {
                // A name such as @1 picks the second argument. A non-number after @ or an index
                // past the arguments throws, the exception is dropped, and the name is then looked
                // up literally as a complex name, @ included.
                if (name.StartsWith("@"))
                {
                    return args[int.Parse(name.Substring(1))];
                }
            }
            catch (Exception)
            {
            }
            return Mediator.Model.FindComplex(name);
        }

        /// <summary>
        /// クエリにパラメータがあることをチェックします。
        /// </summary>
        private bool CheckQueryParams(string query)
        {
            // Any @ anywhere in the query counts, including one inside a plain complex name.
            return query.IndexOf('@') >= 0;
        }

        /// <summary>
        /// クエリから関係を取得します。
        /// </summary>
        private List<OrgHalf> GetHalfs(string query, params OrgComplex[] args)
        {
            var halfs = new List<OrgHalf>();
            // Clauses are split on semicolons. Each clause that parses as a link clause adds one
            // half built from its A, N and R names, and any other clause is skipped, so a query of
            // two link clauses yields two halfs.
            foreach (var clause in query.Split(';'))
            {
                var cnav = ClauseNavigator.Create(clause) as LinkClauseNavigator;
                if (cnav != null)
                {
                    halfs.Add(new OrgHalf(GetComplex(cnav.A, args), GetComplex(cnav.N, args), GetComplex(cnav.R, args)));
                }
            }
            return halfs;
        }

        /// <summary>
        /// 次元を取得します。
        /// </summary>
        private void GetDimensionR(string query, OrgComplex root, List<OrgComplex> list)
        {
            // Only the current root is passed as an argument, so @0 means that root, while @1 or
            // higher falls back to a literal name lookup in GetComplex.
            var halfs = GetHalfs(query, root);
            var new_list = halfs.Count > 0 ? Mediator.Model.FindComplexes(halfs, null, 1000) : new List<OrgComplex>();
            foreach (var o in new_list)
            {
                // An item already listed is not walked again, so a cycle of links ends the
                // recursion. Each level is capped at 1000 items.
                if (list.Contains(o))
                {
                    continue;
                }
                list.Add(o);
                // Each item is added before it is walked, so the list is depth-first, in discovery
                // order and without duplicates.
                GetDimensionR(query, o, list);
            }
        }

        /// <summary>
        /// 次元を取得します。
        /// </summary>
        private List<OrgComplex> GetDimension(string query)
        {
            if (CheckQueryParams(query))
            {
                // @があれば、再帰します。tableComplexを根として、再帰的に処理します。
                var result = new List<OrgComplex>();
                // The table complex is not in the result unless the walk reaches it through a
                // link.
                GetDimensionR(query, tableComplex, result);
                return result;
            }
            else
            {
                // Without parameters the query runs once with no arguments, and the result is used
                // flat, without recursion.
                var halfs = GetHalfs(query);
                return halfs.Count > 0 ? Mediator.Model.FindComplexes(halfs, null, 1000) : new List<OrgComplex>();
            }
        }

        /// <summary>
        /// ヘッダを更新します。
        /// </summary>
        private void CmdUpdateHeader()
        {
            // The table is resolved first because both dimension queries use it as their root when
            // they contain @.
            tableComplex = Mediator.Model.FindComplex(tableBox.Text);
            rowComplexes = GetDimension(rowBox.Text);
            columnComplexes = GetDimension(columnBox.Text);
            // Runs on every header update, including the deferred rebuilds started by Mediator
            // events, so the registry follows the text boxes after each update.
            SaveConfig();
        }

        /// <summary>
        /// 表を更新します。
        /// </summary>
        private void CmdUpdateTable()
        {
            // The header comes before the grid because CmdCreateTable reads the lists it
            // refreshes; focus then moves to the grid, which is where Enter in a text box ends.
            CmdUpdateHeader();
            CmdCreateTable();
            gridView.Focus();
        }

        /// <summary>
        /// 表を後で再構築します。
        /// </summary>
        private void CmdRebuildTable()
        {
            // Runs after the grid has finished a cell's own edit, because the links it adds or
            // removes must not rebuild the grid under that edit. Focus stays where it is.
            BeginInvoke(new MethodInvoker(delegate { CmdUpdateHeader(); CmdCreateTable(); }));
        }

        /// <summary>
        /// 表を破棄します。
        /// </summary>
        private void CmdClear()
        {
            // Only the grid is emptied, and tableComplex and the row and column lists are kept, so
            // a later rebuild brings the same table back.
            gridView.Columns.Clear();
            gridView.Rows.Clear();
            gridView.TopLeftHeaderCell.Value = null;
        }

        /// <summary>
        /// Insertを実行します。
        /// </summary>
        private void CmdInsert()
        {
        }

        /// <summary>
        /// Renameを実行します。
        /// </summary>
        private void CmdRename()
        {
            // Starts an edit on the current cell without selecting its contents; otherwise the
            // grid's edit mode needs F2.
            gridView.BeginEdit(false);
        }

        /// <summary>
        /// ViewLinksを実行します。
        /// </summary>
        private void CmdViewLinks()
        {
            // The as cast yields null both when there is no current row and when the row is not a
            // complex row, and either case returns early.
            var row = gridView.CurrentRow as DataGridViewComplexRow;
            if (row == null)
            {
                return;
            }
            LinkBox.Show(row.Complex);
        }

        /// <summary>
        /// EditReferentを実行します。
        /// </summary>
        private void CmdEditReferent()
        {
            var row = gridView.CurrentRow as DataGridViewComplexRow;
            if (row == null)
            {
                return;
            }
            ReferentBox.Show(row.Complex);
        }

        /// <summary>
        /// Removeを実行します。
        /// </summary>
        private void CmdRemove()
        {
            var cell = gridView.CurrentCell;
            if (cell == null)
            {
                return;
            }
            // Empties the cell as an edit would, so the same handlers unlink its items.
            gridView_CellBeginEdit(gridView, new DataGridViewCellCancelEventArgs(cell.ColumnIndex, cell.RowIndex));
            // An empty collection makes every item of the old value count as removed, so each one
            // is unlinked once per half of the cell query.
            cell.Value = new OrgComplexCollection();
            gridView_CellEndEdit(gridView, new DataGridViewCellEventArgs(cell.ColumnIndex, cell.RowIndex));
        }

        /// <summary>
        /// Addを実行します。
        /// </summary>
        private void CmdAdd()
        {
        }

        /// <summary>
        /// Deleteを実行します。
        /// </summary>
        private void CmdDelete()
        {
            var row = gridView.CurrentRow as DataGridViewComplexRow;
            if (row == null)
            {
                return;
            }
            // Nothing is deleted unless the user confirms, and the grid itself is not touched
            // here.
            if (Mediator.Confirm("Delete complex with all links?"))
            {
                Mediator.DeleteComplex(row.Complex);
            }
        }

        /// <summary>
        /// SendSelectComplexを実行します。
        /// </summary>
        private void CmdSendSelectComplex()
		{
            var row = gridView.CurrentRow as DataGridViewComplexRow;
            if (row == null)
            {
                return;
            }
            Mediator.ShowComplex(this, row.Complex);
		}

        /// <summary>
        /// CopyClipboardを実行します。
        /// </summary>
        private void CmdCopyClipboard()
        {
            // No current cell, or a cell whose value is not a collection, ends here.
            var collection = gridView.CurrentCell == null ? null : gridView.CurrentCell.Value as OrgComplexCollection;
            if (collection == null)
            {
                return;
            }
            var sb = new StringBuilder();
            foreach (var complex in collection)
            {
                // One name per line, in the collection's order, each followed by a newline.
                sb.AppendLine(complex.Name);
            }
            // An empty cell leaves the clipboard as it is, since it takes no empty text.
            if (sb.Length > 0)
            {
                Clipboard.SetText(sb.ToString());
            }
        }

        /// <summary>
        /// 設定を保存します。
        /// </summary>
        private void SaveConfig()
        {
            // Any registry failure is swallowed, so a save that cannot write keeps the earlier
            // values with no message.
            try
            {
                // The path is the common application data key, then a subkey named after the
                // model, then TablePane; CreateSubKey opens an existing key or creates it, so the
                // first save builds the path.
                using (var regApp = Application.CommonAppDataRegistry)
                using (var regModel = regApp.CreateSubKey(Mediator.Model.GetName()))
                using (var regMe = regModel.CreateSubKey("TablePane"))
                {
                    if (regMe == null)
                    {
                        return;
                    }
                    regMe.SetValue("TableBox", tableBox.Text);
                    regMe.SetValue("ColumnBox", columnBox.Text);
                    regMe.SetValue("RowBox", rowBox.Text);
                    regMe.SetValue("CellBox", cellBox.Text);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 設定を復帰します。
        /// </summary>
        private void LoadConfig()
        {
            // Loading also goes through CreateSubKey, so reading creates the path when it is
            // missing. A missing value is null and leaves that box empty, while a value of another
            // type fails the cast and skips that box and every box after it.
            try
            {
                using (var regApp = Application.CommonAppDataRegistry)
                using (var regModel = regApp.CreateSubKey(Mediator.Model.GetName()))
                using (var regMe = regModel.CreateSubKey("TablePane"))
                {
                    if (regMe == null)
                    {
                        return;
                    }
                    tableBox.Text = (string)regMe.GetValue("TableBox");
                    columnBox.Text = (string)regMe.GetValue("ColumnBox");
                    rowBox.Text = (string)regMe.GetValue("RowBox");
                    cellBox.Text = (string)regMe.GetValue("CellBox");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 格子ビューを初期化します。
        /// </summary>
        private void InitializeGridView()
        {
            gridView = new DataGridView();
            // Users cannot add or delete rows, so every row comes from CmdCreateTable and is a
            // complex row.
            gridView.AllowUserToAddRows = false;
            gridView.AllowUserToDeleteRows = false;
            gridView.AllowUserToOrderColumns = false;
            gridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            gridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            gridView.BackgroundColor = SystemColors.Window;
            gridView.EditMode = DataGridViewEditMode.EditOnF2;
            gridView.BorderStyle = BorderStyle.Fixed3D;
            // Placement reads cellBox.Bottom, so the text boxes must be created and placed before
            // this runs, as InitializeControls does.
            gridView.Location = new Point(0, cellBox.Bottom + 2);
            gridView.Size = new Size(Width, Height - cellBox.Bottom - 2);
            gridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gridView.TabStop = true;
            gridView.TabIndex = 0;
            gridView.KeyDown += gridView_KeyDown;
            // The begin and end handlers form a pair: the first stores the cell's value in
            // oldCollection and the second compares against it.
            gridView.CellBeginEdit += gridView_CellBeginEdit;
            gridView.CellEndEdit += gridView_CellEndEdit;
            Controls.Add(gridView);
        }

        /// <summary>
        /// 単元を編集しようとするイベントです。
        /// </summary>
        private void gridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Negative indexes mean a header cell, which holds no collection.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                return;
            }
            // The cast expects every data cell to hold an OrgComplexCollection or null, and null
            // counts as empty, so the later diff sees every new item as added.
            oldCollection = (OrgComplexCollection)gridView[e.ColumnIndex, e.RowIndex].Value;
            if (oldCollection == null)
            {
                oldCollection = new OrgComplexCollection();
            }
        }

        /// <summary>
        /// 単元を編集したイベントです。
        /// </summary>
        private void gridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                return;
            }
            var newCollection = (OrgComplexCollection)gridView[e.ColumnIndex, e.RowIndex].Value;
            if (newCollection == null)
            {
                newCollection = new OrgComplexCollection();
            }
            var parentComplex = ((DataGridViewComplexRow)gridView.Rows[e.RowIndex]).Complex;
            var childComplex = ((DataGridViewComplexColumn)gridView.Columns[e.ColumnIndex]).Complex;
            // Same argument order as CmdCreateTable, so these halfs are the ones that filled this
            // cell.
            var halfs = GetHalfs(cellBox.Text, tableComplex, childComplex, parentComplex);
            // Each item in the new list but not the old gets one AddLinkCommand per half. For
            // example, old {A, B} and new {B, C} with a two-clause cell query give two additions
            // for C, then two removals for A, and nothing for B.
            foreach (var complex in newCollection)
            {
                if (!oldCollection.Contains(complex))
                {
                    foreach (var half in halfs)
                    {
                        Mediator.Do(new AddLinkCommand(new OrgLink(half, complex)));
                    }
                }
            }
            // Removals run after all additions, with the same halfs.
            foreach (var complex in oldCollection)
            {
                if (!newCollection.Contains(complex))
                {
                    foreach (var half in halfs)
                    {
                        Mediator.Do(new RemoveLinkCommand(new OrgLink(half, complex)));
                    }
                }
            }
        }

        /// <summary>
        /// 格子ビューでキーを押したときのイベント処理です。
        /// </summary>
        private void gridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enterで編集するのを阻止できない。ので、F2に変更する。
            switch (e.KeyData)
            {
                // Space sends the current row's complex to Mediator.ShowComplex.
                case Keys.Space:
                    CmdSendSelectComplex();
                    break;
                // These keys go through the same Function objects that OnEnter publishes rather
                // than calling the command methods directly.
                case Keys.Insert:
                    InsertFunction.Call();
                    break;
                case Keys.Delete:
                    RemoveFunction.Call();
                    break;
                case Keys.Control | Keys.C:
                    CopyClipboardFunction.Call();
                    break;
                case Keys.Control | Keys.Insert:
                    AddFunction.Call();
                    break;
                case Keys.Control | Keys.Delete:
                    DeleteFunction.Call();
                    break;
                // Any other key returns before the flags below are set, so the grid keeps its own
                // handling of it.
                default:
                    return;
            }
            e.Handled = true; // trueなら、キーイベントは以後処理されません。
            e.SuppressKeyPress = true; // KeyPressイベントを抑制します。
        }

        /// <summary>
        /// テキストボックスを初期化します。
        /// </summary>
        private void InitializeTextBox()
        {
            tableBox = new TextBox();
            columnBox = new TextBox();
            rowBox = new TextBox();
            cellBox = new TextBox();
            // This order fixes both tab order and position: index 0 is the table box, 1 columns, 2
            // rows and 3 the cell query.
            textBoxes = new[] { tableBox, columnBox, rowBox, cellBox };
            for (int index = 0; index < 4; index++)
            {
                textBoxes[index].BackColor = SystemColors.Control;
                textBoxes[index].TabStop = true;
                textBoxes[index].TabIndex = 1 + index;
                textBoxes[index].KeyDown += textBox_KeyDown;
                Controls.Add(textBoxes[index]);
            }
            ResizeTextBoxes();
        }

        /// <summary>
        /// テキストボックスサイズを合わせます。
        /// </summary>
        private void ResizeTextBoxes()
        {
            for (int index = 0; index < 4; index++)
            {
                // Lays out the four boxes as two columns and two rows, with i the column and j the
                // row, so index 3 goes to x = Width / 2 and y = one box height. With integer
                // division, a width of 301 gives boxes 150 wide, and the right ones start at 150.
                var i = index % 2;
                var j = index / 2;
                textBoxes[index].Location = new Point(i * Width / 2, j * textBoxes[index].Height);
                textBoxes[index].Width = Width / 2;
            }
        }

        /// <summary>
        /// テキストボックスでキーを押したときのイベント処理です。
        /// </summary>
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                // Enter in any of the four boxes rebuilds from all four, not only from the box
                // being edited.
                case Keys.Enter:
                    CmdUpdateTable();
                    break;
                default:
                    return;
            }
            e.Handled = true; // trueなら、キーイベントは以後処理されません。
            e.SuppressKeyPress = true; // KeyPressイベントを抑制します。
        }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public TablePane()
        {
            // 初期化： 関数
            InitializeFunctions();
            // 初期化： コントロール
            InitializeControls();
        }

        /// <summary>
        /// コントロールを初期化します。
        /// </summary>
        private void InitializeControls()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            // The size is truncated to a whole number before scaling, so a size of 9 becomes 9 * 3
            // / 2 = 13, not 13.5.
            Font = new Font(FontFamily.GenericMonospace, (Int32)Font.Size * 3 / 2);
            {
                // Only the text boxes are resized by hand; the grid follows through its anchors.
                SizeChanged += ((s, e) => {
                    ResizeTextBoxes();
                });
            }
            InitializeTextBox();
            InitializeGridView();
            // Config is loaded before the first build so that the saved queries fill the grid at
            // once; the build reads Mediator.Model during construction and then saves the texts
            // straight back.
            LoadConfig();
            CmdUpdateTable();
            ResumeLayout();
        }

        /// <summary>
        /// メディエータを登録します。
        /// </summary>
        public void Register()
        {
            // Until this is called the pane does not react to model changes, and Unregister
            // removes exactly the seven handlers added here.
            Mediator.ModelChanged += Mediator_ModelChanged;
            Mediator.ComplexModified += Mediator_ComplexModified;
            Mediator.ComplexAdded += Mediator_ComplexAdded;
            Mediator.ComplexRemoved += Mediator_ComplexRemoved;
            Mediator.ComplexShowing += Mediator_ComplexShowing;
            Mediator.LinkAdded += Mediator_LinkAdded;
            Mediator.LinkRemoved += Mediator_LinkRemoved;
        }

        /// <summary>
        /// メディエータの登録を抹消します。
        /// </summary>
        public void Unregister()
        {
            Mediator.ModelChanged -= Mediator_ModelChanged;
            Mediator.ComplexModified -= Mediator_ComplexModified;
            Mediator.ComplexAdded -= Mediator_ComplexAdded;
            Mediator.ComplexRemoved -= Mediator_ComplexRemoved;
            Mediator.ComplexShowing -= Mediator_ComplexShowing;
            Mediator.LinkAdded -= Mediator_LinkAdded;
            Mediator.LinkRemoved -= Mediator_LinkRemoved;
        }

        /// <summary>
        /// モデルが変更したイベントを受信します。
        /// </summary>
        private void Mediator_ModelChanged(object sender, EventArgs e)
        {
            // Only the grid is cleared; the stored table and lists stay until the next update
            // recomputes them.
            CmdClear();
        }

        /// <summary>
        /// 単体が変更しました。
        /// </summary>
        private void Mediator_ComplexModified(object sender, ModifyComplexEventArgs e)
        {
            // Redraws without rebuilding, so changed names show, but the set of rows, columns and
            // cell items stays until the next rebuild.
            gridView.Invalidate(); // ちょっと乱暴。
        }

        /// <summary>
        /// 単体が追加されたイベントを受信します。
        /// </summary>
        private void Mediator_ComplexAdded(object sender, ComplexEventArgs e)
        {
        }

        /// <summary>
        /// 単体が削除されたイベントを受信します。
        /// </summary>
        private void Mediator_ComplexRemoved(object sender, ComplexEventArgs e)
        {
            // The removed complex may appear as a row, a column or a cell item, so the whole table
            // is rebuilt.
            CmdRebuildTable();
        }

        /// <summary>
        /// 単体を見せたイベントを受信します。
        /// </summary>
        private void Mediator_ComplexShowing(object sender, ComplexEventArgs e)
        {
            // The new name is written first so that the deferred rebuild, which reads tableBox in
            // CmdUpdateHeader, uses it and saves it. Row and column queries keep their text, but
            // those with @ now walk from the new table.
            tableBox.Text = e.Complex.Name;
            CmdRebuildTable();
        }

        /// <summary>
        /// 関係が追加されたイベントを受信します。
        /// </summary>
        private void Mediator_LinkAdded(object sender, LinkEventArgs e)
        {
            CmdRebuildTable();
        }

        /// <summary>
        /// 関係が削除されたイベントを受信します。
        /// </summary>
        private void Mediator_LinkRemoved(object sender, LinkEventArgs e)
        {
            CmdRebuildTable();
        }

        /// <summary>
        /// Helpインスタンスです。
        /// </summary>
        private Function HelpFunction;

        /// <summary>
        /// Renameインスタンスです。
        /// </summary>
        private Function RenameFunction;

        /// <summary>
        /// ViewLinksインスタンスです。
        /// </summary>
        private Function LinksFunction;

        /// <summary>
        /// EditReferentインスタンスです。
        /// </summary>
        private Function ReferentFunction;

        /// <summary>
        /// Copyインスタンスです。
        /// </summary>
        private Function CopyFunction;

        /// <summary>
        /// Moveインスタンスです。
        /// </summary>
        private Function MoveFunction;

        /// <summary>
        /// Insertインスタンスです。
        /// </summary>
        private Function InsertFunction;

        /// <summary>
        /// Removeインスタンスです。
        /// </summary>
        private Function RemoveFunction;

        /// <summary>
        /// Clearインスタンスです。
        /// </summary>
        private Function ClearFunction;

        /// <summary>
        /// Settingsインスタンスです。
        /// </summary>
        private Function SettingsFunction;

        /// <summary>
        /// Addインスタンスです。
        /// </summary>
        private Function AddFunction;

        /// <summary>
        /// Deleteインスタンスです。
        /// </summary>
        private Function DeleteFunction;

        /// <summary>
        /// クリップボードをコピーするインスタンスです。
        /// </summary>
        private Function CopyClipboardFunction;

        /// <summary>
        /// 表の単体です。
        /// </summary>
        private OrgComplex tableComplex;

        /// <summary>
        /// 列の単体のリストです。
        /// </summary>
        private List<OrgComplex> columnComplexes;

        /// <summary>
        /// 行の単体のリストです。
        /// </summary>
        private List<OrgComplex> rowComplexes;

        /// <summary>
        /// 格子ビューです。
        /// </summary>
        private DataGridView gridView;

        /// <summary>
        /// 編集を始められたときの単元のコレクションです。
        /// </summary>
        private OrgComplexCollection oldCollection;

        /// <summary>
        /// 表を指定するテキストボックスです。
        /// </summary>
        private TextBox tableBox;

        /// <summary>
        /// 列を指定するテキストボックスです。
        /// </summary>
        private TextBox columnBox;

        /// <summary>
        /// 行を指定するテキストボックスです。
        /// </summary>
        private TextBox rowBox;

        /// <summary>
        /// 述語式を指定するテキストボックスです。
        /// </summary>
        private TextBox cellBox;

        /// <summary>
        /// テキストボックスのリストです。
        /// </summary>
        private TextBox[] textBoxes;
    }
}
