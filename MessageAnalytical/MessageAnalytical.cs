/*
 * Converts message models to byte arrays and back with one shared BinaryFormatter. The static
 * constructor attaches MessageBinder, so each Analytical call resolves type names only through it.
 * The binder accepts a type only if it comes from the model's assembly or from mscorlib's System,
 * System.Collections or System.Collections.Generic namespaces.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace MessageAnalytical
{
    public class MessageAnalytical
    {
        //二进制化工具
        static BinaryFormatter bf;

        static MessageAnalytical()
        {
            bf = new BinaryFormatter();
            bf.Binder = new MessageBinder();
        }

        //字节数组 -> MessageModel
        public static MessageModel.MessageModel Analytical(byte[] msg)
        {
            using (MemoryStream rms = new MemoryStream())
            {
                // Writing leaves the position at the end, so it is reset to 0; otherwise
                // Deserialize starts at end of stream and fails.
                rms.Write(msg, 0, msg.Length);
                rms.Position = 0;
                // If the root object is another allowed type, "as" returns null instead of
                // throwing.
                return bf.Deserialize(rms) as MessageModel.MessageModel;
            }
        }

        //MessageModel -> 字节数组
        public static byte[] DeAnalytical(MessageModel.MessageModel model)
        {
            using (MemoryStream wms = new MemoryStream())
            {
                bf.Serialize(wms, model);
                return wms.ToArray();
            }

        }

        //只允许消息模型程序集中的类型和 mscorlib 中的基础类型
        sealed class MessageBinder : SerializationBinder
        {
            /// <summary>
            /// Only the simple name is kept, so version, culture and key token never take part in
            /// the check.
            /// </summary>
            static readonly string modelAssembly = typeof(MessageModel.MessageModel).Assembly.GetName().Name;

            public override Type BindToType(string assemblyName, string typeName)
            {
                string name = new AssemblyName(assemblyName).Name;
                if (name != modelAssembly && name != "mscorlib")
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                // With throwOnError true, a name that cannot be resolved throws rather than
                // returning null.
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                if (!IsAllowed(type))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by element type, so int[][] recurses twice down to int.
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                // For a closed generic such as List<MessageModel>, every argument must pass and
                // then List`1 itself is checked.
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                        {
                            return false;
                        }
                    }
                    type = type.GetGenericTypeDefinition();
                }
                string asm = type.Assembly.GetName().Name;
                if (asm == modelAssembly)
                {
                    return true;
                }
                if (asm != "mscorlib")
                {
                    return false;
                }
                // Delegates sit in the System namespace, so they must be rejected before the
                // namespace test.
                if (typeof(Delegate).IsAssignableFrom(type) || type.FullName == "System.DelegateSerializationHolder")
                {
                    return false;
                }
                string ns = type.Namespace;
                return ns == "System" || ns == "System.Collections" || ns == "System.Collections.Generic";
            }
        }
    }
}
