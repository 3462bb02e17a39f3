// Stand-in for DevExpress.Utils.Svg.SvgImage: holds the bytes of an SVG document (from a stream,
// a file or a .resx byte array); no rendering.
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;

namespace DevExpress.Utils.Svg
{
    [Serializable]
    [TypeConverter(typeof(SvgImageConverter))]
    public class SvgImage
    {
        public SvgImage(Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                Data = ms.ToArray();
            }
        }

        public SvgImage(byte[] data) { Data = data; }

        public byte[] Data { get; }

        public static SvgImage FromFile(string path) => new SvgImage(File.ReadAllBytes(path));
    }

    /// <summary>Lets a .resx hold an SvgImage as a byte array.</summary>
    public class SvgImageConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(byte[]) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
            value is byte[] bytes ? new SvgImage(bytes) : base.ConvertFrom(context, culture, value);

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) =>
            destinationType == typeof(byte[]) || base.CanConvertTo(context, destinationType);

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) =>
            destinationType == typeof(byte[]) && value is SvgImage img ? img.Data : base.ConvertTo(context, culture, value, destinationType);
    }
}
