using System.IO;
using System.Collections.Generic;

namespace Ixvetra.Generator
{
    /// <summary>
    /// One token of a template: kind is one of the Parser's kinds, line and col (from 1) are where
    /// its first character stands.
    /// </summary>
    public class Token
    {
        public int kind;
        public string val;
        public int line;
        public int col;
    }

    /// <summary>
    /// Splits a template into tokens; tokens read ahead with Peek are kept until Scan returns them.
    /// </summary>
    public class Scanner
    {
        static readonly Dictionary<string, int> keywords = new Dictionary<string, int> {
            { "include", 6 }, { "template", 9 }, { "generate", 13 }, { "transform", 14 }, { "for", 15 },
            { "if", 17 }, { "string", 19 }, { "int", 20 }, { "date", 21 }, { "complex", 22 } };
        const string punctuation = "(){},;=[]";
        static readonly int[] punctuationKinds = { 7, 8, 10, 11, 12, 16, 18, 23, 24 };
        const int noSym = 25;

        string text;
        int pos;
        int line = 1;
        int col = 1;
        List<Token> tokens = new List<Token>();
        int peekPos;

        public Scanner(Stream stream)
        {
            text = new StreamReader(stream).ReadToEnd();
        }

        /// <summary>
        /// Returns the next token; at the end of the input, a token of kind 0 every time.
        /// </summary>
        public Token Scan()
        {
            peekPos = 0;
            if (tokens.Count > 0)
            {
                Token token = tokens[0];
                tokens.RemoveAt(0);
                return token;
            }
            return NextToken();
        }

        /// <summary>
        /// Returns the tokens after the one Scan returned last, one more on each call, without
        /// consuming them.
        /// </summary>
        public Token Peek()
        {
            if (peekPos == tokens.Count)
                tokens.Add(NextToken());
            return tokens[peekPos++];
        }

        public void ResetPeek()
        {
            peekPos = 0;
        }

        char Char(int offset)
        {
            return pos + offset < text.Length ? text[pos + offset] : '\0';
        }

        void Next()
        {
            if (text[pos] == '\n')
            {
                line++;
                col = 0;
            }
            pos++;
            col++;
        }

        static bool IsBlank(char c)
        {
            return c == ' ' || c == '\t' || c == '\r' || c == '\n';
        }

        Token NextToken()
        {
            Token token = new Token();
            token.line = line;
            token.col = col;
            int start = pos;
            char c = Char(0);
            if (pos >= text.Length)
                token.kind = 0;
            else if (IsBlank(c))
            {
                while (pos < text.Length && IsBlank(Char(0)))
                    Next();
                token.kind = 4;
            }
            else if (char.IsLetter(c) || c == '_')
            {
                while (pos < text.Length && (char.IsLetterOrDigit(Char(0)) || Char(0) == '_'))
                    Next();
                if (!keywords.TryGetValue(text.Substring(start, pos - start), out token.kind))
                    token.kind = 1;
            }
            else if (c == '"')
            {
                // No escapes: a string ends at the next quote; without one it is kind noSym.
                Next();
                while (pos < text.Length && Char(0) != '"')
                    Next();
                token.kind = pos < text.Length ? 2 : noSym;
                if (pos < text.Length)
                    Next();
            }
            else if (c == '$')
            {
                // "$$" inside the text stands for one '$' and does not end it.
                Next();
                token.kind = noSym;
                while (pos < text.Length)
                {
                    if (Char(0) == '$' && Char(1) != '$')
                    {
                        Next();
                        token.kind = 3;
                        break;
                    }
                    if (Char(0) == '$')
                        Next();
                    Next();
                }
            }
            else if ((c == '-' && Char(1) == '>') || (c == '<' && Char(1) == '-'))
            {
                Next();
                Next();
                token.kind = 5;
            }
            else
            {
                int index = punctuation.IndexOf(c);
                token.kind = index >= 0 ? punctuationKinds[index] : noSym;
                Next();
            }
            token.val = text.Substring(start, pos - start);
            return token;
        }
    }
}
