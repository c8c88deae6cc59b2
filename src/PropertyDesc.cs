/*
 * A PropertyDescriptor that holds its value itself instead of reading it from a component, so
 * every component argument is ignored. It is read-only when its attributes include a
 * ReadOnlyAttribute, and it never offers a reset or reports a value to serialize.
 */
using System;
using System.ComponentModel;

namespace Ixvetra
{
    public class PropertyDesc : PropertyDescriptor
    {
        Type _type;
        object _value;
        object _initValue;
        
        public PropertyDesc(string name, Type type, Attribute[] attrs) : base(name, attrs)
        {
            _type = type;
            _initValue = null;
        }
        
        public PropertyDesc(string name, Type type, object value, Attribute[] attrs) : base(name, attrs)
        {
            _type = type;
            _value = value;
            _initValue = value;
        }
        
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(PropertyDesc);
            }
        }

        public override object GetValue(object component)
        {
            return _value;
        }
        
        public override bool IsReadOnly
        {
            get
            {
                // Only the attribute's type is checked, not its IsReadOnly flag.
                return Array.Exists(AttributeArray, delegate(Attribute attr) { return attr is ReadOnlyAttribute; });
            }
        }

        public override Type PropertyType
        {
            get
            {
                return _type;
            }
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            _value = value;
        }

        public override bool ShouldSerializeValue(object component)
        {
            // A property grid therefore never shows these values in bold as changed ones.
            return false;
        }
    }
}
