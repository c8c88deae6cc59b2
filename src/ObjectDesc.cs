/*
 * Exposes a runtime list of PropertyDesc entries through ICustomTypeDescriptor to component model
 * consumers such as a property grid. Values live in the descriptors themselves. The indexer,
 * GetPropertyValue and SetPropertyValue find a descriptor by exact name and pass null as the
 * component. GetProperties hands out the collection itself and ignores the attribute filter, while
 * the other members fall back to TypeDescriptor's reflection-based answers.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime;

namespace Ixvetra
{
    public class ObjectDesc : ICustomTypeDescriptor
    {
        public string Value { get; set; }
        
        public void AddProperty(PropertyDesc desc)
        {
            properties.Add(desc);
        }

        public void RemoveProperty(string name)
        {
            // Find with ignoreCase false matches the name exactly, and a missing name throws
            // instead of being ignored.
            PropertyDescriptor descriptor = properties.Find(name, false);
            if (descriptor != null)
            {
                properties.Remove(descriptor);
            }
            else
            {
                throw new Exception("Property is not found");
            }
        }

        public object this[string propertyName]
        {
            get { return GetPropertyValue(propertyName); }
            set { SetPropertyValue(propertyName, value); }
        }

        private object GetPropertyValue(string name)
        {
            PropertyDescriptor descriptor = properties.Find(name, false);
            if (descriptor != null)
            {
                // The component argument can be null because PropertyDesc keeps the value itself.
                return descriptor.GetValue(null);
            }
            else
            {
                throw new Exception("Property is not found");
            }
        }
        private void SetPropertyValue(string name, object value)
        {
            PropertyDescriptor descriptor = properties.Find(name, false);
            if (descriptor != null)
            {
                descriptor.SetValue(null, value);
            }
            else
            {
                throw new Exception("Property is not found");
            }
        }

        public TypeConverter GetConverter()
        {
            // Passing true for noCustomTypeDesc makes TypeDescriptor use plain reflection for this
            // object instead of calling back into this descriptor.
            return TypeDescriptor.GetConverter(this, true);
        }
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The same collection is returned for any filter, so callers see every added property.
            return properties;
        }
        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(new Attribute[0]);
        }
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Created empty and writable, so AddProperty and RemoveProperty can change it.
        /// </summary>
        PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);
    }
}
