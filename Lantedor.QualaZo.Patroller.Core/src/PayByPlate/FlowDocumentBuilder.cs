using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Lantedor.QualaZo.Patroller.Core.PayByPlateService;

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    /// <summary>
    /// Builds WPF flow documents for permit check results; every public entry point hops onto
    /// Dispatcher first, because flow document elements are bound to the thread that creates them.
    /// </summary>
    public static class FlowDocumentBuilder
    {
        /// <summary>
        /// Must be set before any Build, AppendContent or ToFlowDocument call with a non-null
        /// string, otherwise the CheckAccess calls throw.
        /// </summary>
        public static Dispatcher Dispatcher { get; set; }

        /// <summary>
        /// Converts the result of the soap request to a flow document.
        /// </summary>
        public static FlowDocument Build(PlateDataSyncResult result)
        {
            if (!Dispatcher.CheckAccess())
            {
                // Re-enters the same overload on the dispatcher thread and blocks the caller until
                // the document is returned.
                return Dispatcher.BeginInvokeAndWait(() => Build(result));
            }

            return BuildInternal(result);
        }

        /// <summary>
        /// Turns a string into a flow document.
        /// </summary>
        public static FlowDocument Build(string content)
        {
            if (!Dispatcher.CheckAccess())
            {
                return Dispatcher.BeginInvokeAndWait(() => Build(content));
            }

            return content.ToFlowDocument();
        }

        /// <summary>
        /// Turns a string into a flow document and appends the result of the soap request.
        /// </summary>
        public static FlowDocument Build(string header, PlateDataSyncResult result)
        {
            if (!Dispatcher.CheckAccess())
            {
                return Dispatcher.BeginInvokeAndWait(() => Build(header, result));
            }

            var flowDoc = header.ToFlowDocument();

            // A null result yields just the header document, with no permit section.
            if (result != null)
            {
                flowDoc.AppendContent(BuildInternal(result));
            }

            return flowDoc;
        }

        /// <summary>
        /// Appends the extra content at the end of a flow document.
        /// </summary>
        public static void AppendContent(this FlowDocument source, FlowDocument extra)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvokeAndWait(() => AppendContent(source, extra));
                return;
            }

            // Blocks are copied to an array first because adding a block to source removes it from
            // extra, which would change the collection while it is being enumerated.
            var extraBlocks = new Block[extra.Blocks.Count];
            extra.Blocks.CopyTo(extraBlocks, 0);

            foreach (var block in extraBlocks)
            {
                source.Blocks.Add(block);
            }
        }

        /// <summary>
        /// Replaces the content of a flow document with the extra content.
        /// </summary>
        public static void ReplaceContent(this FlowDocument source, FlowDocument extra)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvokeAndWait(() => ReplaceContent(source, extra));
                return;
            }

            // Clear the content and append the new one.
            source.Blocks.Clear();
            // Clearing and appending both run on the dispatcher thread.
            source.AppendContent(extra);
        }

        /// <summary>
        /// Turns a string into a flow document.
        /// </summary>
        public static FlowDocument ToFlowDocument(this string value, bool isError = false)
        {
            // Null input gives a null document, so callers of Build(string) can receive null.
            if (value == null)
            {
                return null;
            }

            if (!Dispatcher.CheckAccess())
            {
                return Dispatcher.BeginInvokeAndWait(() => ToFlowDocument(value, isError));
            }

            var run = new Run(value);
            if (isError)
            {
                // Custom line-up to be more visible
                run.Foreground = new SolidColorBrush(Colors.Red);
                run.FontSize = 18;
            }

            var paragraph = new Paragraph(run)
            {
                TextAlignment = TextAlignment.Center
            };

            return new FlowDocument(paragraph);
        }

        #region Private methods

        private static FlowDocument BuildInternal(PlateDataSyncResult result)
        {
            // Zero permit results are shown the same way as an entity that could not be located.
            if (result.CouldNotLocateEntity || result.PermitSyncResults.Count == 0)
            {
                return PermitSyncResult.CouldNotFindPermit.GetDetails().ToFlowDocument();
            }
            if (result.PermitSyncResults.Count == 1)
            {
                return result.PermitSyncResults.Values.First().GetDetails().ToFlowDocument();
            }

            // Build the return of many result in a grouped by permit sync result (concat of the name of the permits).
            var flowDocument = new FlowDocument();
            // Groups permits by result in enum declaration order, so the section order follows the
            // enum and not the dictionary.
            foreach (PermitSyncResult possibleResult in Enum.GetValues(typeof(PermitSyncResult)))
            {
                var permitKeysHavingThisResult = result.PermitSyncResults.Where(kvp => kvp.Value == possibleResult).ToList();
                if (permitKeysHavingThisResult.Count > 0)
                {
                    // Create the header : X, Y, Z, N, M, K: 
                    // Show the first 2 entries.
                    // If more exist : (...)
                    var headerText = new System.Text.StringBuilder();
                    for (var i = 0; i < permitKeysHavingThisResult.Count; ++i)
                    {
                        // Only two permit names are listed; a third or later one is replaced by
                        // "(...) ". For example, permits A, B and C give "A, B, (...) : ".
                        if (i > 1)
                        {
                            headerText.Append("(...) ");
                            break;
                        }
                        var permitKeyError = permitKeysHavingThisResult[i];
                        headerText.Append(permitKeyError.Key.PermitName);

                        // Add a separator if it is not the end.
                        if (i != permitKeysHavingThisResult.Count - 1)
                        {
                            headerText.Append(", ");
                        }
                    }

                    headerText.Append(": ");
                    var paragraph = new Paragraph();
                    paragraph.Inlines.Add(new Bold(new Run(headerText.ToString())));
                    paragraph.Inlines.Add(new Run(possibleResult.GetDetails()));
                    flowDocument.Blocks.Add(paragraph);
                }
            }

            return flowDocument;
        }

        #endregion
    }
}
