/*
 * Names three deployment environments; Production has the value zero, so it is also the type's
 * default.
 */
namespace Lantedor.QualaZo.CurbSense.Enumerations
{
    public enum DeploymentEnvironment
    {
        Production,
        Qa,
        Dev
    }
}
