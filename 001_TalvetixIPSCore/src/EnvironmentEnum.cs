/*
 * Deployment environments; Development is zero and so is the default.
 */
namespace Talvetix.IPS.Core
{
    public enum EnvironmentEnum
    {
        Development = 0,
        QA = 1,
        Production = 2
    }
}
