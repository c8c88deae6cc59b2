/*
 * A recursive-descent parser that reads tokens from Scanner and builds an AstNonTerminal tree
 * rooted at TemplateGroup. The root holds Include terminals and Template nodes, and templates nest
 * parameters and statements below them. Each rule method compares the lookahead la with token
 * kinds, consumes tokens through Get or Expect, and adds nodes under the node passed in. Almost
 * every token may be followed by an optional kind-4 token, which is skipped. Syntax errors go to
 * Errors, and any error within two consumed tokens of the previous one is suppressed. Parse starts
 * the whole run.
 */
using System;
using Ixvetra.Generator;

namespace Ixvetra.Generator {
	public class Parser {
		public const int _EOF = 0;
		public const int _ident = 1;
		public const int _string = 2;
		public const int _text = 3;
		public const int _b = 4;
		public const int _direction = 5;
		/// <summary>
		/// Highest terminal kind. Get drops any scanned token whose kind is above this and scans
		/// again.
		/// </summary>
		public const int maxT = 25;

		const bool T = true;
		const bool x = false;
		const int minErrDist = 2;
		
		public Scanner scanner;
		public Errors  errors;

		public Token t;    // last recognized token
		public Token la;   // lookahead token
/// <summary>
/// Starts at minErrDist, so the first error is always reported. After an error it is 0. One Get
/// raises it to 1, which still suppresses the next error; a second Get makes errors reportable
/// again.
/// </summary>
int errDist = minErrDist;

public AstNonTerminal TemplateGroup { get; set; }


		public Parser(Scanner scanner) {
			this.scanner = scanner;
			errors = new Errors();
		}

		/// <summary>
		/// Syntax errors are placed at the lookahead token, and semantic errors at the last
		/// consumed token.
		/// </summary>
		void SynErr (int n) {
			if (errDist >= minErrDist) errors.SynErr(la.line, la.col, n);
			errDist = 0;
		}

		public void SemErr (string msg) {
			if (errDist >= minErrDist) errors.SemErr(t.line, t.col, msg);
			errDist = 0;
		}
		
		/// <summary>
		/// Shifts la into t and reads a new la. If the new token has a kind above maxT, la is
		/// restored and scanning repeats, so t and la only ever hold terminals.
		/// </summary>
		void Get () {
			for (;;) {
				t = la;
				la = scanner.Scan();
				if (la.kind <= maxT) { ++errDist; break; }

				la = t;
			}
		}

		/// <summary>
		/// On a mismatch nothing is consumed, and parsing goes on from the same lookahead.
		/// </summary>
		void Expect (int n) {
			if (la.kind==n) Get(); else { SynErr(n); }
		}

		/// <summary>
		/// Rows of set: row 0 is end of file, row 1 is the type keywords (kinds 19 to 22), and row
		/// 2 is every kind that can start a Statement.
		/// </summary>
		bool StartOf (int s) {
			return set[s, la.kind];
		}

		void ExpectWeak (int n, int follow) {
			if (la.kind == n) Get();
			else {
				SynErr(n);
				while (!StartOf(follow)) Get();
			}
		}


		bool WeakSeparator(int n, int syFol, int repFol) {
			int kind = la.kind;
			if (kind == n) {Get(); return true;}
			else if (StartOf(repFol)) {return false;}
			else {
				SynErr(n);
				while (!(set[syFol, kind] || set[repFol, kind] || set[0, kind])) {
					Get();
					kind = la.kind;
				}
				return StartOf(syFol);
			}
		}

		
	/// <summary>
	/// Includes (kind 6) and templates (kind 9) may come in any order and any number. The loop
	/// stops at any other kind, and Parse then reports it if it is not end of file.
	/// </summary>
	void OrgTemplate() {
		TemplateGroup = new AstNonTerminal("TemplateGroup");
		if (la.kind == 4) {
			Get();
		}
		while (la.kind == 6 || la.kind == 9) {
			if (la.kind == 6) {
				Include(TemplateGroup);
			} else {
				Template(TemplateGroup);
			}
		}
	}

	void Include(AstNonTerminal u) {
		Expect(6);
		if (la.kind == 4) {
			Get();
		}
		Expect(7);
		if (la.kind == 4) {
			Get();
		}
		Expect(2);
		u.AddTerminal("Include", t.val);
		if (la.kind == 4) {
			Get();
		}
		Expect(8);
		if (la.kind == 4) {
			Get();
		}
	}

	void Template(AstNonTerminal u) {
		// The node is added before the keyword is checked, so it stays in the tree even when the
		// input is malformed.
		AstNonTerminal tp = u.AddNonTerminal("Template"); 
		Expect(9);
		if (la.kind == 4) {
			Get();
		}
		Expect(1);
		tp.AddTerminal("Name", t.val);
		if (la.kind == 4) {
			Get();
		}
		Expect(7);
		if (la.kind == 4) {
			Get();
		}
		Parameters(tp);
		Expect(8);
		if (la.kind == 4) {
			Get();
		}
		Expect(10);
		if (la.kind == 4) {
			Get();
		}
		Statements(tp);
		Expect(11);
		if (la.kind == 4) {
			Get();
		}
	}

	void Parameters(AstNonTerminal u) {
		AstNonTerminal p = u.AddNonTerminal("Parameters"); 
		// A list may be empty: if la is not a type keyword, the Parameters node is left without
		// children. Otherwise parameters are separated by kind-12 commas.
		if (StartOf(1)) {
			Parameter(p);
			while (la.kind == 12) {
				Get();
				if (la.kind == 4) {
					Get();
				}
				Parameter(p);
			}
		}
	}

	void Statements(AstNonTerminal u) {
		AstNonTerminal s = u.AddNonTerminal("Statements"); 
		while (StartOf(2)) {
			Statement(s);
		}
	}

	void Parameter(AstNonTerminal u) {
		AstNonTerminal p = u.AddNonTerminal("Parameter"); 
		Type(p);
		Variable(p);
	}

	void Type(AstNonTerminal u) {
		if (la.kind == 19) {
			Get();
		} else if (la.kind == 20) {
			Get();
		} else if (la.kind == 21) {
			Get();
		} else if (la.kind == 22) {
			Get();
		} else SynErr(26);
		// On success t is the keyword just consumed. After SynErr(26), t is whatever token came
		// before.
		u.AddTerminal("Type", t.val); 
		if (la.kind == 4) {
			Get();
		}
	}

	void Variable(AstNonTerminal u) {
		Expect(1);
		u.AddTerminal("Variable", t.val); 
		if (la.kind == 4) {
			Get();
		}
	}

	/// <summary>
	/// An identifier starts a Call only when "(" follows it, past an optional blank; otherwise
	/// it starts a Value.
	/// </summary>
	bool IsCall() {
		// ResetPeek makes Peek start just after la. Peeking consumes nothing, so la is still there
		// for Call or Value.
		scanner.ResetPeek();
		Token next = scanner.Peek();
		if (next.kind == 4) next = scanner.Peek();
		return next.kind == 7;
	}

	void Statement(AstNonTerminal u) {
		// Call must be tested before Value, since both start with an identifier. For example, "f
		// (" parses as a Call and "f [" as a Value.
		if (la.kind == 1 && IsCall()) {
			Call(u);
		} else if (la.kind == 1 || la.kind == 2) {
			Value(u);
		} else if (la.kind == 3) {
			Text(u);
		} else if (la.kind == 13) {
			Generate(u);
		} else if (la.kind == 14) {
			Transform(u);
		} else if (la.kind == 15) {
			For(u);
		} else if (la.kind == 17) {
			If(u);
		} else SynErr(27);
	}

	void LocalText(AstNonTerminal u) {
		// Works the same as Statements but under a TextStatements node. It ends at the first token
		// outside row 2, such as the ")" that closes Generate, Transform or a For separator.
		AstNonTerminal t = u.AddNonTerminal("TextStatements"); 
		while (StartOf(2)) {
			Statement(t);
		}
	}

	void Call(AstNonTerminal u) {
		AstNonTerminal c = u.AddNonTerminal("Call"); 
		Expect(1);
		c.AddTerminal("Name", t.val); 
		if (la.kind == 4) {
			Get();
		}
		Expect(7);
		if (la.kind == 4) {
			Get();
		}
		Parameters(c);
		Expect(8);
		if (la.kind == 4) {
			Get();
		}
	}

	void Value(AstNonTerminal u) {
		AstNonTerminal v = u.AddNonTerminal("Value"); 
		Complex(v);
		// An optional "[" Referent "]" suffix, whose identifier becomes a Referent terminal on the
		// Value node.
		if (la.kind == 23) {
			Get();
			if (la.kind == 4) {
				Get();
			}
			Referent(v);
			Expect(24);
			if (la.kind == 4) {
				Get();
			}
		}
	}

	void Text(AstNonTerminal u) {
		Expect(3);
		// The text is added straight to the parent, with no wrapper node.
		u.AddTerminal("Text", t.val); 
		if (la.kind == 4) {
			Get();
		}
	}

	void Generate(AstNonTerminal u) {
		AstNonTerminal g = u.AddNonTerminal("Generate"); 
		Expect(13);
		if (la.kind == 4) {
			Get();
		}
		Expect(7);
		if (la.kind == 4) {
			Get();
		}
		LocalText(g);
		Expect(8);
		if (la.kind == 4) {
			Get();
		}
		Expect(10);
		if (la.kind == 4) {
			Get();
		}
		Statements(g);
		Expect(11);
		if (la.kind == 4) {
			Get();
		}
	}

	void Transform(AstNonTerminal u) {
		AstNonTerminal t = u.AddNonTerminal("Transform"); 
		Expect(14);
		if (la.kind == 4) {
			Get();
		}
		Expect(7);
		if (la.kind == 4) {
			Get();
		}
		LocalText(t);
		Expect(8);
		if (la.kind == 4) {
			Get();
		}
		Expect(10);
		if (la.kind == 4) {
			Get();
		}
		Statements(t);
		Expect(11);
		if (la.kind == 4) {
			Get();
		}
	}

	/// <summary>
	/// Form: "for" "(" iterator ";" collection [";" separator] ")" "{" statements "}". A second
	/// kind-16 token after the collection is what selects the separator.
	/// </summary>
	void For(AstNonTerminal u) {
		AstNonTerminal f = u.AddNonTerminal("For"); 
		Expect(15);
		if (la.kind == 4) {
			Get();
		}
		Expect(7);
		if (la.kind == 4) {
			Get();
		}
		Iterator(f);
		Expect(16);
		if (la.kind == 4) {
			Get();
		}
		Collection(f);
		if (la.kind == 16) {
			Get();
			if (la.kind == 4) {
				Get();
			}
			Separator(f);
		}
		Expect(8);
		if (la.kind == 4) {
			Get();
		}
		Expect(10);
		if (la.kind == 4) {
			Get();
		}
		Statements(f);
		Expect(11);
		if (la.kind == 4) {
			Get();
		}
	}

	void If(AstNonTerminal u) {
		AstNonTerminal i = u.AddNonTerminal("If"); 
		Expect(17);
		if (la.kind == 4) {
			Get();
		}
		Expect(7);
		if (la.kind == 4) {
			Get();
		}
		// A single equality, Left "=" Right, with each side a Complex.
		Condition(i);
		Expect(8);
		if (la.kind == 4) {
			Get();
		}
		Expect(10);
		if (la.kind == 4) {
			Get();
		}
		Statements(i);
		Expect(11);
		if (la.kind == 4) {
			Get();
		}
	}

	void Iterator(AstNonTerminal u) {
		AstNonTerminal i = u.AddNonTerminal("Iterator"); 
		Variable(i);
	}

	void Collection(AstNonTerminal u) {
		AstNonTerminal c = u.AddNonTerminal("Collection"); 
		Complex(c);
	}

	void Separator(AstNonTerminal u) {
		AstNonTerminal s = u.AddNonTerminal("Separator"); 
		LocalText(s);
	}

	void Complex(AstNonTerminal u) {
		AstNonTerminal c = u.AddNonTerminal("Complex"); 
		if (la.kind == 2) {
			Constant(c);
		} else if (la.kind == 1) {
			Variable(c);
		} else SynErr(28);
		// A direction token opens a Reference, which holds its own Complex. A chain with two
		// directions therefore nests as Complex, Reference, Complex, Reference, Complex.
		if (la.kind == 5) {
			Reference(c);
		}
	}

	void Condition(AstNonTerminal u) {
		AstNonTerminal c = u.AddNonTerminal("Condition"); 
		Left(c);
		Expect(18);
		if (la.kind == 4) {
			Get();
		}
		Right(c);
	}

	void Left(AstNonTerminal u) {
		AstNonTerminal l = u.AddNonTerminal("Left"); 
		Complex(l);
	}

	void Right(AstNonTerminal u) {
		AstNonTerminal r = u.AddNonTerminal("Right"); 
		Complex(r);
	}

	void Constant(AstNonTerminal u) {
		Expect(2);
		u.AddTerminal("Constant", t.val); 
		if (la.kind == 4) {
			Get();
		}
	}

	void Reference(AstNonTerminal u) {
		AstNonTerminal r = u.AddNonTerminal("Reference"); 
		Expect(5);
		r.AddTerminal("Direction", t.val); 
		if (la.kind == 4) {
			Get();
		}
		Complex(r);
	}

	void Referent(AstNonTerminal u) {
		Expect(1);
		u.AddTerminal("Referent", t.val); 
		if (la.kind == 4) {
			Get();
		}
	}



		public void Parse() {
			// la is primed with a blank token, so the first Get leaves t non-null before any rule
			// runs.
			la = new Token();
			la.val = "";		
			Get();
			OrgTemplate();
			Expect(0);

		}
		
		/// <summary>
		/// Each row has 27 columns, one for each token kind 0 to 26, and is indexed by la.kind.
		/// </summary>
		static readonly bool[,] set = {
		{T,x,x,x, x,x,x,x, x,x,x,x, x,x,x,x, x,x,x,x, x,x,x,x, x,x,x},
		{x,x,x,x, x,x,x,x, x,x,x,x, x,x,x,x, x,x,x,T, T,T,T,x, x,x,x},
		{x,T,T,T, x,x,x,x, x,x,x,x, x,T,T,T, x,T,x,x, x,x,x,x, x,x,x}
		};
	} // end Parser


	public class Errors {
		/// <summary>
		/// Raised by every SynErr and SemErr call but by no Warning call.
		/// </summary>
		public int count = 0;
		public System.IO.TextWriter errorStream = Console.Out;
		/// <summary>
		/// Placeholders are line, column and message, in that order.
		/// </summary>
		public string errMsgFormat = "-- line {0} col {1}: {2}";

		public virtual void SynErr (int line, int col, int n) {
			string s;
			// Codes 0 to 25 name the expected token kind, and 26 to 28 the rule whose alternatives
			// all failed. Any other code prints as "error n".
			switch (n) {
				case 0: s = "EOF expected"; break;
				case 1: s = "ident expected"; break;
				case 2: s = "string expected"; break;
				case 3: s = "text expected"; break;
				case 4: s = "b expected"; break;
				case 5: s = "direction expected"; break;
				case 6: s = "\"include\" expected"; break;
				case 7: s = "\"(\" expected"; break;
				case 8: s = "\")\" expected"; break;
				case 9: s = "\"template\" expected"; break;
				case 10: s = "\"{\" expected"; break;
				case 11: s = "\"}\" expected"; break;
				case 12: s = "\",\" expected"; break;
				case 13: s = "\"generate\" expected"; break;
				case 14: s = "\"transform\" expected"; break;
				case 15: s = "\"for\" expected"; break;
				case 16: s = "\";\" expected"; break;
				case 17: s = "\"if\" expected"; break;
				case 18: s = "\"=\" expected"; break;
				case 19: s = "\"string\" expected"; break;
				case 20: s = "\"int\" expected"; break;
				case 21: s = "\"date\" expected"; break;
				case 22: s = "\"complex\" expected"; break;
				case 23: s = "\"[\" expected"; break;
				case 24: s = "\"]\" expected"; break;
				case 25: s = "??? expected"; break;
				case 26: s = "invalid Type"; break;
				case 27: s = "invalid Statement"; break;
				case 28: s = "invalid Complex"; break;

				default: s = "error " + n; break;
			}
			errorStream.WriteLine(errMsgFormat, line, col, s);
			count++;
		}

		public virtual void SemErr (int line, int col, string s) {
			errorStream.WriteLine(errMsgFormat, line, col, s);
			count++;
		}

		public virtual void SemErr (string s) {
			errorStream.WriteLine(s);
			count++;
		}

		public virtual void Warning (int line, int col, string s) {
			errorStream.WriteLine(errMsgFormat, line, col, s);
		}

		public virtual void Warning (string s) {
			errorStream.WriteLine(s);
		}
	} // Errors


	public class FatalError: Exception {
		public FatalError(string m): base(m) {}
	}
}
