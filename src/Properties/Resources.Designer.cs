namespace NapsterScrobbler.Properties
{
    /// <summary>
    /// Strongly typed access to Properties/Resources.resx: the status images of the status strip.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("NapsterScrobbler.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap error
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("error"); }
        }

        internal static System.Drawing.Bitmap pause
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("pause"); }
        }

        internal static System.Drawing.Bitmap play
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("play"); }
        }

        internal static System.Drawing.Bitmap stop
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("stop"); }
        }
    }
}
