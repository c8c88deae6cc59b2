/*
 * Shows twelve function-key slots on a strip, with a separate block of assignments for each
 * modifier: none, Shift, Control or Alt. A Function pairs a name with a parameterless handler; a
 * FunctionBlock holds twelve of them and raises FunctionChanged with the slot index when a slot is
 * replaced or a held function's Enabled changes. The strip listens to all four blocks but
 * refreshes a button only for changes in the block of the modifier now held. The host forwards key
 * events to ProcessKeyDown and ProcessKeyUp so the shown block follows the modifiers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixvetra
{
	public delegate void FunctionEventHandler();

	public class FunctionEventArgs : EventArgs
	{
		public int Index { get; set; }

		public FunctionEventArgs(int index)
		{
			Index = index;
		}
	}

	public class Function
	{
		private bool enabled;
		private string name;
		private FunctionEventHandler handler;

		public event EventHandler EnabledChanged;

		public bool Enabled
		{
			get
			{
				// Without a handler the function always reads as disabled, and the setter below
				// refuses to enable it, so a name-only slot shows a greyed button.
				if (handler == null)
					return false;
				return enabled;
			}
			set
			{
				if (enabled == value)
					return;
				if (handler == null && value)
					return;
				enabled = value;
				if (EnabledChanged != null)
					EnabledChanged(this, EventArgs.Empty);
			}
		}

		public string Name
		{
			get { return name; }
		}

		public Function()
		{
		}

		/// <summary>
		/// A name-only function keeps enabled false.
		/// </summary>
		public Function(string name)
		{
			this.name = name;
		}

		public Function(string name, FunctionEventHandler handler)
		{
			this.name = name;
			this.handler = handler;
			enabled = true;
		}

		public void Call()
		{
			if (enabled && handler != null)
				handler();
		}
	}

	public class FunctionBlock
	{
		public const int MaxFunction = 12;

		public event EventHandler<FunctionEventArgs> FunctionChanged;

		private Function[] functions = new Function[MaxFunction];
		private EventHandler[] EnabledChangedHandlers = new EventHandler[MaxFunction];

		public FunctionBlock()
		{
			for (int i = 0; i < MaxFunction; i++)
			{
				// Copying the loop variable gives each lambda its own index; the delegates are
				// stored so the setter can unsubscribe the same instance.
				int index = i;
				EnabledChangedHandlers[i] = (s, e) => OnFunctionChanged(index);
			}
		}

		public Function this[int i]
		{
			get { return functions[i]; }
			set
			{
				// Reassigning the same instance raises nothing.
				if (functions[i] == value)
					return;
				if (functions[i] != null)
				{
					functions[i].EnabledChanged -= EnabledChangedHandlers[i];
					functions[i] = null;
				}
				if (value != null)
				{
					functions[i] = value;
					functions[i].EnabledChanged += EnabledChangedHandlers[i];
				}
				// Raised for clearing too, so the button is blanked.
				OnFunctionChanged(i);
			}
		}

		public void Clear()
		{
			for (int i = 0; i < MaxFunction; i++)
				this[i] = null;
		}

		private void OnFunctionChanged(int index)
		{
			if (FunctionChanged != null)
				FunctionChanged(this, new FunctionEventArgs(index));
		}
	}

	public class FunctionLine : StatusStrip
	{
		private Keys modifier;

		public FunctionBlock NoneF = new FunctionBlock();
		public FunctionBlock ShiftF = new FunctionBlock();
		public FunctionBlock ControlF = new FunctionBlock();
		public FunctionBlock AltF = new FunctionBlock();

		private FunctionBlock CurrentF
		{
			get
			{
				switch (modifier)
				{
					case Keys.Shift:
						return ShiftF;
					case Keys.Control:
						return ControlF;
					case Keys.Alt:
						return AltF;
					default:
						return NoneF;
				}
			}
		}

		public FunctionLine()
		{
			SuspendLayout();
			for (int i = 0; i < FunctionBlock.MaxFunction; i++)
			{
				ToolStripBorderButton button = new ToolStripBorderButton();
				// The slot index is read back from Tag in button_Click.
				button.Tag = i;
				button.DisplayStyle = ToolStripItemDisplayStyle.Text;
				button.Margin = new Padding(-1, 2, 1, 1);
				button.TextAlign = ContentAlignment.MiddleLeft;
				button.AutoSize = false;
				button.Enabled = false;
				button.Click += button_Click;
				Items.Add(button);
			}
			ResumeLayout();

			NoneF.FunctionChanged += FunctionChanged;
			ShiftF.FunctionChanged += FunctionChanged;
			ControlF.FunctionChanged += FunctionChanged;
			AltF.FunctionChanged += FunctionChanged;
		}

		private void button_Click(object sender, EventArgs e)
		{
			// The button is disabled while its slot in the current block is null, so this call
			// only runs for a filled slot.
			CurrentF[(int)((ToolStripBorderButton)sender).Tag].Call();
		}

		private void FunctionChanged(object sender, FunctionEventArgs e)
		{
			if (sender == CurrentF)
				UpdateName(e.Index);
		}

		private void UpdateName(int n)
		{
			Function function = CurrentF[n];
			// For example, slot 0 named "Left" shows as "1 Left".
			Items[n].Text = function != null && !string.IsNullOrEmpty(function.Name)
				? (n + 1).ToString() + ' ' + function.Name
				: string.Empty;
			Items[n].Enabled = function != null && function.Enabled;
		}

		private void UpdateNames()
		{
			for (int i = 0; i < FunctionBlock.MaxFunction; i++)
				UpdateName(i);
		}

		private Keys GetModifier(Keys modifiers)
		{
			// Only one modifier is kept, by priority: Ctrl+Shift selects the Control block.
			if ((modifiers & Keys.Alt) != 0)
				return Keys.Alt;
			if ((modifiers & Keys.Control) != 0)
				return Keys.Control;
			if ((modifiers & Keys.Shift) != 0)
				return Keys.Shift;
			return Keys.None;
		}

		public void ProcessKeyDown(object sender, KeyEventArgs e)
		{
			Keys newModifier = GetModifier(e.Modifiers);
			if (newModifier != modifier)
			{
				modifier = newModifier;
				UpdateNames();
			}

			// F1 to F12 are consecutive Keys values, so F3 minus F1 gives slot 2.
			if (e.KeyCode >= Keys.F1 && e.KeyCode <= Keys.F12)
			{
				Function function = CurrentF[e.KeyCode - Keys.F1];
				if (function != null)
					function.Call();
				// Marked handled even when the slot is empty, so the form skips its own key
				// handling.
				e.Handled = true;
			}
		}

		public void ProcessKeyUp(object sender, KeyEventArgs e)
		{
			Keys newModifier = GetModifier(e.Modifiers);
			if (newModifier != modifier)
			{
				modifier = newModifier;
				UpdateNames();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			for (int i = 0; i < FunctionBlock.MaxFunction; i++)
				Items[i].Width = Width * (i + 1) / FunctionBlock.MaxFunction - Width * i / FunctionBlock.MaxFunction;
			base.OnResize(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawLine(SystemPens.Control, 0, 0, Width, 0);
		}
	}
}
