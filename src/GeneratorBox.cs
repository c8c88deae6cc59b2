using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Ixvetra.Generator;

namespace Ixvetra
{
	/// <summary>
	/// Parses a template file, takes the chosen template's parameters and writes the generated
	/// files from the current model; the generator's console is shown at the bottom.
	/// </summary>
	public class GeneratorBox: Form
	{
		private TextBox folderTextBox;
		private TextBox fileTextBox;
		private ComboBox templateComboBox;
		private PropertyGrid propertyGrid;
		private TextBox outputTextBox;
		private Button generateButton;
		private TextBox consoleTextBox;
		private OpenFileDialog openTemplateForm;
		private OrgTemplateGroup group;
		private ObjectDesc parameters;

		public GeneratorBox()
		{
			SuspendLayout();
			Size= new Size(600, 550);
			FormBorderStyle= FormBorderStyle.Sizable;
			StartPosition= FormStartPosition.CenterScreen;
			MinimizeBox= false;
			ShowIcon= false;
			ShowInTaskbar= false;
			Text= "Generator";

			TableLayoutPanel table= new TableLayoutPanel();
			table.Dock= DockStyle.Fill;
			table.ColumnCount= 3;
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			Controls.Add(table);

			folderTextBox= new TextBox();
			AddRow(table, "Templates folder", folderTextBox, NewButton("...", Browse));
			fileTextBox= new TextBox();
			AddRow(table, "Template file", fileTextBox, NewButton("Parse", Parse));
			templateComboBox= new ComboBox();
			templateComboBox.DropDownStyle= ComboBoxStyle.DropDownList;
			templateComboBox.SelectedIndexChanged+= (s, e) => SelectTemplate();
			AddRow(table, "Template", templateComboBox, null);
			propertyGrid= new PropertyGrid();
			propertyGrid.ToolbarVisible= false;
			propertyGrid.HelpVisible= false;
			AddRow(table, "Parameters", propertyGrid, null);
			outputTextBox= new TextBox();
			generateButton= NewButton("Generate", Generate);
			generateButton.Enabled= false;
			AddRow(table, "Output folder", outputTextBox, generateButton);
			consoleTextBox= new TextBox();
			consoleTextBox.ReadOnly= true;
			consoleTextBox.Multiline= true;
			consoleTextBox.ScrollBars= ScrollBars.Both;
			AddRow(table, "Console", consoleTextBox, null);
			// The parameters and the console rows share the height left by the others.
			table.RowStyles[3]= new RowStyle(SizeType.Percent, 60);
			table.RowStyles[5]= new RowStyle(SizeType.Percent, 40);
			ResumeLayout();
		}

		private Button NewButton(string text, Action action)
		{
			Button button= new Button();
			button.Text= text;
			button.AutoSize= true;
			button.Click+= (s, e) => action();
			return button;
		}

		private void AddRow(TableLayoutPanel table, string label, Control control, Control button)
		{
			Label labelControl= new Label();
			labelControl.Text= label;
			labelControl.AutoSize= true;
			labelControl.Anchor= AnchorStyles.Left;
			control.Dock= DockStyle.Fill;
			table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			table.Controls.Add(labelControl, 0, table.RowStyles.Count - 1);
			table.Controls.Add(control, 1, table.RowStyles.Count - 1);
			if( button != null )
				table.Controls.Add(button, 2, table.RowStyles.Count - 1);
		}

		/// <summary>
		/// Picks the template file: its folder and name fill the first two fields.
		/// </summary>
		private void Browse()
		{
			if( openTemplateForm == null )
			{
				openTemplateForm= new OpenFileDialog();
				openTemplateForm.Filter= "All files (*.*)|*.*";
			}
			if( openTemplateForm.ShowDialog(this) == DialogResult.OK )
			{
				folderTextBox.Text= Path.GetDirectoryName(openTemplateForm.FileName);
				fileTextBox.Text= Path.GetFileName(openTemplateForm.FileName);
			}
		}

		/// <summary>
		/// A new group each time, so parsing the same file again finds no duplicate names. The
		/// parser writes its errors to standard output, which is shown in the consoles meanwhile.
		/// </summary>
		private void Parse()
		{
			templateComboBox.Items.Clear();
			propertyGrid.SelectedObject= null;
			generateButton.Enabled= false;
			StringWriter console= new StringWriter();
			TextWriter output= Console.Out;
			try
			{
				Console.SetOut(console);
				group= new OrgTemplateGroup(new OrgTemplateGroupFileProvider(folderTextBox.Text));
				group.Parse(fileTextBox.Text);
				foreach( string name in group.Templates.Keys )
					templateComboBox.Items.Add(name);
				if( templateComboBox.Items.Count > 0 )
					templateComboBox.SelectedIndex= 0;
			}
			catch( Exception ex )
			{
				Mediator.Error(ex);
			}
			finally
			{
				Console.SetOut(output);
				ShowConsole(console);
			}
		}

		private List<AstNode> TemplateParameters()
		{
			return group.GetTemplate((string)templateComboBox.SelectedItem).FindNonTerminal("Parameters").Nodes;
		}

		/// <summary>
		/// One property per parameter, grouped by its type; a complex is given by its name.
		/// </summary>
		private void SelectTemplate()
		{
			parameters= new ObjectDesc();
			foreach( AstNonTerminal i in TemplateParameters() )
			{
				string type= i.FindValue("Type");
				Type propertyType= typeof(string);
				object value= "";
				if( type == "int" )
				{
					propertyType= typeof(int);
					value= 0;
				}
				else if( type == "date" )
				{
					propertyType= typeof(DateTime);
					value= DateTime.Today;
				}
				parameters.AddProperty(new PropertyDesc(i.FindValue("Variable"), propertyType, value, new Attribute[] { new CategoryAttribute(type) }));
			}
			propertyGrid.SelectedObject= parameters;
			generateButton.Enabled= true;
		}

		/// <summary>
		/// What the generator writes to its console is shown in the box and in the main window's
		/// console, also when it fails.
		/// </summary>
		private void Generate()
		{
			StringWriter console= new StringWriter();
			try
			{
				List<object> values= new List<object>();
				foreach( AstNonTerminal i in TemplateParameters() )
				{
					object value= parameters[i.FindValue("Variable")];
					values.Add(i.FindValue("Type") == "complex" ? Mediator.Model.FindComplex((string)value) : value);
				}
				new OrgGenerator(Mediator.Model, group, new OrgGeneratorFileTextProvider(outputTextBox.Text), console).Generate((string)templateComboBox.SelectedItem, values);
				ShowConsole(console);
			}
			catch( Exception ex )
			{
				ShowConsole(console);
				Mediator.Error(ex);
			}
		}

		private void ShowConsole(StringWriter console)
		{
			consoleTextBox.Text= console.ToString();
			Mediator.MainForm.ConsoleBox.WriteLine(console.ToString().TrimEnd());
		}
	}
}
