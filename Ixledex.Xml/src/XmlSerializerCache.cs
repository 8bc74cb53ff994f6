/*
 * Reuses one XmlSerializer per type and known-types list, building it on first request and storing
 * it under a string key; every lookup and insert runs under a lock on the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Ixledex.Xml
{

    public static class XmlSerializerCache//XmlSerializer创建非常慢
    {
        private static readonly IDictionary<string, XmlSerializer> serializers = new Dictionary<string, XmlSerializer>();

        private static string GetSerializerKey(Type objType, Type[] knownTypes)
        {
            // For type Ns.Foo with known types Ns.Bar and Ns.Baz, the key is "Ns.FooNs.BarNs.Baz";
            // order counts, and null or empty known types both give just the type name.
            var result = objType.FullName;
            if (knownTypes != null)
                result = knownTypes.Aggregate(result, (current, knownType) => current + knownType.FullName);

            return result;
        }

        public static XmlSerializer GetSerializer(Type objType, Type[] knownTypes)
        {
            // Creation happens inside the lock, so two callers cannot both Add the same key.
            lock (serializers)
            {
                var key = GetSerializerKey(objType, knownTypes);

                if (!serializers.TryGetValue(key, out var serializer))
                {
                    serializer = new XmlSerializer(objType, knownTypes);//声明该类的类型以能够序列化或反序列化。我们可以通过调用 Serialize 方法将对象序列化为 XML 文档，也可以通过调用 Deserialize 方法将 XML 文档反序列化为对象。XmlSerializer 可将对象的公共属性和域序列化为 XML 元素或属性。
                    serializers.Add(key, serializer);
                }

                return serializer;
            }
        }
    }
}
