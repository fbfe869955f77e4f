/*
 * Holds the calibration and replacement timespans for one sensor type, both starting at 0, plus a
 * static stability table. PGASettings keeps one of these per PGASensorType. GetPPMStability
 * indexes the four-entry table by the type's integer value, so only values 0 to 3 are valid.
 */
using Lorrotro.Products.PGA;

namespace Lorrotro.Products.PGA.Settings
{
    public class PGATypeSettings
    {
        uint _ReplaceTimespan = 0;
        uint _CalibTimespan = 0;

        static float[] Stabilities = {1000f,
                                        1000f,
                                        10f,
										10f};

        public uint ReplaceTimespan
        {
            get { return _ReplaceTimespan; }
            set { _ReplaceTimespan = value; }
        }

        public uint CalibTimespan
        {
            get { return _CalibTimespan; }
            set { _CalibTimespan = value; }
        }

        public static float GetPPMStability(PGASensorType eType)
        {
            return Stabilities[(int)eType];
        }

   }
}
