/*
 * Lets a property grid rebuild a value of the edited property's type from its sub-property values:
 * it creates a new instance and sets each named, writable property, converting values where
 * needed.
 */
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
			// Kept as an object, so a struct stays boxed and each SetValue changes this same box.
			var ReturnValue = Activator.CreateInstance(context.PropertyDescriptor.PropertyType);
			PropertyInfo Property;
			foreach(DictionaryEntry Pair in propertyValues) {
				Property = context.PropertyDescriptor.PropertyType.GetProperty(Pair.Key.ToString());
				if(Property != null && Property.CanWrite) {
					var Target = Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType;
					var Value = Pair.Value;
					// Nullable targets convert to their underlying type; enums parse the value's
					// text, and others use Convert.ChangeType, so "5" becomes 5 for an int.
					if(Value != null && !Target.IsInstanceOfType(Value)) {
						Value = Target.IsEnum ? Enum.Parse(Target, Value.ToString()) : Convert.ChangeType(Value, Target);
					}
					Property.SetValue(ReturnValue, Value, null);
				}
			}
			return ReturnValue;
		}
	}
}
