// Stand-in for NVelocity: a parsed template that merges a context into a writer.
using System;
using System.Collections.Generic;
using System.IO;
using NVelocity.Context;
using NVelocity.Runtime;

namespace NVelocity
{
    public class Template
    {
        private readonly List<Action<IContext, TextWriter>> _steps;

        internal Template(string text)
        {
            _steps = TemplateParser.Parse(text);
        }

        public void Merge(IContext context, TextWriter writer)
        {
            TemplateParser.Render(_steps, context, writer);
            writer.Flush();
        }
    }
}
