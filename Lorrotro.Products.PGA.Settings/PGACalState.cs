/*
 * Holds two flags for a calibration point, EnabledOnDevice and Fixed. Its converter shows them in
 * a property grid as "OnDevice: True, Fixed: False" and parses that text back. ConvertTo and
 * ConvertFrom share one comma-separated shape, so a change to the labels or order in one needs the
 * same change in the other.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Lorrotro.Products.PGA.Settings
{
    public class PGACalStateConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value is PGACalState))
            {
                PGACalState state = (PGACalState)value;
                // bool.ToString gives "True" or "False", and Boolean.Parse in ConvertFrom reads
                // these back whatever their case and surrounding spaces.
                return "OnDevice: " + state.EnabledOnDevice.ToString() + ", Fixed: " + state.Fixed.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                try
                {
                    string s = (string)value;
                    int colon = s.IndexOf(':');
                    int comma = s.IndexOf(',');
                    // The first flag is the text between the first colon and the first comma, and
                    // the second runs from the next colon to the next comma or the end. Example:
                    // "OnDevice: True, Fixed: False" yields " True" and " False". Text without
                    // both a colon and a comma goes to the base converter.
                    if (colon != -1 && comma != -1)
                    {
                        string first = s.Substring(colon + 1, comma - colon - 1);
                        colon = s.IndexOf(':', comma + 1);
                        comma = s.IndexOf(',', comma + 1);
                        if (comma == -1)
                            comma = s.Length;
                        string second = s.Substring(colon + 1, comma - colon - 1);
                        return new PGACalState()
                            {
                                EnabledOnDevice = Boolean.Parse(first),
                                Fixed = Boolean.Parse(second)
                        };
                    }
                }
                catch
                {
                    // Any parse error, including a word other than True or False, surfaces as this
                    // ArgumentException with the offending text.
                    throw new ArgumentException("Can not convert '" + (string)value + "' to type PGACalState");
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// The attribute makes designers and property grids use PGACalStateConverter for this type.
    /// </summary>
    [TypeConverter(typeof(PGACalStateConverter))]
    public class PGACalState
    {
        bool _EnabledOnDevice = false;
        public bool EnabledOnDevice
        {
            get { return _EnabledOnDevice; }
            set { _EnabledOnDevice = value; }
        }

        bool _Fixed = false;
        public bool Fixed
        {
            get { return _Fixed; }
            set { _Fixed = value; }
        }
    }
}
