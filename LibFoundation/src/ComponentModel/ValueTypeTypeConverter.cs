/*
 * Expandable converter that lets a property grid edit value-type properties by rebuilding the
 * whole value from its sub-property values, or from the text the grid shows for it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace LibFoundation.ComponentModel
{
    public class ValueTypeTypeConverter : ExpandableObjectConverter
    {
        readonly Type _type;

        // The type descriptor hands in the type this converter is for. Mono's grid asks a child
        // row's context to rebuild its parent, so the context does not tell the type.
        public ValueTypeTypeConverter(Type type)
        {
            _type = type;
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) => true;

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            if(propertyValues == null) throw new ArgumentNullException("propertyValues");
            
            // Starts from a default instance of the converter's type. Keys that name no writable
            // property are skipped. A value that is not yet of the property's type (or the type a
            // nullable property holds) is converted, an enum by name or number through Enum.Parse
            // and anything else through Convert.ChangeType, which throws if it cannot.
            object instance = Activator.CreateInstance(_type);
            
            foreach (DictionaryEntry propertyValue in propertyValues)
            {
                PropertyInfo property = _type.GetProperty(propertyValue.Key.ToString());
                if (property != null && property.CanWrite)
                {
                    Type target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    object value = propertyValue.Value;
                    if (value != null && !target.IsInstanceOfType(value))
                        value = target.IsEnum ? Enum.Parse(target, value.ToString()) : Convert.ChangeType(value, target);
                    property.SetValue(instance, value, null);
                }
            }

            return instance;
        }

        // Mono's property grid shows a value, and the rows under it, as read-only unless its
        // converter takes a string.
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        /// <summary>
        /// Reads the form the value's ToString gives, such as "(1, 2, 3)": one part for each
        /// writable property, in declaration order. A wrong count or a part that is no number
        /// throws, and the grid refuses the text.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string text))
                return base.ConvertFrom(context, culture, value);

            PropertyInfo[] properties = _type.GetProperties()
                .Where(property => property.CanWrite && property.GetIndexParameters().Length == 0).ToArray();
            string[] parts = text.Trim().TrimStart('(').TrimEnd(')').Split(',');
            if (parts.Length != properties.Length)
                throw new FormatException($"Expected {properties.Length} values separated by commas.");

            Hashtable propertyValues = new Hashtable();
            for (int i = 0; i < parts.Length; i++)
                propertyValues[properties[i].Name] = parts[i].Trim();
            return CreateInstance(context, propertyValues);
        }
    }
}
