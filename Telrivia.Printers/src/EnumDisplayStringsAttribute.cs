using System;
using System.Reflection;

namespace Telrivia.Printers
{
    /// <summary>
    /// 列挙値の表示文字列を、リソースクラスの文字列プロパティで指定する。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class EnumDisplayStringsAttribute : Attribute
    {
        private readonly Type mResourceType;
        private readonly string mResourceName;

        /// <param name="resourceType">文字列を持つリソースクラス</param>
        /// <param name="resourceName">リソースクラスの静的プロパティ名</param>
        public EnumDisplayStringsAttribute(Type resourceType, string resourceName)
        {
            mResourceType = resourceType;
            mResourceName = resourceName;
        }

        /// <summary>文字列を持つリソースクラス</summary>
        public Type ResourceType
        {
            get { return mResourceType; }
        }

        /// <summary>リソースクラスの静的プロパティ名</summary>
        public string ResourceName
        {
            get { return mResourceName; }
        }

        /// <summary>
        /// 列挙値の表示文字列を取得する。属性がなければ列挙値の名前を返す。
        /// </summary>
        public static string GetDisplayString(Enum value)
        {
            string name = value.ToString();
            // A value with no single named field has no matching field, such as a combination of
            // flags or an undefined number. The plain ToString text is then returned.
            FieldInfo field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
            EnumDisplayStringsAttribute attribute = (field == null) ? null :
                (EnumDisplayStringsAttribute)GetCustomAttribute(field, typeof(EnumDisplayStringsAttribute));
            if (attribute == null)
            {
                return name;
            }

            // ResourceName must name a static string property of ResourceType. It may be public or
            // non-public, and no instance is needed because the target passed to GetValue is null.
            PropertyInfo property = attribute.ResourceType.GetProperty(attribute.ResourceName,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            // The property value is read on every call, so resource strings that change with the
            // current culture are picked up each time.
            return (string)property.GetValue(null, null);
        }
    }
}
