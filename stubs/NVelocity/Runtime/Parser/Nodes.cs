// Stand-in for NVelocity (template language runtime): the parsed pieces of a template and how
// they render: text, $references with property/method chains, #set, #foreach, #if/#elseif/#else.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using NVelocity.Context;

namespace NVelocity.Runtime.Parser
{
    internal abstract class Node
    {
        public abstract void Render(IContext ctx, TextWriter writer);

        public static void RenderAll(IEnumerable<Node> nodes, IContext ctx, TextWriter writer)
        {
            foreach (Node node in nodes)
            {
                node.Render(ctx, writer);
            }
        }

        public static string ToText(object value)
        {
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }
    }

    internal class TextNode : Node
    {
        private readonly string _text;

        public TextNode(string text) { _text = text; }

        public override void Render(IContext ctx, TextWriter writer) { writer.Write(_text); }
    }

    /// <summary>
    /// A null value renders as the reference's own source text, or as nothing for $!ref.
    /// </summary>
    internal class RefNode : Node
    {
        private readonly RefExpr _ref;
        private readonly bool _silent;
        private readonly string _source;

        public RefNode(RefExpr reference, bool silent, string source)
        {
            _ref = reference;
            _silent = silent;
            _source = source;
        }

        public override void Render(IContext ctx, TextWriter writer)
        {
            object value = _ref.Eval(ctx);
            if (value != null)
            {
                writer.Write(ToText(value));
            }
            else if (!_silent)
            {
                writer.Write(_source);
            }
        }
    }

    internal class SetNode : Node
    {
        private readonly string _name;
        private readonly Expr _value;

        public SetNode(string name, Expr value) { _name = name; _value = value; }

        public override void Render(IContext ctx, TextWriter writer) { ctx.Put(_name, _value.Eval(ctx)); }
    }

    /// <summary>
    /// Sets the loop variable and $velocityCount (from 1) for each item; both get their old values back afterwards.
    /// </summary>
    internal class ForeachNode : Node
    {
        private const string COUNT_VAR = "velocityCount";
        private readonly string _var;
        private readonly Expr _source;
        private readonly List<Node> _body;

        public ForeachNode(string var, Expr source, List<Node> body) { _var = var; _source = source; _body = body; }

        public override void Render(IContext ctx, TextWriter writer)
        {
            var items = _source.Eval(ctx) as IEnumerable;
            if (items == null || items is string)
            {
                return;
            }
            object oldVar = ctx.Get(_var);
            object oldCount = ctx.Get(COUNT_VAR);
            int count = 0;
            foreach (object item in items)
            {
                ctx.Put(_var, item);
                ctx.Put(COUNT_VAR, ++count);
                RenderAll(_body, ctx, writer);
            }
            ctx.Put(_var, oldVar);
            ctx.Put(COUNT_VAR, oldCount);
        }
    }

    internal class IfNode : Node
    {
        private readonly List<KeyValuePair<Expr, List<Node>>> _branches;
        private readonly List<Node> _else;

        public IfNode(List<KeyValuePair<Expr, List<Node>>> branches, List<Node> elseBody) { _branches = branches; _else = elseBody; }

        public override void Render(IContext ctx, TextWriter writer)
        {
            foreach (var branch in _branches)
            {
                if (Expr.IsTrue(branch.Key.Eval(ctx)))
                {
                    RenderAll(branch.Value, ctx, writer);
                    return;
                }
            }
            if (_else != null)
            {
                RenderAll(_else, ctx, writer);
            }
        }
    }

    internal abstract class Expr
    {
        public abstract object Eval(IContext ctx);

        /// <summary>
        /// null and false are false, anything else is true.
        /// </summary>
        public static bool IsTrue(object value)
        {
            return value is bool ? (bool)value : value != null;
        }

        public static bool IsNumber(object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal;
        }
    }

    internal class LiteralExpr : Expr
    {
        private readonly object _value;

        public LiteralExpr(object value) { _value = value; }

        public override object Eval(IContext ctx) { return _value; }
    }

    /// <summary>
    /// A double-quoted string holding $references: rendered as a small template.
    /// </summary>
    internal class InterpolatedExpr : Expr
    {
        private readonly List<Node> _nodes;

        public InterpolatedExpr(List<Node> nodes) { _nodes = nodes; }

        public override object Eval(IContext ctx)
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            Node.RenderAll(_nodes, ctx, sw);
            return sw.ToString();
        }
    }

    internal class ListExpr : Expr
    {
        private readonly List<Expr> _items;

        public ListExpr(List<Expr> items) { _items = items; }

        public override object Eval(IContext ctx) { return new ArrayList(_items.Select(i => i.Eval(ctx)).ToList()); }
    }

    internal class NotExpr : Expr
    {
        private readonly Expr _operand;

        public NotExpr(Expr operand) { _operand = operand; }

        public override object Eval(IContext ctx) { return !IsTrue(_operand.Eval(ctx)); }
    }

    internal class BinaryExpr : Expr
    {
        private readonly string _op;
        private readonly Expr _left;
        private readonly Expr _right;

        public BinaryExpr(string op, Expr left, Expr right) { _op = op; _left = left; _right = right; }

        public override object Eval(IContext ctx)
        {
            switch (_op)
            {
                case "&&":
                    return IsTrue(_left.Eval(ctx)) && IsTrue(_right.Eval(ctx));
                case "||":
                    return IsTrue(_left.Eval(ctx)) || IsTrue(_right.Eval(ctx));
            }
            object l = _left.Eval(ctx);
            object r = _right.Eval(ctx);
            switch (_op)
            {
                case "==":
                    return AreEqual(l, r);
                case "!=":
                    return !AreEqual(l, r);
            }
            if (l == null || r == null)
            {
                return false;
            }
            int cmp = IsNumber(l) && IsNumber(r)
                ? Convert.ToDouble(l, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(r, CultureInfo.InvariantCulture))
                : string.CompareOrdinal(Node.ToText(l), Node.ToText(r));
            switch (_op)
            {
                case "<": return cmp < 0;
                case "<=": return cmp <= 0;
                case ">": return cmp > 0;
                default: return cmp >= 0;
            }
        }

        private static bool AreEqual(object l, object r)
        {
            if (l == null || r == null)
            {
                return l == r;
            }
            if (IsNumber(l) && IsNumber(r))
            {
                return Convert.ToDouble(l, CultureInfo.InvariantCulture) == Convert.ToDouble(r, CultureInfo.InvariantCulture);
            }
            return l.Equals(r) || Node.ToText(l) == Node.ToText(r);
        }
    }

    /// <summary>
    /// $name.Member.Method(args)...: a member is a public property (any letter case), else a key of
    /// a dictionary; a method is matched by name (any letter case), argument count and argument
    /// types, instance or static. A null anywhere in the chain gives null.
    /// </summary>
    internal class RefExpr : Expr
    {
        internal class Member
        {
            public string Name;
            public List<Expr> Args;
        }

        private const BindingFlags PROPERTY_FLAGS = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
        private const BindingFlags METHOD_FLAGS = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        private readonly string _root;
        private readonly List<Member> _members;

        public RefExpr(string root, List<Member> members) { _root = root; _members = members; }

        public override object Eval(IContext ctx)
        {
            object value = ctx.Get(_root);
            foreach (Member member in _members)
            {
                if (value == null)
                {
                    return null;
                }
                value = member.Args == null ? GetMember(value, member.Name) : Invoke(value, member.Name, member.Args.Select(a => a.Eval(ctx)).ToArray());
            }
            return value;
        }

        private static object GetMember(object target, string name)
        {
            PropertyInfo prop = target.GetType().GetProperty(name, PROPERTY_FLAGS);
            if (prop != null && prop.GetIndexParameters().Length == 0)
            {
                return prop.GetValue(target, null);
            }
            var dict = target as IDictionary;
            if (dict != null && dict.Contains(name))
            {
                return dict[name];
            }
            return null;
        }

        private static object Invoke(object target, string name, object[] args)
        {
            foreach (MethodInfo method in target.GetType().GetMethods(METHOD_FLAGS))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (!method.Name.Equals(name, StringComparison.OrdinalIgnoreCase) || parameters.Length != args.Length)
                {
                    continue;
                }
                object[] converted;
                if (TryConvertArgs(parameters, args, out converted))
                {
                    return method.Invoke(method.IsStatic ? null : target, converted);
                }
            }
            return null;
        }

        private static bool TryConvertArgs(ParameterInfo[] parameters, object[] args, out object[] converted)
        {
            converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                object arg = args[i];
                if (arg == null)
                {
                    if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                    {
                        return false;
                    }
                }
                else if (!type.IsInstanceOfType(arg))
                {
                    if (!(IsNumber(arg) && (type.IsPrimitive || type == typeof(decimal))))
                    {
                        return false;
                    }
                    arg = Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
                }
                converted[i] = arg;
            }
            return true;
        }
    }
}
