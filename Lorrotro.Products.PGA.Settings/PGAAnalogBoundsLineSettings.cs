/*
 * Holds a gradient and offset pair and lets a property grid show it as one line of text that can
 * be edited and parsed back. The TypeConverter attribute ties the class to its converter.
 * ConvertTo writes "Gradient: g, Offset: o" and ConvertFrom splits that same shape, so both
 * methods must keep one text format.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Lorrotro.Products.PGA.Settings
{
    public class PGAAnalogBoundsLineSettingsConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Other destination types or values go to the base converter, which also supplies the
            // expandable child properties.
            if ((destinationType == typeof(string)) && (value is PGAAnalogBoundsLineSettings))
            {
                PGAAnalogBoundsLineSettings ls = (PGAAnalogBoundsLineSettings)value;
                // The float values are formatted with the invariant culture, so a decimal comma
                // never adds a second comma and ConvertFrom can parse the text it produced.
                return "Gradient: " + ls.Gradient.ToString(CultureInfo.InvariantCulture) + ", Offset: " + ls.Offset.ToString(CultureInfo.InvariantCulture);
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
                    // The gradient is the text between the first colon and the first comma, and
                    // the offset runs from the next colon to the next comma or the end. The labels
                    // are never checked. Example: "Gradient: 1.5, Offset: 2" has its colon at 8
                    // and comma at 13, so first is " 1.5". The second colon is at 21 and no later
                    // comma exists, so second runs to length 24 and is " 2".
                    int colon = s.IndexOf(':');
                    int comma = s.IndexOf(',');
                    if (colon != -1 && comma != -1)
                    {
                        string first = s.Substring(colon + 1, comma - colon - 1);
                        colon = s.IndexOf(':', comma + 1);
                        comma = s.IndexOf(',', comma + 1);
                        if (comma == -1)
                            comma = s.Length;
                        string second = s.Substring(colon + 1, comma - colon - 1);
                        // The invariant culture is used whatever culture is passed in, matching
                        // ConvertTo, and float.Parse accepts the leading spaces left in first and
                        // second.
                        return new PGAAnalogBoundsLineSettings() 
                            {
                                Gradient = float.Parse(first, CultureInfo.InvariantCulture),
                                Offset = float.Parse(second, CultureInfo.InvariantCulture)
                        };
                    }
                }
                catch
                {
                    // Any failure while slicing or parsing becomes this ArgumentException quoting
                    // the input. Text lacking a colon or a comma never enters this path and
                    // reaches the base converter instead.
                    throw new ArgumentException("Can not convert '" + (string)value + "' to type PGAAnalogBoundsLineSettings");
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    [TypeConverter(typeof(PGAAnalogBoundsLineSettingsConverter))]
    public class PGAAnalogBoundsLineSettings
    {
        float _Gradient = 0.0f;
        float _Offset = 0.0f;

        public float Gradient
        {
            get { return _Gradient; }
            set { _Gradient = value; }
        }
        public float Offset
        {
            get { return _Offset; }
            set { _Offset = value; }
        }

        public PGAAnalogBoundsLineSettings()
        {

        }
    }
}
