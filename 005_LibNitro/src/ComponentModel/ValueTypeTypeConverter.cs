using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace LibNitro.ComponentModel {
	public class ValueTypeTypeConverter : ExpandableObjectConverter {
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }
		
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues) {
            if(propertyValues == null) {
                throw new ArgumentNullException("propertyValues");
            }
			var ReturnValue = Activator.CreateInstance(context.PropertyDescriptor.PropertyType);
			PropertyInfo Property;
			foreach(DictionaryEntry Pair in propertyValues) {
				Property = context.PropertyDescriptor.PropertyType.GetProperty(Pair.Key.ToString());
				if(Property != null && Property.CanWrite) {
					Property.SetValue(ReturnValue, Convert.ChangeType(Pair.Value, Property.PropertyType), null);
				}
			}
			return ReturnValue;
		}
	}
}
