// Stand-in for Spring.NET (Spring.Core): the application context interface, reduced to the object lookup the program calls.
namespace Spring.Context
{
    public interface IApplicationContext
    {
        /// <summary>
        /// Returns the object defined under this id or name, built with its properties on first use.
        /// </summary>
        object GetObject(string name);
    }
}
