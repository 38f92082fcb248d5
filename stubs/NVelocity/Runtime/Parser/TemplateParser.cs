// Stand-in for NVelocity (template language parser): reads text, $ref / $!ref / ${ref} with
// .Property and .Method(args) chains, ## and #* *# comments, #set($x = expr), #foreach($x in expr),
// #if/#elseif/#else/#end (also written #{else}, #{end}). Expressions: "strings" (with $refs), 'strings',
// integers, true/false/null, [lists], $refs, ( ), !, &&, ||, ==, !=, <, <=, >, >=.
// A directive alone on its line takes its line's indent and line break with it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace NVelocity.Runtime.Parser
{
    internal class TemplateParser
    {
        private static readonly string[] DIRECTIVES = { "foreach", "elseif", "else", "end", "if", "set" };

        private readonly string _s;
        private int _pos;
        private Expr _elseIfCondition;

        private TemplateParser(string text)
        {
            _s = text;
        }

        public static List<Node> Parse(string text)
        {
            var parser = new TemplateParser(text);
            string terminator;
            List<Node> nodes = parser.ParseBlock(out terminator);
            if (terminator != null)
            {
                throw parser.Error("#" + terminator + " without an open #if or #foreach");
            }
            return nodes;
        }

        /// <summary>
        /// Reads nodes up to #end, #else, #elseif (returned in terminator) or the end of the text (null).
        /// </summary>
        private List<Node> ParseBlock(out string terminator)
        {
            var nodes = new List<Node>();
            var text = new StringBuilder();
            while (_pos < _s.Length)
            {
                char c = _s[_pos];
                if (c == '#' && At("##"))
                {
                    int start = _pos;
                    while (_pos < _s.Length && _s[_pos] != '\n')
                    {
                        _pos++;
                    }
                    EndDirective(start, text, true);
                }
                else if (c == '#' && At("#*"))
                {
                    int start = _pos;
                    int end = _s.IndexOf("*#", _pos + 2, StringComparison.Ordinal);
                    _pos = end < 0 ? _s.Length : end + 2;
                    EndDirective(start, text, false);
                }
                else if (c == '#' && DirectiveAt() != null)
                {
                    int start = _pos;
                    string name = ReadDirectiveName();
                    switch (name)
                    {
                        case "end":
                        case "else":
                            EndDirective(start, text, false);
                            Flush(text, nodes);
                            terminator = name;
                            return nodes;
                        case "elseif":
                            _elseIfCondition = ParseParenExpr();
                            EndDirective(start, text, false);
                            Flush(text, nodes);
                            terminator = name;
                            return nodes;
                        case "set":
                            nodes.Add(ParseSet(start, text, nodes));
                            break;
                        case "foreach":
                            nodes.Add(ParseForeach(start, text, nodes));
                            break;
                        default:
                            nodes.Add(ParseIf(start, text, nodes));
                            break;
                    }
                }
                else if (c == '$' && RefAt(_pos))
                {
                    Flush(text, nodes);
                    nodes.Add(ParseRefNode());
                }
                else
                {
                    text.Append(c);
                    _pos++;
                }
            }
            Flush(text, nodes);
            terminator = null;
            return nodes;
        }

        private Node ParseSet(int start, StringBuilder text, List<Node> nodes)
        {
            SkipSpace();
            Expect('(');
            SkipSpace();
            Expect('$');
            string name = ReadIdentifier();
            SkipSpace();
            Expect('=');
            Expr value = ParseExpr();
            SkipSpace();
            Expect(')');
            EndDirective(start, text, false);
            Flush(text, nodes);
            return new SetNode(name, value);
        }

        private Node ParseForeach(int start, StringBuilder text, List<Node> nodes)
        {
            SkipSpace();
            Expect('(');
            SkipSpace();
            Expect('$');
            string var = ReadIdentifier();
            SkipSpace();
            if (ReadIdentifier() != "in")
            {
                throw Error("'in' expected in #foreach");
            }
            Expr source = ParseExpr();
            SkipSpace();
            Expect(')');
            EndDirective(start, text, false);
            Flush(text, nodes);
            string terminator;
            List<Node> body = ParseBlock(out terminator);
            if (terminator != "end")
            {
                throw Error("#foreach without #end");
            }
            return new ForeachNode(var, source, body);
        }

        private Node ParseIf(int start, StringBuilder text, List<Node> nodes)
        {
            Expr condition = ParseParenExpr();
            EndDirective(start, text, false);
            Flush(text, nodes);
            var branches = new List<KeyValuePair<Expr, List<Node>>>();
            List<Node> elseBody = null;
            while (true)
            {
                string terminator;
                List<Node> body = ParseBlock(out terminator);
                branches.Add(new KeyValuePair<Expr, List<Node>>(condition, body));
                if (terminator == "elseif")
                {
                    condition = _elseIfCondition;
                    continue;
                }
                if (terminator == "else")
                {
                    elseBody = ParseBlock(out terminator);
                }
                if (terminator != "end")
                {
                    throw Error("#if without #end");
                }
                return new IfNode(branches, elseBody);
            }
        }

        /// <summary>
        /// When the directive from start to the current position is alone on its line, drops the
        /// line's indent already read into text and the rest of the line with its line break.
        /// </summary>
        private void EndDirective(int start, StringBuilder text, bool keepsLineBreakOtherwise)
        {
            int before = start;
            while (before > 0 && (_s[before - 1] == ' ' || _s[before - 1] == '\t'))
            {
                before--;
            }
            int after = _pos;
            while (after < _s.Length && (_s[after] == ' ' || _s[after] == '\t' || _s[after] == '\r'))
            {
                after++;
            }
            bool aloneOnLine = (before == 0 || _s[before - 1] == '\n') && (after == _s.Length || _s[after] == '\n');
            if (aloneOnLine)
            {
                int indent = start - before;
                if (text.Length >= indent)
                {
                    text.Length -= indent;
                }
                _pos = after < _s.Length ? after + 1 : after;
            }
            else if (keepsLineBreakOtherwise && _pos < _s.Length)
            {
                // A ## comment after other text ends that line: its line break goes too.
                _pos++;
            }
        }

        private static void Flush(StringBuilder text, List<Node> nodes)
        {
            if (text.Length > 0)
            {
                nodes.Add(new TextNode(text.ToString()));
                text.Clear();
            }
        }

        private string DirectiveAt()
        {
            int p = _pos + 1;
            bool braced = p < _s.Length && _s[p] == '{';
            if (braced)
            {
                p++;
            }
            foreach (string name in DIRECTIVES)
            {
                if (string.CompareOrdinal(_s, p, name, 0, name.Length) != 0)
                {
                    continue;
                }
                int end = p + name.Length;
                if (braced ? (end < _s.Length && _s[end] == '}') : (end >= _s.Length || !IsIdentifierChar(_s[end])))
                {
                    return name;
                }
            }
            return null;
        }

        private string ReadDirectiveName()
        {
            string name = DirectiveAt();
            bool braced = _s[_pos + 1] == '{';
            _pos += 1 + name.Length + (braced ? 2 : 0);
            return name;
        }

        private bool RefAt(int p)
        {
            p++;
            if (p < _s.Length && _s[p] == '!')
            {
                p++;
            }
            if (p < _s.Length && _s[p] == '{')
            {
                p++;
            }
            return p < _s.Length && (char.IsLetter(_s[p]) || _s[p] == '_');
        }

        private Node ParseRefNode()
        {
            int start = _pos;
            _pos++;
            bool silent = false;
            if (_s[_pos] == '!')
            {
                silent = true;
                _pos++;
            }
            RefExpr reference = ParseRefBody();
            return new RefNode(reference, silent, _s.Substring(start, _pos - start));
        }

        /// <summary>
        /// Reads what follows '$' (and '!'): name, members, and the closing brace of ${...}.
        /// </summary>
        private RefExpr ParseRefBody()
        {
            bool braced = _s[_pos] == '{';
            if (braced)
            {
                _pos++;
            }
            string root = ReadIdentifier();
            var members = new List<RefExpr.Member>();
            while (_pos + 1 < _s.Length && _s[_pos] == '.' && (char.IsLetter(_s[_pos + 1]) || _s[_pos + 1] == '_'))
            {
                _pos++;
                var member = new RefExpr.Member { Name = ReadIdentifier() };
                if (_pos < _s.Length && _s[_pos] == '(')
                {
                    _pos++;
                    member.Args = ParseExprList(')');
                }
                members.Add(member);
            }
            if (braced)
            {
                Expect('}');
            }
            return new RefExpr(root, members);
        }

        private Expr ParseParenExpr()
        {
            SkipSpace();
            Expect('(');
            Expr expr = ParseExpr();
            SkipSpace();
            Expect(')');
            return expr;
        }

        /// <summary>
        /// Comma-separated expressions up to close, which is consumed.
        /// </summary>
        private List<Expr> ParseExprList(char close)
        {
            var items = new List<Expr>();
            SkipSpace();
            if (_pos < _s.Length && _s[_pos] == close)
            {
                _pos++;
                return items;
            }
            while (true)
            {
                items.Add(ParseExpr());
                SkipSpace();
                if (_pos < _s.Length && _s[_pos] == ',')
                {
                    _pos++;
                    continue;
                }
                Expect(close);
                return items;
            }
        }

        private Expr ParseExpr()
        {
            Expr left = ParseAnd();
            while (TryOperator("||"))
            {
                left = new BinaryExpr("||", left, ParseAnd());
            }
            return left;
        }

        private Expr ParseAnd()
        {
            Expr left = ParseComparison();
            while (TryOperator("&&"))
            {
                left = new BinaryExpr("&&", left, ParseComparison());
            }
            return left;
        }

        private Expr ParseComparison()
        {
            Expr left = ParseUnary();
            foreach (string op in new[] { "==", "!=", "<=", ">=", "<", ">" })
            {
                if (TryOperator(op))
                {
                    return new BinaryExpr(op, left, ParseUnary());
                }
            }
            return left;
        }

        private Expr ParseUnary()
        {
            SkipSpace();
            if (_pos < _s.Length && _s[_pos] == '!' && !At("!="))
            {
                _pos++;
                return new NotExpr(ParseUnary());
            }
            return ParsePrimary();
        }

        private Expr ParsePrimary()
        {
            SkipSpace();
            if (_pos >= _s.Length)
            {
                throw Error("expression expected");
            }
            char c = _s[_pos];
            if (c == '(')
            {
                _pos++;
                Expr inner = ParseExpr();
                SkipSpace();
                Expect(')');
                return inner;
            }
            if (c == '$')
            {
                _pos++;
                if (_s[_pos] == '!')
                {
                    _pos++;
                }
                return ParseRefBody();
            }
            if (c == '"' || c == '\'')
            {
                int end = _s.IndexOf(c, _pos + 1);
                if (end < 0)
                {
                    throw Error("unterminated string");
                }
                string str = _s.Substring(_pos + 1, end - _pos - 1);
                _pos = end + 1;
                return c == '"' && str.Contains("$") ? (Expr)new InterpolatedExpr(Parse(str)) : new LiteralExpr(str);
            }
            if (c == '[')
            {
                _pos++;
                return new ListExpr(ParseExprList(']'));
            }
            if (char.IsDigit(c) || (c == '-' && _pos + 1 < _s.Length && char.IsDigit(_s[_pos + 1])))
            {
                int start = _pos++;
                while (_pos < _s.Length && char.IsDigit(_s[_pos]))
                {
                    _pos++;
                }
                return new LiteralExpr(int.Parse(_s.Substring(start, _pos - start), CultureInfo.InvariantCulture));
            }
            string word = ReadIdentifier();
            switch (word)
            {
                case "true": return new LiteralExpr(true);
                case "false": return new LiteralExpr(false);
                case "null": return new LiteralExpr(null);
                default: throw Error("unexpected '" + word + "'");
            }
        }

        private bool TryOperator(string op)
        {
            SkipSpace();
            if (At(op))
            {
                _pos += op.Length;
                return true;
            }
            return false;
        }

        private string ReadIdentifier()
        {
            int start = _pos;
            while (_pos < _s.Length && IsIdentifierChar(_s[_pos]))
            {
                _pos++;
            }
            if (_pos == start)
            {
                throw Error("name expected");
            }
            return _s.Substring(start, _pos - start);
        }

        private static bool IsIdentifierChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '-';
        }

        private bool At(string token)
        {
            return string.CompareOrdinal(_s, _pos, token, 0, token.Length) == 0;
        }

        private void SkipSpace()
        {
            while (_pos < _s.Length && char.IsWhiteSpace(_s[_pos]))
            {
                _pos++;
            }
        }

        private void Expect(char c)
        {
            if (_pos >= _s.Length || _s[_pos] != c)
            {
                throw Error("'" + c + "' expected");
            }
            _pos++;
        }

        private Exception Error(string message)
        {
            int line = 1;
            for (int i = 0; i < _pos && i < _s.Length; i++)
            {
                if (_s[i] == '\n')
                {
                    line++;
                }
            }
            return new FormatException("Template error at line " + line + ": " + message);
        }
    }
}
