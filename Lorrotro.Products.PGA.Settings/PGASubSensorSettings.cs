/*
 * Pairs a DataLinkEnum_t with a sub-sensor index byte. Its converter shows the pair in a property
 * grid as "DataLink: name, Index: n" and parses that text back. The TypeConverter attribute ties
 * the class to the converter, and ConvertTo and ConvertFrom must keep the same comma-separated
 * shape.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Lorrotro.Products.PGA.Settings
{
    public class PGASubSensorSettingsConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value is PGASubSensorSettings))
            {
                PGASubSensorSettings p = (PGASubSensorSettings)value;
                // String concatenation writes the enum member name and the index as digits, which
                // Enum.Parse and Byte.Parse in ConvertFrom read back.
                return "DataLink: " + p.DataLink + ", Index: " + p.SubSensorIndex;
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
                    // The enum name is the text between the first colon and the first comma, and
                    // the index is the text after the next colon up to the next comma or the end.
                    // Example: "DataLink: DL_TYPE_ANALOG, Index: 1" gives " DL_TYPE_ANALOG" and "
                    // 1".
                    if (colon != -1 && comma != -1)
                    {
                        string first = s.Substring(colon + 1, comma - colon - 1);
                        colon = s.IndexOf(':', comma + 1);
                        comma = s.IndexOf(',', comma + 1);
                        if (comma == -1)
                            comma = s.Length;
                        string second = s.Substring(colon + 1, comma - colon - 1);
                        // This Enum.Parse overload is case-sensitive, and Byte.Parse rejects
                        // anything above 255. Either failure becomes the ArgumentException below.
                        return new PGASubSensorSettings() 
                            {
                                DataLink = (DataLinkEnum_t)Enum.Parse(typeof(DataLinkEnum_t), first),
                                SubSensorIndex = Byte.Parse(second)
                        };
                    }
                }
                catch
                {
                    // Replaces the original exception with one quoting the input text.
                    throw new ArgumentException("Can not convert '" + (string)value + "' to type PGASubSensorSettings");
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
    [TypeConverter(typeof(PGASubSensorSettingsConverter))]
    public class PGASubSensorSettings
    {
        DataLinkEnum_t _DataLink;
        public DataLinkEnum_t DataLink
        {
            get { return _DataLink; }
            set { _DataLink = value; }
        }

        byte _SubSensorIndex;
        public byte SubSensorIndex
        {
            get { return _SubSensorIndex; }
            set { _SubSensorIndex = value; }
        }
    }
}
