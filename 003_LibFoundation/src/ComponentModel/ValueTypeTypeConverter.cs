/*
 * Expandable converter that lets a property grid edit value-type properties by rebuilding the
 * whole value from its sub-property values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace LibFoundation.ComponentModel
{
    public class ValueTypeTypeConverter : ExpandableObjectConverter
    {
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) => true;

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            if(propertyValues == null) throw new ArgumentNullException("propertyValues");
            
            // Starts from a default instance of the property's type. Keys that name no writable
            // property are skipped, and Convert.ChangeType throws if a value cannot be converted
            // to the property's type.
            object instance = Activator.CreateInstance(context.PropertyDescriptor.PropertyType);
            
            foreach (DictionaryEntry propertyValue in propertyValues)
            {
                PropertyInfo property = context.PropertyDescriptor.PropertyType.GetProperty(propertyValue.Key.ToString());
                if (property != null && property.CanWrite)
                    property.SetValue(instance, Convert.ChangeType(propertyValue.Value, property.PropertyType), null);
            }

            return instance;
        }
    }
}
