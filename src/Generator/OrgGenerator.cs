/*
 * Runs a parsed template group against the organisation model and writes the output. Generate
 * looks up a template and processes it in a fresh variable scope: parameters are bound first, then
 * statements are dispatched by node name to calls, values, file generation, literal text and
 * loops. Every step shares two stacks. One holds a dictionary per scope; the other holds the
 * current output, which is either a file from the text provider or a StringWriter for text that
 * becomes a path or a separator. Text and values need a writer on that stack, so they only produce
 * output inside a Generate body or local text.
 */
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Ixvetra.Generator
{
    public abstract class OrgGeneratorTextProvider
    {
        /// <summary>
        /// Returns a writer for the named output; the generator closes it when that output is
        /// finished.
        /// </summary>
        public abstract TextWriter GetWriter(string name);
    }
    
    public class OrgGeneratorFileTextProvider : OrgGeneratorTextProvider
    {
        private string directory;
        public string Directory
        {
            get { return directory; }
        }
        
        public OrgGeneratorFileTextProvider(string directory)
        {
            this.directory = directory;
        }
        
        public override TextWriter GetWriter(string name)
        {
            // FileMode.Create overwrites any existing file of the same name in the directory.
            FileStream stream = new FileStream(Path.Combine(directory, name), FileMode.Create);
            // UTF8Encoding(false) writes UTF-8 without a byte order mark.
            return new StreamWriter(stream, new UTF8Encoding(false));
        }
    }

    public class OrgGenerator
    {
        private OrgModel model;
        private OrgTemplateGroup group;
        private OrgGeneratorTextProvider textProvider;
        private TextWriter console;
        
        // Scope - Name/Value
        Stack<Dictionary<string, object>> variables = new Stack<Dictionary<string, object>>();
        
        /// <summary>
        /// Text and Value write to the top of this stack. File writers and local StringWriters are
        /// pushed and popped in nesting order.
        /// </summary>
        Stack<TextWriter> textWriters = new Stack<TextWriter>();
        
        public OrgGenerator(OrgModel model, OrgTemplateGroup group, OrgGeneratorTextProvider textProvider, TextWriter console)
        {
            this.model = model;
            this.group = group;
            this.textProvider = textProvider;
            this.console = console;
        }
        
        private void OpenScope()
        {
            // Create variable value dictionary
            variables.Push(new Dictionary<string, object>());
        }
        
        private void CloseScope()
        {
            // Delete variables
            variables.Pop();
        }
        
        private string ExtractText(string text)
        {
            // Drops the first and last characters of a text token and turns each doubled $ into
            // one, so a token with content a$$b yields a$b. A token shorter than two characters
            // makes Substring throw.
            return text.Substring(1, text.Length - 2).Replace("$$", "$");
        }

        private string ExtractString(string str)
        {
            // Strips the delimiters the same way ExtractText does, but without unescaping $.
            // Constant names pass through here.
            return str.Substring(1, str.Length - 2);
        }
        
        private void SetVariable(string name, object value)
        {
            // Only the innermost scope is written. A name may shadow one from an outer scope but
            // may not be repeated within the same scope.
            Dictionary<string, object> content = variables.Peek();
            
            if (content.ContainsKey(name))
            {
                throw new Exception(string.Format("Variable {0} is already used", name));
            }
            
            content.Add(name, value);
        }
        
        /// <summary>
        /// Looks from the innermost scope outwards, so a For body sees its iterator and the
        /// variables of the enclosing loops and template.
        /// </summary>
        private object GetVariable(string name)
        {            
            foreach (Dictionary<string, object> content in variables)
            {
                if (content.ContainsKey(name))
                {
                    return content[name];
                }
            }
            
            throw new Exception(string.Format("Variable {0} is not declared", name));
        }
        
        private void OpenTextWriter(string name)
        {
            // The provider's writer is pushed first, then a progress message is printed, which
            // CloseTextWriter completes with Ok on the same console line.
            textWriters.Push(textProvider.GetWriter(name));
            console.Write("Generating '" + name + "'... ");
        }
        
        private void OpenLocalTextWriter()
        {
            textWriters.Push(new StringWriter());
        }
        
        private string GetLocalText()
        {
            return textWriters.Peek().ToString();
        }
        
        /// <summary>
        /// Closes a file writer and reports it done; local text pops its own buffer.
        /// </summary>
        private void CloseTextWriter()
        {
            textWriters.Pop().Close();
            
            console.WriteLine("Ok");
        }
        
        private TextWriter GetTextWriter()
        {
            // Fails when no file or local writer is open, for example for Text at the top level of
            // a template that is not inside a Generate.
            if (textWriters.Count <= 0)
            {
                throw new Exception("Text writer is not defined");
            }
            
            return textWriters.Peek();
        }
        
        public void Generate(string templateName, List<object> templateParameters)
        {
            // An unknown template name throws here, before anything is written.
            AstNonTerminal template = group.GetTemplate(templateName);

            ProcessTemplate(template, templateParameters);
            
            console.WriteLine("Success generation!");
        }
        
        private void ProcessTemplate(AstNonTerminal template, List<object> parameters)
        {
            // Each template gets its own scope on top of the caller's. Because GetVariable
            // searches every scope, a called template can also read its caller's variables unless
            // it shadows them.
            OpenScope();
            
            ProcessParameters(template.FindNonTerminal("Parameters"), parameters);
            ProcessStatements(template.FindNonTerminal("Statements"));

            CloseScope();
        }

        private void ProcessParameters(AstNonTerminal parameters, List<object> parameterValues)
        {
            // The index counts only Parameter nodes, so other child nodes do not shift positions.
            // A missing value or a null list binds null, and extra values are ignored: with three
            // parameters and two values, the third is null.
            int index = 0;
            foreach (AstNode node in parameters.Nodes)
            {
                if (node.Name == "Parameter")
                {
                    AstNonTerminal parameter = (AstNonTerminal)node;

                    string variable = parameter.FindValue("Variable");
                    object value = null;
                    
                    if (parameterValues != null)
                    {
                        if (parameterValues.Count > index)
                        {
                            value = parameterValues[index];
                        }
                    }
                    
                    SetVariable(variable, value);
                    
                    ++index;
                }
            }
        }

        private void ProcessStatements(AstNonTerminal statements)
        {
            // Children are handled in document order, and each name matches at most one branch;
            // nodes with any other name are skipped.
            foreach (AstNode node in statements.Nodes)
            {
                if (node.Name == "Call")
                {
                    ProcessCall((AstNonTerminal)node);
                }
                
                if (node.Name == "Value")
                {
                    ProcessValue((AstNonTerminal)node);
                }
                
                if (node.Name == "Generate")
                {
                    ProcessGenerate((AstNonTerminal)node);
                }

                if (node.Name == "Text")
                {
                    GetTextWriter().Write(ExtractText(((AstTerminal)node).Value));
                }
                
                if (node.Name == "For")
                {
                    ProcessFor((AstNonTerminal)node);
                }
            }
        }
        
        private void ProcessCall(AstNonTerminal call)
        {
            string templateName = call.FindValue("Name");
            AstNonTerminal parameters = call.FindNonTerminal("Parameters");
            
            AstNonTerminal template = group.GetTemplate(templateName);
            AstNonTerminal templateParameters = template.FindNonTerminal("Parameters");
            
            // Only the argument count is checked; each argument names a variable of the caller,
            // whose value the called template gets in that place.
            if (parameters.Nodes.Count != templateParameters.Nodes.Count)
            {
                throw new Exception(string.Format("Call of template '{0}' must have {1} parameters instead of {2}", templateName, templateParameters.Nodes.Count, parameters.Nodes.Count));
            }
            
            // Arguments are read before the callee's scope is opened, so their names resolve among
            // the caller's variables.
            List<object> values = new List<object>();
            foreach (AstNode node in parameters.Nodes)
            {
                values.Add(GetVariable(((AstNonTerminal)node).FindValue("Variable")));
            }
            
            ProcessTemplate(template, values);
        }
        
        private string ProcessLocalText(AstNonTerminal localText)
        {
            // The statements run against a pushed StringWriter, so their Text and Value output is
            // captured instead of going to the current file. The buffer is read and popped before
            // returning.
            OpenLocalTextWriter();

            ProcessStatements(localText);
            
            string text = GetLocalText();
            
            textWriters.Pop().Close();
            
            return text;
        }

        private void ProcessValue(AstNonTerminal value)
        {
            // Passing false for collection makes ProcessComplex return exactly one complex or
            // throw.
            OrgComplex complex = ProcessComplex(value.FindNonTerminal("Complex"), null, false)[0];
            
            string referent = value.FindValue("Referent");
            
            // The referent is written only when the Referent token is present and the complex has
            // one; otherwise the name is written.
            if (referent != null && complex.Referent != null)
            {
                GetTextWriter().Write(complex.Referent);
            }
            else
            {
                GetTextWriter().Write(complex.Name);
            }
        }
        
        private void ProcessGenerate(AstNonTerminal generate)
        {
            // The output name is rendered first as local text, so it can contain values and loop
            // variables. Its buffer is popped before the file writer is pushed.
            string path = ProcessLocalText(generate.FindNonTerminal("TextStatements"));
            
            OpenTextWriter(path);
            TextWriter writer = textWriters.Peek();
            
            try
            {
                ProcessStatements(generate.FindNonTerminal("Statements"));
            }
            catch
            {
                // The file is closed, though not reported done, when its body fails.
                writer.Close();
                throw;
            }
            
            CloseTextWriter();
        }
        
        private void ProcessFor(AstNonTerminal forNode)
        {
            string iterator = forNode.FindNonTerminal("Iterator").FindValue("Variable");
            AstNonTerminal collection = forNode.FindNonTerminal("Collection");
            
            // Passing true for collection accepts any number of complexes, including none, in
            // which case the body never runs.
            List<OrgComplex> complexes = ProcessComplex(collection.FindNonTerminal("Complex"), null, true);
            
            string separator = null;
            AstNonTerminal separatorNode = forNode.FindNonTerminal("Separator");
            if (separatorNode != null)
            {
                // The separator is rendered once before the loop, and that same string is reused
                // between items.
                separator = ProcessLocalText(separatorNode.FindNonTerminal("TextStatements"));
            }
            
            AstNonTerminal statements = forNode.FindNonTerminal("Statements");
            
            bool first = true;
            foreach (OrgComplex complex in complexes)
            {
                // The separator goes before every item except the first, so three items produce
                // two separators.
                if (separator != null)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        GetTextWriter().Write(separator);
                    }
                }
                
                // A fresh scope for each iteration lets the iterator be set again without the
                // duplicate-variable error.
                OpenScope();

                SetVariable(iterator, complex);
                ProcessStatements(statements);

                CloseScope();
            }
        }
        
        private List<OrgComplex> ProcessComplex(AstNonTerminal complex, List<OrgComplex> parsedComplexes, bool collection)
        {
            // On the first call the list holds the single complex named by a variable or constant;
            // recursive calls pass in the complexes already found.
            List<OrgComplex> list = parsedComplexes != null ? parsedComplexes : new List<OrgComplex>(new OrgComplex[] { ProcessVariableOrConstant(complex) });
            
            AstNonTerminal reference = complex.FindNonTerminal("Reference");
            
            if (reference != null)
            {
                // Excepting only one reference!
                if (list.Count != 1)
                {
                    throw new Exception("Reference value count is not 1");
                }

                AstNonTerminal referenceComplex = reference.FindNonTerminal("Complex");

                // The nested Complex names the ingress and is evaluated on its own here, without
                // its reference.
                OrgComplex ingress = ProcessVariableOrConstant(referenceComplex);
                bool direction = ProcessDirection(reference);

                // Asks Mediator.Model, not the model field, for complexes linked to the current
                // one through that ingress in the given direction.
                List<OrgComplex> result = Mediator.Model.FindComplexes(new OrgStub(list[0], ingress, direction), null, OrgFields.All);
                
                // Recursing on the nested Complex with these results follows its own Reference, if
                // it has one, so chains are walked link by link, and each further link again needs
                // exactly one complex from the previous step. For example, a start complex A whose
                // ingress B leads to C and D gives [C, D].
                list = ProcessComplex(referenceComplex, result, collection);
            }
            
            // Only a collection may end with zero or several complexes; a single value must end
            // with exactly one.
            if (!collection && list.Count != 1)
            {
                throw new Exception("Reference value count is not 1");
            }
            
            return list;
        }

        private bool ProcessDirection(AstNonTerminal node)
        {
            // Only the exact token -> gives true; any other value, or a missing Direction, gives
            // false.
            return node.FindValue("Direction") == "->";
        }
        
        private OrgComplex ProcessVariableOrConstant(AstNonTerminal complex)
        {
            OrgComplex result = null;
            
            string variable = complex.FindValue("Variable");
            string constant = complex.FindValue("Constant");
            
            if (variable != null)
            {
                // A variable holding null, such as a parameter that was given no value, fails here
                // just like one holding another type.
                result = GetVariable(variable) as OrgComplex;
                
                if (result == null)
                {
                    throw new Exception(string.Format("Variable '{0}' has not complex type", variable));
                }
            }
            
            // When both are present, the constant is checked last, and its result replaces the
            // variable's.
            if (constant != null)
            {
                // Looks up the constant's text, without its delimiters, in the generator's own
                // model.
                result = model.FindComplex(ExtractString(constant));
                
                if (result == null)
                {
                    throw new Exception(string.Format("Constant '{0}' is not found", constant));
                }
            }
            
            if (result == null)
            {
                throw new Exception("Can't process variable or constant");
            }

            return result;
        }
    }
}
