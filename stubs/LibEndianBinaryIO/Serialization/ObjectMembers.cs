/*
 * Stand-in for the outside binary reader/writer library (see README.md): the members that
 * ReadObject and WriteObject walk, in declaration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace LibEndianBinaryIO.Serialization
{
    internal class ObjectMember
    {
        private readonly MemberInfo _member;

        public ObjectMember(MemberInfo member) => _member = member;

        public Type Type => (_member as FieldInfo)?.FieldType ?? ((PropertyInfo) _member).PropertyType;

        public T GetAttribute<T>() where T : Attribute => _member.GetCustomAttribute<T>();

        public object GetValue(object target) =>
            _member is FieldInfo field ? field.GetValue(target) : ((PropertyInfo) _member).GetValue(target);

        public void SetValue(object target, object value)
        {
            if (_member is FieldInfo field) field.SetValue(target, value);
            else ((PropertyInfo) _member).SetValue(target, value);
        }

        /// <summary>
        /// Public instance fields that are not read-only, and public properties that can be read
        /// and written, ordered as they are declared.
        /// </summary>
        public static IEnumerable<ObjectMember> Of(Type type)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            return type.GetFields(flags).Where(f => !f.IsInitOnly).Cast<MemberInfo>()
                .Concat(type.GetProperties(flags).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
                .OrderBy(m => m.MetadataToken)
                .Select(m => new ObjectMember(m));
        }
    }
}
