using System.Threading;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.Windows.Data.Application;
using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Common.Application
{
    /// <summary>
    /// Derived classes supply Icon, Logo and Title. The legal text and the version label come from
    /// localized resources.
    /// </summary>
    public abstract class QualaZoApplicationData : ApplicationData
    {
        public override abstract ImageSource Icon { get; }
        public override abstract ImageSource Logo { get; }
        public override string Copyright
        {
            get
            {
                //Thread.CurrentThread.CurrentUICulture is thread static and thus must be explicitly set as explained by Microsoft here: http://msdn.microsoft.com/en-us/library/system.threading.thread.currentculture(v=vs.110).aspx
                if (Thread.CurrentThread.CurrentUICulture.Name != LanguageHelper.CurrentCulture.Name)
                    Thread.CurrentThread.CurrentUICulture = LanguageHelper.CurrentCulture;
                // The culture check runs before the resource is read, because it must match
                // LanguageHelper.CurrentCulture on whichever thread asks. Otherwise the text could
                // come back in the thread's default language.
                return Language.STE_ABOUT_LEGAL_INFO;
            }
        }
        public override abstract string Title { get; }
        public override string ShortTitle
        {
            // Falls back to the full title unless a subclass overrides it.
            get { return Title; }
        }
        public override string VersionString
        {
            get
            {
                //Thread.CurrentThread.CurrentUICulture is thread static and thus must be explicitly set as explained by Microsoft here: http://msdn.microsoft.com/en-us/library/system.threading.thread.currentculture(v=vs.110).aspx
                if (Thread.CurrentThread.CurrentUICulture.Name != LanguageHelper.CurrentCulture.Name)
                    Thread.CurrentThread.CurrentUICulture = LanguageHelper.CurrentCulture;
                return Language.STE_LABEL_VERSION;
            }
        }
    }
}
