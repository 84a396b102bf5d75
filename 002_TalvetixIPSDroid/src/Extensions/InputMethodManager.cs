/*
 * Internal class with no members beyond an empty parameterless constructor.
 */
namespace Talvetix.IPS.Droid.Extensions
{
    class InputMethodManager
    {
        public InputMethodManager()
        {
        }
    }
}
