// Stand-in for NVelocity (template language): parses the syntax that RecordingAnalyzer's index.vm
// uses into render steps: text, ## comments, $name references with .Property and .Method(args)
// chains (arguments: "strings" or references), #set($x = expr), #foreach($x in expr),
// #if(expr)/#else/#end. A directive alone on its line takes its line break with it; a reference
// whose value is null renders as written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NVelocity.Context;

namespace NVelocity.Runtime
{
    internal class TemplateParser
    {
        private static readonly string[] DIRECTIVES = { "set", "foreach", "if", "else", "end" };

        private readonly string _s;
        private int _pos;

        private TemplateParser(string text)
        {
            _s = text;
        }

        public static List<Action<IContext, TextWriter>> Parse(string text)
        {
            var parser = new TemplateParser(text);
            List<Action<IContext, TextWriter>> steps = parser.ParseBlock(out string terminator);
            if (terminator != null)
            {
                throw parser.Error("#" + terminator + " without an open #if or #foreach");
            }
            return steps;
        }

        public static void Render(List<Action<IContext, TextWriter>> steps, IContext ctx, TextWriter writer)
        {
            foreach (Action<IContext, TextWriter> step in steps)
            {
                step(ctx, writer);
            }
        }

        /// <summary>
        /// Reads steps up to #else or #end (returned in terminator) or the end of the text (null).
        /// </summary>
        private List<Action<IContext, TextWriter>> ParseBlock(out string terminator)
        {
            var steps = new List<Action<IContext, TextWriter>>();
            var text = new StringBuilder();
            terminator = null;
            while (_pos < _s.Length && terminator == null)
            {
                int start = _pos;
                string directive = _s[_pos] == '#' ? DIRECTIVES.FirstOrDefault(d => At("#" + d) && !IsIdentifierChar(CharAt(_pos + 1 + d.Length))) : null;
                if (At("##"))
                {
                    int end = _s.IndexOf('\n', _pos);
                    _pos = end < 0 ? _s.Length : end + 1;
                }
                else if (directive != null)
                {
                    Flush(text, steps);
                    _pos += 1 + directive.Length;
                    if (directive == "else" || directive == "end")
                    {
                        SkipLineEnd(start);
                        terminator = directive;
                    }
                    else
                    {
                        steps.Add(ParseDirective(directive, start));
                    }
                }
                else if (_s[_pos] == '$' && char.IsLetter(CharAt(_pos + 1)))
                {
                    Flush(text, steps);
                    Func<IContext, object> reference = ParseReference();
                    string source = _s.Substring(start, _pos - start);
                    steps.Add((ctx, writer) =>
                    {
                        object value = reference(ctx);
                        writer.Write(value == null ? source : Convert.ToString(value, CultureInfo.InvariantCulture));
                    });
                }
                else
                {
                    text.Append(_s[_pos++]);
                }
            }
            Flush(text, steps);
            return steps;
        }

        /// <summary>
        /// #set, #foreach or #if, read from its opening parenthesis on, with its body.
        /// </summary>
        private Action<IContext, TextWriter> ParseDirective(string directive, int start)
        {
            string name = null;
            Expect('(');
            if (directive != "if")
            {
                Expect('$');
                name = ReadIdentifier();
                if (directive == "set")
                {
                    Expect('=');
                }
                else if (ReadIdentifier() != "in")
                {
                    throw Error("'in' expected");
                }
            }
            Func<IContext, object> expr = ParseExpression();
            Expect(')');
            SkipLineEnd(start);

            if (directive == "set")
            {
                return (ctx, writer) => ctx.Put(name, expr(ctx));
            }
            if (directive == "foreach")
            {
                List<Action<IContext, TextWriter>> body = ParseBody(false, out _);
                return (ctx, writer) =>
                {
                    foreach (object item in expr(ctx) as IEnumerable ?? new object[0])
                    {
                        ctx.Put(name, item);
                        Render(body, ctx, writer);
                    }
                };
            }
            List<Action<IContext, TextWriter>> then = ParseBody(true, out List<Action<IContext, TextWriter>> otherwise);
            return (ctx, writer) =>
            {
                // null and false are false, anything else is true.
                object value = expr(ctx);
                Render((value is bool ? (bool)value : value != null) ? then : otherwise, ctx, writer);
            };
        }

        private List<Action<IContext, TextWriter>> ParseBody(bool elseAllowed, out List<Action<IContext, TextWriter>> elseBody)
        {
            List<Action<IContext, TextWriter>> body = ParseBlock(out string terminator);
            elseBody = new List<Action<IContext, TextWriter>>();
            if (terminator == "else" && elseAllowed)
            {
                elseBody = ParseBlock(out terminator);
            }
            if (terminator != "end")
            {
                throw Error("#end expected");
            }
            return body;
        }

        /// <summary>
        /// A "string" or a reference.
        /// </summary>
        private Func<IContext, object> ParseExpression()
        {
            SkipSpace();
            if (CharAt(_pos) == '"')
            {
                int end = _s.IndexOf('"', _pos + 1);
                if (end < 0)
                {
                    throw Error("unterminated string");
                }
                string value = _s.Substring(_pos + 1, end - _pos - 1);
                _pos = end + 1;
                return ctx => value;
            }
            Expect('$');
            return ParseReference();
        }

        /// <summary>
        /// $name.Member.Method(args)...: a member is a public property, a method is found by name and
        /// argument count and types. A null anywhere in the chain gives null.
        /// </summary>
        private Func<IContext, object> ParseReference()
        {
            if (_s[_pos] == '$')
            {
                _pos++;
            }
            string root = ReadIdentifier();
            Func<IContext, object> reference = ctx => ctx.Get(root);
            while (CharAt(_pos) == '.' && char.IsLetter(CharAt(_pos + 1)))
            {
                _pos++;
                string member = ReadIdentifier();
                Func<IContext, object> target = reference;
                if (CharAt(_pos) != '(')
                {
                    reference = ctx =>
                    {
                        object value = target(ctx);
                        return value?.GetType().GetProperty(member)?.GetValue(value, null);
                    };
                    continue;
                }
                _pos++;
                var args = new List<Func<IContext, object>>();
                while (SkipSpace() != ')')
                {
                    args.Add(ParseExpression());
                    if (SkipSpace() == ',')
                    {
                        _pos++;
                    }
                }
                _pos++;
                reference = ctx => Invoke(target(ctx), member, args.Select(arg => arg(ctx)).ToArray());
            }
            return reference;
        }

        private static object Invoke(object target, string name, object[] args)
        {
            MethodInfo method = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length
                && m.GetParameters().Zip(args, (p, arg) => arg == null || p.ParameterType.IsInstanceOfType(arg)).All(fits => fits));
            return method?.Invoke(target, args);
        }

        private void SkipLineEnd(int start)
        {
            int end = _pos;
            while (CharAt(end) == ' ' || CharAt(end) == '\t' || CharAt(end) == '\r')
            {
                end++;
            }
            if ((start == 0 || _s[start - 1] == '\n') && (end == _s.Length || _s[end] == '\n'))
            {
                _pos = Math.Min(end + 1, _s.Length);
            }
        }

        private static void Flush(StringBuilder text, List<Action<IContext, TextWriter>> steps)
        {
            if (text.Length > 0)
            {
                string value = text.ToString();
                steps.Add((ctx, writer) => writer.Write(value));
                text.Clear();
            }
        }

        private string ReadIdentifier()
        {
            SkipSpace();
            int start = _pos;
            while (IsIdentifierChar(CharAt(_pos)))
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
            return char.IsLetterOrDigit(c) || c == '_';
        }

        private char CharAt(int p)
        {
            return p < _s.Length ? _s[p] : '\0';
        }

        private bool At(string token)
        {
            return string.CompareOrdinal(_s, _pos, token, 0, token.Length) == 0;
        }

        private char SkipSpace()
        {
            while (char.IsWhiteSpace(CharAt(_pos)))
            {
                _pos++;
            }
            return CharAt(_pos);
        }

        private bool Expect(char c)
        {
            if (SkipSpace() != c)
            {
                throw Error("'" + c + "' expected");
            }
            _pos++;
            return true;
        }

        private Exception Error(string message)
        {
            int line = 1 + _s.Take(_pos).Count(c => c == '\n');
            return new FormatException("Template error at line " + line + ": " + message);
        }
    }
}
