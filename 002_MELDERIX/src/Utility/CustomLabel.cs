using Xamarin.Forms;

namespace MELDERIX.Utility
{
    /// <summary>
    /// An empty Label subclass; it adds no members of its own.
    /// </summary>
    public class CustomLabel : Label
    {
        public CustomLabel()
        {
        }
    }
}
