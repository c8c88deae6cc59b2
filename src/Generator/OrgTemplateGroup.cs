/*
 * Collects named templates from template files so the generator can look them up. Parse opens a
 * file through the provider, runs Scanner and Parser over it, and adds every Template node that
 * has a Name to one dictionary shared by all parsed files. GetTemplate reads from that dictionary.
 * Several files may be parsed into one group, but each name may be defined only once across all of
 * them.
 */
using System.IO;
using System.Collections.Generic;

namespace Ixvetra.Generator
{
    public abstract class OrgTemplateGroupProvider
    {
        /// <summary>
        /// Returns a readable stream for the named template file; Parse closes it once parsing
        /// ends.
        /// </summary>
        public abstract Stream GetStream(string name);
    }

    public class OrgTemplateGroupFileProvider : OrgTemplateGroupProvider
    {
        private string directory;
        public string Directory
        {
            get { return directory; }
        }
        
        public OrgTemplateGroupFileProvider(string directory)
        {
            this.directory = directory;
        }
        
        /// <summary>
        /// FileMode.Open throws if the file is absent, so a missing template fails here, not during
        /// parsing. The file is opened for reading only.
        /// </summary>
        public override Stream GetStream(string name)
        {
            return new FileStream(Path.Combine(directory, name), FileMode.Open, FileAccess.Read);
        }
    }
    
    public class OrgTemplateGroup
    {
        private OrgTemplateGroupProvider provider;
        public OrgTemplateGroupProvider Provider
        {
            get { return provider; }
        }
        
        private Dictionary<string, AstNonTerminal> templates = new Dictionary<string, AstNonTerminal>();
        public Dictionary<string, AstNonTerminal> Templates
        {
            get { return templates; }
        }
        
        public OrgTemplateGroup(OrgTemplateGroupProvider provider)
        {
            this.provider = provider;
        }
        
        public void Parse(string fileName)
        {
            Stream stream = provider.GetStream(fileName);
            Parser parser;
            try
            {
                Scanner scanner = new Scanner(stream);
                parser = new Parser(scanner);
                parser.Parse();
            }
            finally
            {
                // The stream is closed also when Parse throws.
                stream.Close();
            }
            
            // A parse result whose root is not a TemplateGroup adds nothing and raises no error.
            if (parser.TemplateGroup.Name != "TemplateGroup")
            {
                return;
            }

            foreach (AstNode node in parser.TemplateGroup.Nodes)
            {
                if (node.Name == "Template")
                {
                    // Template nodes that are not non-terminals, or that lack a Name, are skipped.
                    AstNonTerminal template = node as AstNonTerminal;
                    
                    if (template != null)
                    {
                        string name = template.FindValue("Name");
                        
                        if (name != null)
                        {
                            // A duplicate name throws after the earlier templates of the same file
                            // have already been added.
                            if (templates.ContainsKey(name))
                            {
                                throw new System.Exception(string.Format("Template '{0}' already exists", name));
                            }
                            
                            templates.Add(name, template);
                        }
                    }
                }
            }
        }
        
        public AstNonTerminal GetTemplate(string name)
        {
            try
            {
                return templates[name];
            }
            catch(KeyNotFoundException)
            {
                // Replaces the dictionary's missing-key exception with one that names the
                // template.
                throw new System.Exception(string.Format("Template '{0}' is not found", name));
            }
        }
    }
}
