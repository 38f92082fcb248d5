namespace Lantedor.QualaZo.Tools
{
   using System;
   using System.Windows.Controls;
   using Lantedor.Themes;

   /// <summary>
   /// Implementation of the Application object.
   /// </summary>
   public class App : System.Windows.Application
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="App"/> class.
      /// </summary>
      public App()
      {
         AppearanceManager.Initialize(null);
      }

      /// <summary>
      /// InitializeComponent
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.17.0")]
      public void InitializeComponent()
      {
         this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
      }

      /// <summary>
      /// Application Entry Point.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.17.0")]
      [System.STAThreadAttribute()]
      public static void Main()
      {
         App app = new App();
         app.InitializeComponent();
         app.Run();
      }
   }
}
