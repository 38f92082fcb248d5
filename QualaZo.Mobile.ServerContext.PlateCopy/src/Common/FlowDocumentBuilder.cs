/*
 * Creates and merges WPF FlowDocuments on one shared dispatcher thread, so each document belongs
 * to the thread that displays it. Each method checks the static Dispatcher and, when called from
 * another thread, runs itself again there through BeginInvokeAndWait. Dispatcher must therefore be
 * set before any call; InformationPopupManager sets it when it starts.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace QualaZo.Mobile.ServerContext.Common
{
    public static class FlowDocumentBuilder
    {
        /// <summary>
        /// Shared by all callers; the dispatcher of the most recently started popup manager
        /// replaces any earlier one.
        /// </summary>
        public static Dispatcher Dispatcher { get; set; }

        public static void AppendContent(this FlowDocument source, FlowDocument extra)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvokeAndWait(() => source.AppendContent(extra));
                return;
            }

            var blocks = new Block[extra.Blocks.Count];
            // The blocks are copied first because adding a block to source takes it out of extra,
            // which would change the collection during the loop.
            extra.Blocks.CopyTo(blocks, 0);

            foreach (var block in blocks)
            {
                source.Blocks.Add(block);
            }
        }

        public static FlowDocument Build(string content)
        {
            if (!Dispatcher.CheckAccess())
            {
                return Dispatcher.BeginInvokeAndWait(() => Build(content));
            }

            return content.ToFlowDocument();
        }

        public static void ReplaceContent(this FlowDocument source, FlowDocument extra)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvokeAndWait(() => source.ReplaceContent(extra));
                return;
            }

            source.Blocks.Clear();
            source.AppendContent(extra);
        }

        public static FlowDocument ToFlowDocument(this string value, bool isError = false)
        {
            // null returns null without touching the dispatcher.
            if (value == null)
                return null;

            if (!Dispatcher.CheckAccess())
            {
                return Dispatcher.BeginInvokeAndWait(() => value.ToFlowDocument(isError));
            }

            var runner = new Run(value);

            // Error text is shown red at size 18. All text is centred.
            if (isError)
            {
                runner.Foreground = new SolidColorBrush(Colors.Red);
                runner.FontSize = 18;
            }

            return new FlowDocument(new Paragraph(runner) { TextAlignment = TextAlignment.Center });
        }
    }
}
