/*
 * Holds the device-wide alarm latching and muting flags. Its converter shows them in a property
 * grid as "Latching: True, Muting: False" and parses that text back. The TypeConverter attribute
 * ties the class to the converter, and the two converter methods must agree on one
 * comma-separated, label-colon-value shape.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Lorrotro.Products.PGA.Settings 
{
    public class PGAGlobalAlarmSettingsConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value is PGAGlobalAlarmSettings))
            {
                PGAGlobalAlarmSettings settings = (PGAGlobalAlarmSettings)value;
                // Each flag is written with bool.ToString, giving True or False, and Boolean.Parse
                // in ConvertFrom accepts these whatever their case and surrounding spaces.
                return "Latching: " + settings.AlarmLatchingEnabled.ToString() + ", Muting: " + settings.AlarmMutingEnabled.ToString();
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
                    // The first colon and first comma bracket the latching value, and the next
                    // colon and the next comma, or the end of the text, bracket the muting value.
                    // Example: "Latching: False, Muting: True" gives " False" and " True". The
                    // labels are not checked, so any prefix before each colon works.
                    if (colon != -1 && comma != -1)
                    {
                        string first = s.Substring(colon + 1, comma - colon - 1);
                        colon = s.IndexOf(':', comma + 1);
                        comma = s.IndexOf(',', comma + 1);
                        if (comma == -1)
                            comma = s.Length;
                        string second = s.Substring(colon + 1, comma - colon - 1);
                        return new PGAGlobalAlarmSettings() 
                            {
                                AlarmLatchingEnabled = Boolean.Parse(first), 
                                AlarmMutingEnabled = Boolean.Parse(second)
                        };
                    }
                }
                catch
                {
                    // Any failure while slicing or parsing becomes this ArgumentException quoting
                    // the input. Text without a colon or a comma skips the parse and reaches the
                    // base converter instead.
                    throw new ArgumentException("Can not convert '" + (string)value + "' to type PGAGlobalAlarmSettings");
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
    [TypeConverter(typeof(PGAGlobalAlarmSettingsConverter))]
    public class PGAGlobalAlarmSettings
    {
        bool _AlarmLatchingEnabled = false;
        public bool AlarmLatchingEnabled
        {
            get { return _AlarmLatchingEnabled; }
            set { _AlarmLatchingEnabled = value; }
        }

        bool _AlarmMutingEnabled = false;
        public bool AlarmMutingEnabled
        {
            get { return _AlarmMutingEnabled; }
            set { _AlarmMutingEnabled = value; }
        }
    }
}
