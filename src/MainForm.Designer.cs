namespace Ixvetra
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.paneTypeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.listToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.monographToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.bigraphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.treeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.commandLine = new Ixvetra.CommandLine();
			this.functionLine = new Ixvetra.FunctionLine();
			this.consoleBox = new Ixvetra.ConsoleBox();
			this.tableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.splitContainer.SuspendLayout();
			this.paneTypeContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer.Location = new System.Drawing.Point(0, 22);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Size = new System.Drawing.Size(692, 429);
			this.splitContainer.SplitterDistance = 170;
			this.splitContainer.SplitterIncrement = 16;
			this.splitContainer.TabIndex = 0;
			this.splitContainer.TabStop = false;
			// 
			// paneTypeContextMenuStrip
			// 
			this.paneTypeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.listToolStripMenuItem,
			this.monographToolStripMenuItem,
			this.bigraphToolStripMenuItem,
			this.treeToolStripMenuItem,
			this.tableToolStripMenuItem});
			this.paneTypeContextMenuStrip.Name = "panelTypeContextMenuStrip";
			this.paneTypeContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.paneTypeContextMenuStrip.Size = new System.Drawing.Size(153, 136);
			// 
			// listToolStripMenuItem
			// 
			this.listToolStripMenuItem.Name = "listToolStripMenuItem";
			this.listToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.listToolStripMenuItem.Text = "List";
			// 
			// monographToolStripMenuItem
			// 
			this.monographToolStripMenuItem.Name = "monographToolStripMenuItem";
			this.monographToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.monographToolStripMenuItem.Text = "Monograph";
			// 
			// bigraphToolStripMenuItem
			// 
			this.bigraphToolStripMenuItem.Name = "bigraphToolStripMenuItem";
			this.bigraphToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.bigraphToolStripMenuItem.Text = "Bigraph";
			// 
			// treeToolStripMenuItem
			// 
			this.treeToolStripMenuItem.Name = "treeToolStripMenuItem";
			this.treeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.treeToolStripMenuItem.Text = "Tree";
			// 
			// commandLine
			// 
			this.commandLine.CommandText = "";
			this.commandLine.Location = new System.Drawing.Point(0, 451);
			this.commandLine.Name = "commandLine";
			this.commandLine.Size = new System.Drawing.Size(692, 22);
			this.commandLine.SizingGrip = false;
			this.commandLine.TabIndex = 4;
			this.commandLine.Text = "commandLine";
			// 
			// functionLine
			// 
			this.functionLine.Dock = System.Windows.Forms.DockStyle.Top;
			this.functionLine.Location = new System.Drawing.Point(0, 0);
			this.functionLine.Name = "functionLine";
			this.functionLine.Size = new System.Drawing.Size(692, 22);
			this.functionLine.SizingGrip = false;
			this.functionLine.TabIndex = 2;
			this.functionLine.Text = "functionLine";
			// 
			// consoleBox
			// 
			this.consoleBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.consoleBox.Location = new System.Drawing.Point(0, 22);
			this.consoleBox.MaxLine = 100;
			this.consoleBox.Name = "consoleBox";
			this.consoleBox.Size = new System.Drawing.Size(692, 426);
			this.consoleBox.TabIndex = 3;
			this.consoleBox.Visible = false;
			// 
			// tableToolStripMenuItem
			// 
			this.tableToolStripMenuItem.Name = "tableToolStripMenuItem";
			this.tableToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.tableToolStripMenuItem.Text = "Table";
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(692, 473);
			this.Controls.Add(this.commandLine);
			this.Controls.Add(this.functionLine);
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.consoleBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "MainForm";
			this.Text = "Ixvetra";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyUp);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.splitContainer.ResumeLayout(false);
			this.paneTypeContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.SplitContainer splitContainer;
		private Ixvetra.FunctionLine functionLine;
		private System.Windows.Forms.ContextMenuStrip paneTypeContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem listToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem bigraphToolStripMenuItem;
		private Ixvetra.ConsoleBox consoleBox;
		private Ixvetra.CommandLine commandLine;
		private System.Windows.Forms.ToolStripMenuItem treeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem monographToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem tableToolStripMenuItem;
	}
}
