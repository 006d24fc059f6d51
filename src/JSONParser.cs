/*
 * Parses JSON with JavaScriptSerializer and wraps every object in a DynamicObject, so callers read
 * replies as reply.error.code without declaring types.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web.Script.Serialization;

namespace CloudAuthentication
{
    /// <summary>
    /// JSON解析
    /// </summary>
    public static class JSONParser
    {
        private static readonly JavaScriptSerializer serializer = new JavaScriptSerializer();

        /// <summary>
        /// 将JSON文本解析为动态对象：按名称取成员，不存在的成员为null，ToString()返回JSON文本
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static dynamic Dynamic(string json)
        {
            return Wrap(serializer.DeserializeObject(json));
        }

        private static object Wrap(object value)
        {
            Dictionary<string, object> members = value as Dictionary<string, object>;
            if (members != null)
            {
                return new DynamicJson(members);
            }
            object[] items = value as object[];
            // Arrays are wrapped item by item; strings, numbers, booleans and null pass unchanged.
            // E.g. {"a":[1,{"b":2}]} gives a two-item array whose second item is a DynamicJson, so
            // .a[1].b is 2.
            return items == null ? value : items.Select(Wrap).ToArray();
        }

        private class DynamicJson : DynamicObject
        {
            private readonly Dictionary<string, object> members;

            public DynamicJson(Dictionary<string, object> members)
            {
                this.members = members;
            }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                // Returning true even when the key is missing gives null instead of a
                // RuntimeBinderException, which the callers' null checks rely on.
                members.TryGetValue(binder.Name, out result);
                result = Wrap(result);
                return true;
            }

            public override string ToString()
            {
                return serializer.Serialize(members);
            }
        }
    }
}
