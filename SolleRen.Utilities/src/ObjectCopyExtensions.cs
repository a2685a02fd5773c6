using System.Reflection;

namespace SolleRen.Utilities
{
    public static class ObjectCopyExtensions
    {
        /// <summary>
        /// Copies the values of the public fields and read-write properties of TBase from source to
        /// target, an object of a derived class; the members the derived class adds are left as
        /// they are.
        /// </summary>
        public static void CopyBaseClassValuesToDerivedClass<TBase, TDerived>(this TBase source, TDerived target)
            where TDerived : TBase
        {
            foreach (PropertyInfo property in typeof(TBase).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, property.GetValue(source));
                }
            }

            foreach (FieldInfo field in typeof(TBase).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsInitOnly)
                {
                    field.SetValue(target, field.GetValue(source));
                }
            }
        }
    }
}
