/*
 * A XAML markup extension that turns an enum type into an array of display strings. EnumType is
 * checked when it is set: a plain enum or a nullable enum is accepted, and any other type is
 * rejected. ProvideValue builds a new array on each call from the enum's values. Each entry is the
 * member's DescriptionAttribute text when it has one, and the member's name otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Markup;

namespace CodeStash.Addin.Extensions
{
    public class EnumExtension : MarkupExtension
    {
        private Type enumType;

        public EnumExtension()
        {
        }

        public EnumExtension(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType
        {
            get { return enumType; }
            set
            {
                if (enumType == value) return;

                // Nullable<T> is unwrapped first so that a nullable enum passes the IsEnum check;
                // assigning the same type again returns early without checking.
                Type underlyingType = Nullable.GetUnderlyingType(value) ?? value;

                if (!underlyingType.IsEnum)
                    throw new ArgumentException("Type must be for an enumeration");

                enumType = value;
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (enumType == null)
                throw new ArgumentNullException("The EnumType must be specified");

            Type actualEnumType = Nullable.GetUnderlyingType(enumType) ?? enumType;
            var values = new List<string>();

            // A nullable enum gets a leading null entry, so an empty choice comes before every
            // real value.
            if (actualEnumType != enumType)
                values.Add(null);

            foreach (object enumValue in Enum.GetValues(actualEnumType))
            {
                var enumName = enumValue.ToString();
                var fieldInfo = actualEnumType.GetField(enumName);
                var attribs = fieldInfo.GetCustomAttributes(typeof (DescriptionAttribute), false);
                // Only the first DescriptionAttribute is used; for members Low and High where only
                // High has Description("Very high"), the result is {"Low", "Very high"}.
                if (attribs != null && attribs.Length > 0) enumName = ((DescriptionAttribute) attribs[0]).Description;
                values.Add(enumName);
            }
            return values.ToArray();
        }
    }
}
