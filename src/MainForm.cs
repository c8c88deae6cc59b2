using System;
using System.Windows.Forms;

using Postfuse;

namespace Ixvetra
{
	public partial class MainForm : Form
	{
		private Control selectingPanel;
		private Control currentPanel;
		private Control enteredPanel;
		private OpenFileDialog openForm;
		private SaveFileDialog saveForm;

		public ConsoleBox ConsoleBox
		{
			get { return consoleBox; }
		}

		public FunctionLine FunctionLine
		{
			get { return functionLine; }
		}

		public CommandLine CommandLine
		{
			get { return commandLine; }
		}

		private Control LeftPanel
		{
			get { return GetSplitterPanel(splitContainer.Panel1); }
			set { SetSplitterPanel(splitContainer.Panel1, value); }
		}

		private Control RightPanel
		{
			get { return GetSplitterPanel(splitContainer.Panel2); }
			set { SetSplitterPanel(splitContainer.Panel2, value); }
		}

		private Control ActivePanel
		{
			get { return splitContainer.ActiveControl; }
			set
			{
				// Focus is given only to one of the two current panes; any other control is
				// ignored.
				if (value == LeftPanel || value == RightPanel)
					value.Focus();
			}
		}

		private Control SelectingPanel
		{
			get { return selectingPanel; }
			// The new pane replaces whichever side CmdSelectPanel recorded; anything other than
			// the left pane, including null, replaces the right one.
			set
			{
				if (selectingPanel == LeftPanel)
					LeftPanel = value;
				else
					RightPanel = value;
			}
		}

		public MainForm()
		{
			InitializeComponent();

			listToolStripMenuItem.Click += (s, e) => SelectingPanel = new ListPane();
			monographToolStripMenuItem.Click += (s, e) => SelectingPanel = new Ixvetra.Monograph.MonographPane();
			bigraphToolStripMenuItem.Click += (s, e) => SelectingPanel = new Ixvetra.Bigraph.BigraphPane();
			treeToolStripMenuItem.Click += (s, e) => SelectingPanel = new TreePane();
			tableToolStripMenuItem.Click += (s, e) => SelectingPanel = new TablePane();
		}

		private Control GetSplitterPanel(SplitterPanel splitterPanel)
		{
			if (splitterPanel.Controls.Count > 0)
				return splitterPanel.Controls[0];
			return null;
		}

		/// <summary>
		/// Keeps Mediator.Panes in step with what is shown: the old pane is unregistered before
		/// removal and disposed after it, the new one registered before it is added. Every pane
		/// must implement IMediable or the casts throw.
		/// </summary>
		private void SetSplitterPanel(SplitterPanel splitterPanel, Control pane)
		{
			Control oldPane = GetSplitterPanel(splitterPanel);
			Mediator.Panes.Remove((IMediable)oldPane);
			splitterPanel.Controls.Clear();
			if (oldPane != null)
				oldPane.Dispose();
			if (pane != null)
			{
				Mediator.Panes.Add((IMediable)pane);
				splitterPanel.Controls.Add(pane);
				// Under Mono a pane is left when a box closes, or loses the focus when a cell edit
				// ends, and is not entered again: CmdEnterPanel enters it again once that is done.
				pane.Enter += (s, e) => { enteredPanel = pane; BeginInvoke(new MethodInvoker(CmdEnterPanel)); };
				pane.Leave += (s, e) => { if (enteredPanel == pane) enteredPanel = null; BeginInvoke(new MethodInvoker(CmdEnterPanel)); };
			}
		}

		/// <summary>
		/// When the active pane holds the focus without having been entered, or was entered and
		/// lost the focus, the focus goes to the function bar and back, so the pane is entered
		/// and binds its keys; the bar shows the block of the modifiers held now.
		/// </summary>
		private void CmdEnterPanel()
		{
			Control pane = ActivePanel;
			if (pane == null || (pane == enteredPanel && pane.ContainsFocus))
				return;
			ActiveControl = functionLine;
			ActivePanel = pane;
			functionLine.ProcessKeyUp(this, new KeyEventArgs(ModifierKeys));
		}

		/// <summary>
		/// Records which side to replace, then shows the pane-type menu; a menu click completes the
		/// swap through SelectingPanel.
		/// </summary>
		private void CmdSelectPanel(Control panel)
		{
			selectingPanel = panel;
			paneTypeContextMenuStrip.Show(panel, panel.Left + 32, panel.Top + 32);
		}

		private void CmdChangePanel()
		{
			if (ActivePanel == LeftPanel)
				ActivePanel = RightPanel;
			else
				ActivePanel = LeftPanel;
		}

		/// <summary>
		/// Borderless plus maximized covers the whole screen; leaving it restores a sizable, normal
		/// window.
		/// </summary>
		private void CmdToggleFullScreen()
		{
			if (FormBorderStyle != FormBorderStyle.None)
			{
				FormBorderStyle = FormBorderStyle.None;
				WindowState = FormWindowState.Maximized;
			}
			else
			{
				FormBorderStyle = FormBorderStyle.Sizable;
				WindowState = FormWindowState.Normal;
			}
		}

		/// <summary>
		/// The console and the split panes share the same area, so exactly one of them is visible.
		/// The active pane, if any, is remembered so focus returns to it on closing.
		/// </summary>
		private void CmdToggleConsole()
		{
			if (consoleBox.Visible)
			{
				consoleBox.Visible = false;
				splitContainer.Visible = true;
				if (currentPanel != null)
					currentPanel.Focus();
			}
			else
			{
				currentPanel = ActivePanel;
				consoleBox.Visible = true;
				splitContainer.Visible = false;
				consoleBox.Focus();
			}
		}

		private void CmdNew()
		{
			Mediator.Model = new MemoryModel("unnamed.klm");
		}

		private void CmdOpen()
		{
			if (openForm == null)
			{
				openForm = new OpenFileDialog();
				openForm.Filter = "All files (*.*)|*.*|Ixvetra models (*.klm)|*.klm";
				// Index 2 is the second filter entry (1-based), so model files are offered first.
				openForm.FilterIndex = 2;
			}
			if (openForm.ShowDialog(this) == DialogResult.OK)
				Mediator.Model = MemoryModel.Load(openForm.FileName);
		}

		private void CmdSave()
		{
			if (saveForm == null)
			{
				saveForm = new SaveFileDialog();
				saveForm.Filter = "All files (*.*)|*.*|Ixvetra models (*.klm)|*.klm";
				saveForm.FilterIndex = 2;
			}
			if (saveForm.ShowDialog(this) == DialogResult.OK)
			{
				// The cast assumes the current model is a MemoryModel, as CmdNew and CmdOpen
				// always create.
				MemoryModel model = (MemoryModel)Mediator.Model;
				model.Save(saveForm.FileName);
			}
		}

		private void CmdGenerator()
		{
			new GeneratorBox().Show();
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			functionLine.AltF[0] = new Function("Left", () => CmdSelectPanel(LeftPanel));
			functionLine.AltF[1] = new Function("Right", () => CmdSelectPanel(RightPanel));
			functionLine.AltF[2] = new Function("About", () => AboutBox.Show(false));
			functionLine.AltF[3] = new Function("Exit", () => Close());
			functionLine.AltF[4] = new Function("New", () => CmdNew());
			functionLine.AltF[5] = new Function("Open", () => CmdOpen());
			functionLine.AltF[6] = new Function("Save", () => CmdSave());
			// Entries without a handler show their label but stay disabled.
			functionLine.AltF[7] = new Function("Parser");
			functionLine.AltF[8] = new Function("Generator", () => CmdGenerator());
			functionLine.AltF[9] = new Function("Plugins");
			functionLine.AltF[10] = new Function("Console", () => CmdToggleConsole());
			functionLine.AltF[11] = new Function("Screen", () => CmdToggleFullScreen());

			ConsoleBox.WriteLine(Text);
			ConsoleBox.WriteLine(AboutBox.Info);
			ConsoleBox.WriteLine();

			// The panes are created on Load, after the constructor, so the Mediator registration
			// in SetSplitterPanel happens once the form exists.
			LeftPanel = new TreePane();
			RightPanel = new TablePane();

			AboutBox.Show(true);
		}

		private void MainForm_KeyDown(object sender, KeyEventArgs e)
		{
			// The function bar goes first; an F1–F12 press it consumes never reaches the panel or
			// undo keys.
			functionLine.ProcessKeyDown(sender, e);
			if (e.Handled)
				return;

			switch (e.KeyData)
			{
				case Keys.Tab:
					CmdChangePanel();
					break;
				case Keys.Alt | Keys.Z:
					Mediator.Undo();
					break;
				case Keys.Alt | Keys.X:
					Mediator.Redo();
					break;
				default:
					return;
			}

			e.Handled = true;
			e.SuppressKeyPress = true;
		}

		private void MainForm_KeyUp(object sender, KeyEventArgs e)
		{
			functionLine.ProcessKeyUp(sender, e);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			Keys keyCode = keyData & Keys.KeyCode;
			// Alt, Ctrl and Shift alone are taken here and routed to OnKeyDown so the function bar
			// can switch blocks; returning true stops Alt from activating the menu.
			if (keyCode == Keys.Menu || keyCode == Keys.ControlKey || keyCode == Keys.ShiftKey)
			{
				// Bit 30 of the key message's LParam is the previous-key-state flag, so
				// auto-repeat of a held modifier does not refresh the function bar again.
				bool repeated = (msg.LParam.ToInt32() & 0x40000000) != 0;
				if (!repeated)
					OnKeyDown(new KeyEventArgs(keyData));
				return true;
			}

			// Tab, Alt+Z and Alt+X are caught before focus navigation or the panes see them, then
			// handled in MainForm_KeyDown.
			if (keyData == Keys.Tab || keyData == (Keys.Alt | Keys.Z) || keyData == (Keys.Alt | Keys.X))
			{
				OnKeyDown(new KeyEventArgs(keyData));
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
