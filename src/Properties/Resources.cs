using System.Drawing;

namespace MessageManager.Properties
{
    /// <summary>
    /// The program's images, embedded in the assembly.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The close image of the reminder popup.
        /// </summary>
        internal static Bitmap quit
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("MessageManager.Properties.quit.png")); }
        }
    }
}
