/*
 * Entry point. It prepares and loads the log4net configuration, then takes the MAIN_APP object
 * from the Spring.NET context and hands it the command-line arguments. Any exception, including
 * one thrown while building the context, is logged instead of ending the process with an error.
 */
using System;
using System.Reflection;
using log4net;
using log4net.Config;
using RecordingAnalyzer.Core;
using Spring.Context;
using Spring.Context.Support;

namespace RecordingAnalyzer
{
    class Program
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static void Main(string[] args)
        {
            // Substitute custom variables in log4net.xml
            Log4NetConfigModifier.SubstituteVariables();
            // Configure logging
            XmlConfigurator.Configure();

            try
            {
                // Instantiate application as objects defined in application xml
                IApplicationContext ctx = ContextRegistry.GetContext();
                MainApp mainApp = (MainApp)ctx.GetObject("MAIN_APP");
                mainApp.Run(args);
            }
            catch (Exception e)
            {
                LOGGER.Error("Unhandled exception", e);
            }
        }
    }
}
