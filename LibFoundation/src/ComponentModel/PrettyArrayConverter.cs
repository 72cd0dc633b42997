/*
 * Array converter whose text form is always empty, so a property grid shows no summary beside the
 * expandable elements.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace LibFoundation.ComponentModel
{
    public class PrettyArrayConverter : ArrayConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destType) => "";
    }
}
