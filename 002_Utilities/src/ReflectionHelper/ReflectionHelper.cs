/*
 * Extension methods that read, write or call non-public instance members by name on any object,
 * looking them up on its runtime type.
 */
using System.Reflection;

namespace Utilities.ReflectionHelper
{
    public static class ReflectionHelper
    { 
        /// <summary>
        /// Private fields declared by a base class are not found through the runtime type. An
        /// unknown name makes GetField return null, so the call throws NullReferenceException, and
        /// a wrong T throws InvalidCastException.
        /// </summary>
        public static T GetPrivateField<T, L>(this L instance, string fieldname)
        {
            BindingFlags flag = BindingFlags.NonPublic | BindingFlags.Instance;
            return (T)instance.GetType().GetField(fieldname, flag).GetValue(instance);
        }
        public static T GetPrivateProperty<T, L>(this L instance, string propertyname)
        {
            BindingFlags flag = BindingFlags.NonPublic | BindingFlags.Instance;
            return (T)instance.GetType().GetProperty(propertyname, flag).GetValue(instance, null);
        }
        /// <summary>
        /// A struct instance is boxed before SetValue, so the write lands on a copy and the
        /// caller's variable keeps its old value.
        /// </summary>
        public static void SetPrivateField<L>(this L instance, string fieldname, object value)
        {
            BindingFlags flag = BindingFlags.NonPublic | BindingFlags.Instance;
            instance.GetType().GetField(fieldname, flag).SetValue(instance, value);
        }
        public static void SetPrivateProperty<L>(this L instance, string propertyname, object value)
        {
            BindingFlags flag = BindingFlags.NonPublic | BindingFlags.Instance;
            instance.GetType().GetProperty(propertyname, flag).SetValue(instance, value, null);
        }

        /// <summary>
        /// 调用非公共方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="L"></typeparam>
        /// <param name="instance"></param>
        /// <param name="name"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static T CallPrivateMethod<T, L>(this L instance, string name, params object[] param)
        {
            BindingFlags flag = BindingFlags.NonPublic | BindingFlags.Instance;
            // GetMethod throws AmbiguousMatchException when the name is overloaded. Exceptions
            // thrown by the called method arrive wrapped in TargetInvocationException.
            return (T)instance.GetType().GetMethod(name, flag).Invoke(instance, param);
        }
    }
}
