/*
 * Tests the template generator from parsing to output files, its error messages, the syntax errors
 * GeneratorBox shows, and the scanner's tokens. TemplateFolder writes t.tpl into a fresh temporary
 * folder. Generate parses that file and runs an OrgGenerator whose text provider writes into the
 * same folder, so the generated files land next to the template. Progress lines go to the given
 * StringWriter. Model builds a car with a referent and two has links, which the templates walk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Ixvetra.Generator;
using Xunit;

namespace Ixvetra.Tests
{
    public class GeneratorTests
    {
        /// <summary>
        /// Writes the template file "t.tpl" into a new temporary folder.
        /// </summary>
        static string TemplateFolder(string template)
        {
            // A random folder name keeps each run's template and output apart from other runs.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "t.tpl"), template);
            return folder;
        }

        /// <summary>
        /// Parses the template file as GeneratorBox does and generates into the same folder.
        /// </summary>
        static string Generate(MemoryModel model, string template, string name, List<object> values, StringWriter console)
        {
            string folder = TemplateFolder(template);
            // The group must parse the template before the generator can find the named template
            // in it.
            OrgTemplateGroup group = new OrgTemplateGroup(new OrgTemplateGroupFileProvider(folder));
            group.Parse("t.tpl");
            new OrgGenerator(model, group, new OrgGeneratorFileTextProvider(folder), console).Generate(name, values);
            return folder;
        }

        static MemoryModel Model()
        {
            MemoryModel model = Fixture.Start();
            model.AddComplex("car", "A car", null);
            // The wheel link is added before door, and the For loop visits the links in that
            // order.
            Fixture.Link(model, "car", "has", "wheel");
            Fixture.Link(model, "car", "has", "door");
            return model;
        }

        [Fact]
        public void GenerateWritesForWithSeparatorReferentAndCall()
        {
            MemoryModel model = Model();
            StringWriter console = new StringWriter();
            // Text between $ signs is written literally and other whitespace is not. "$, $"
            // separates iterations, and $$ writes one $. So ref.txt is "A car", then Cost's " 1$ "
            // and "car", which gives "A car 1$ car".
            string folder = Generate(model,
                "template Parts(complex root) {\n" +
                "generate($parts.txt$) {for(i; root->\"has\"; $, $) { i $ of $ root }}\n" +
                "generate($ref.txt$) { root[referent] Cost (complex root) }\n" +
                "}\n" +
                "template Cost(complex c) { $ 1$$ $ c }\n",
                "Parts", new List<object> { model.FindComplex("car") }, console);

            // The For body sees the template's parameter, and a call passes its arguments.
            Assert.Equal("wheel of car, door of car", File.ReadAllText(Path.Combine(folder, "parts.txt")));
            Assert.Equal("A car 1$ car", File.ReadAllText(Path.Combine(folder, "ref.txt")));
            // The console ends with a newline, so the last split element is empty and the success
            // line is second to last.
            string[] lines = console.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Contains("Generating 'parts.txt'... Ok", lines);
            Assert.Contains("Generating 'ref.txt'... Ok", lines);
            Assert.Equal("Success generation!", lines[lines.Length - 2]);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void GenerateFailsOnUnknownConstantAndDuplicateTemplate()
        {
            MemoryModel model = Model();
            Exception ex = Assert.Throws<Exception>(() => Generate(model,
                "template A() { generate($a.txt$) { \"nope\" } }", "A", null, new StringWriter()));
            Assert.Equal("Constant '\"nope\"' is not found", ex.Message);

            ex = Assert.Throws<Exception>(() => Generate(model,
                "template A() { }\ntemplate A() { }", "A", null, new StringWriter()));
            Assert.Equal("Template 'A' already exists", ex.Message);
        }

        [Fact]
        public void ParseShowsTheSyntaxErrorsInBothConsoles()
        {
            Fixture.Start();
            // The ")" is missing after "complex root". The "{" at column 25 is where the parser
            // reports it.
            string folder = TemplateFolder("template A(complex root { }");
            using (GeneratorBox box = new GeneratorBox())
            {
                // The box's text boxes are private fields, so they are read by reflection under
                // their field names.
                Func<string, TextBox> field = name => (TextBox)typeof(GeneratorBox).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                field("folderTextBox").Text = folder;
                field("fileTextBox").Text = "t.tpl";
                // Parse is called as the box's own handler calls it, and it writes errors to both
                // consoles.
                Fixture.Call(box, "Parse");
                Assert.Contains("-- line 1 col 25: \")\" expected", field("consoleTextBox").Text);
                Assert.Contains("-- line 1 col 25: \")\" expected", Mediator.MainForm.ConsoleBox.Text);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ScannerReadsEveryKindWithLineAndCol()
        {
            Scanner scanner = new Scanner(new MemoryStream(Encoding.UTF8.GetBytes(
                "id_1\"s\"$a$$b$ \n ->include()template{},generate transform for;if=string int date complex[]?<-")));
            List<Token> tokens = new List<Token>();
            // Scanning continues until kind 0, the end of input, and that token is kept in the
            // list.
            do
                tokens.Add(scanner.Scan());
            while (tokens[tokens.Count - 1].kind != 0);

            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 4, 14, 4, 15, 16, 17, 18, 19, 4, 20, 4, 21, 4, 22, 23, 24, 25, 5, 0 },
                tokens.ConvertAll(t => t.kind).ToArray());
            // A string token keeps its quotes, and a literal keeps its $ delimiters and the
            // doubled $$.
            Assert.Equal("\"s\"", tokens[1].val);
            Assert.Equal("$a$$b$", tokens[2].val);
            Assert.Equal(new[] { 1, 5 }, new[] { tokens[1].line, tokens[1].col });
            Assert.Equal(new[] { 2, 2 }, new[] { tokens[4].line, tokens[4].col });
        }
    }
}
