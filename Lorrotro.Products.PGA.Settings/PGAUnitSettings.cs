/*
 * Describes one measurement unit: its domain, a gradient and an offset for a linear scale, and a
 * label. PGASettings builds its UnitDetails table from these through the constructor. GetCalUnits
 * computes (input minus Offset) / Gradient from a row, so Gradient must not be zero.
 */
using Lorrotro.Products.PGA;

namespace Lorrotro.Products.PGA.Settings
{
    public class PGAUnitSettings
    {
        public PGAUnitSettings(PGADomainType Domain, float Gradient, float Offset, string Label)
        {
            _Domain = Domain;
            _Gradient = Gradient;
            _Offset = Offset;
            _Label = Label;

        }

        PGADomainType _Domain;
        public PGADomainType Domain
        {
            get { return _Domain; }
            set { _Domain = value; }
        }
        float _Gradient;
        public float Gradient
        {
            get { return _Gradient; }
            set { _Gradient = value; }
        }
        float _Offset;
        public float Offset
        {
            get { return _Offset; }
            set { _Offset = value; }
        }
        string _Label;
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
    }
}
