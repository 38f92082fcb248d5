// Stand-in for NVelocity: a parsed template that merges a context into a writer.
using System.Collections.Generic;
using System.IO;
using NVelocity.Context;
using NVelocity.Runtime.Parser;

namespace NVelocity
{
    public class Template
    {
        private readonly List<Node> _nodes;

        public string Name { get; }

        internal Template(string name, string text)
        {
            Name = name;
            _nodes = TemplateParser.Parse(text);
        }

        public void Merge(IContext context, TextWriter writer)
        {
            Node.RenderAll(_nodes, context, writer);
            writer.Flush();
        }
    }
}
