/*
 * Stores an object graph in a file as BinaryFormatter output compressed with GZip. It loads the
 * graph back through a binder that admits only types reachable from an expected type. On failure
 * each direction shows a message box, logs the stack trace at Info level and returns false or null
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using Utilities.LogHelper;

namespace Utilities.SerializationHelper
{
    public class SerializationHelper
    {

        /// <summary>
        /// 对象存文件 压缩
        /// </summary>
        /// <param name="target"></param>
        /// <param name="filePath"></param>
        /// <param name="fileMode"></param>
        /// <returns></returns>
        public static bool Serialize(object target, string filePath, FileMode fileMode)
        {
            // A null target returns false before any file is touched. fileMode goes straight to
            // FileStream, so Create overwrites an existing file and CreateNew fails if one exists.
            if (target == null)
                return false;

            try
            {
                using (var stream = new MemoryStream())
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(stream, target);

                    byte[] bytes = stream.GetBuffer();
                    using (var fs = new FileStream(filePath, fileMode, FileAccess.Write))//directory out of exsite.
                    {
                        // The GZip stream must be disposed before the file stream so its final
                        // compressed block gets written. The nested usings close them in that
                        // order.
                        using (var gzf = new GZipStream(fs, CompressionMode.Compress))
                        {
                            gzf.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LogHelper.LogHelper.Info(ex.StackTrace);
                return false;
            }
            return true;

        }

        /// <summary>
        /// 文件还原对象 解压；只还原 type 及其字段所含的类型，文件里有其他类型时返回 null
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="type">文件应保存的对象类型</param>
        /// <returns></returns>
        public static object Deserialize(string filePath, Type type)
        {
            // Null comes back when the file is missing, when decompression or deserialization
            // fails, or when the data names a type the binder rejects.
            if (!File.Exists(filePath))
            {
                return null;
            }

            Byte[] bytes = System.IO.File.ReadAllBytes(filePath);
            if (bytes == null)
            {
                return null;
            }
            else
            {
                try
                {
                    using (var gzs = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                    {
                        using (MemoryStream originalStream = new MemoryStream())
                        {
                            // The data is decompressed in 4 KB chunks into memory. The stream is
                            // then rewound, because the formatter reads from the current position,
                            // which would otherwise be the end.
                            byte[] buffer = new byte[1024 * 4];
                            int length = 0;
                            while ((length = gzs.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                originalStream.Write(buffer, 0, length);
                            }

                            BinaryFormatter bf = new BinaryFormatter();
                            bf.Binder = new TypeGraphBinder(type);
                            originalStream.Position = 0;
                            return bf.Deserialize(originalStream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    LogHelper.LogHelper.Info(ex.StackTrace);
                    return null;
                }
            }
        }

        /// <summary>
        /// 只允许 type 及其可序列化字段（含基类、数组元素、泛型参数）所涉及的类型
        /// </summary>
        private class TypeGraphBinder : SerializationBinder
        {
            private readonly HashSet<Type> _types = new HashSet<Type>();

            public TypeGraphBinder(Type type)
            {
                Add(type);
            }

            /// <summary>
            /// Stores the type and then, recursively, the type of every field not marked
            /// [NonSerialized] along its base chain; DeclaredOnly at each level makes private base
            /// fields count. For class Foo { List&lt;Bar&gt; items; }, Add(Foo) stores Foo, then
            /// Add(List&lt;Bar&gt;) stores Bar and List&lt;&gt; and walks List&lt;Bar&gt;'s own
            /// fields.
            /// </summary>
            private void Add(Type type)
            {
                if (type.IsArray)
                {
                    Add(type.GetElementType());
                    return;
                }
                foreach (var argument in type.GetGenericArguments())
                {
                    Add(argument);
                }
                // 泛型按定义登记，如 Collection<T> 的字段声明为 IList<T>，实际保存的是 List<T>
                if (!_types.Add(type.IsGenericType ? type.GetGenericTypeDefinition() : type))
                {
                    // A false return from HashSet.Add means the type was already visited. This
                    // ends the recursion on cycles, such as a node type with a field of its own
                    // type.
                    return;
                }
                for (var t = type; t != null; t = t.BaseType)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsNotSerialized)
                        {
                            Add(field.FieldType);
                        }
                    }
                }
            }

            /// <summary>
            /// Mirrors Add. List&lt;Bar&gt; passes only if List&lt;&gt; and Bar are both stored,
            /// Bar[] passes if Bar does, and List&lt;Baz&gt; fails when Baz is absent.
            /// </summary>
            private bool Allowed(Type type)
            {
                if (type.IsArray)
                {
                    return Allowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    return _types.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(Allowed);
                }
                return _types.Contains(type);
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType returns null for a name it cannot resolve, and that case throws the
                // same SerializationException as a disallowed type.
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !Allowed(type))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }
        }
    }
}
