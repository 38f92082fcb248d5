// Stand-in for NVelocity (NVelocity.Context): the variables a template merge reads and #set/#foreach write.
namespace NVelocity.Context
{
    public interface IContext
    {
        void Put(string key, object value);

        object Get(string key);
    }
}
