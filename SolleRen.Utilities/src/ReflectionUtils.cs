using System.Linq;

namespace SolleRen.Utilities
{
    public static partial class ReflectionUtils
    {
        /// <summary>
        /// Sets every public readable and writable property of target to the value it has on source
        /// (an object of the same class).
        /// </summary>
        public static void CloneObject(object target, object source)
        {
            foreach (var property in target.GetType().GetProperties().Where(x => x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0))
            {
                property.SetValue(target, property.GetValue(source));
            }
        }
    }
}
