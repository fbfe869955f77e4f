/*
 * An empty settings class whose only member is a parameterless constructor.
 */
using Lorrotro.Products.PGA;



namespace Lorrotro.Products.PGA.Settings
{
    public class PGAAnalogIdealLineSettings
    {
        #region cTor

        public PGAAnalogIdealLineSettings()
        {
        }
        #endregion
    }
}
