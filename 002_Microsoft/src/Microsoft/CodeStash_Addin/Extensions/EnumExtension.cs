/*
 * A XAML markup extension that turns an enum type into an array of display strings, for example as
 * the items of a list. The type may be a nullable enum. Setting the type validates its underlying
 * enum. ProvideValue uses each value's DescriptionAttribute text when one is present, otherwise
 * the value's name, and puts a leading null entry first for nullable types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace Microsoft.CodeStash_Addin.Extensions
{
    public class EnumExtension : MarkupExtension
    {
        Type enumType;
        #region Constructor

        public EnumExtension()
        { }

        public EnumExtension(Type enumType)
        {
            this.EnumType = enumType;

        }

        #endregion

        #region Properties

        public Type EnumType
        {
            get { return enumType; }
            set
            {
                if (this.enumType == value) return;

                // Unwraps Nullable<T> so that nullable enums pass the check, while the original,
                // possibly nullable type is what gets stored.
                Type enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (!enumType.IsEnum)
                    throw new ArgumentException("Type must be for an enumeration");

                this.enumType = value;
            }
        }

        #endregion

        /// <summary>
        /// Provides the value for the markup extension.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (this.enumType == null)
                throw new ArgumentNullException("The EnumType must be specified");

            Type enumType = Nullable.GetUnderlyingType(this.enumType) ?? this.enumType;

            List<string> name = new List<string>();

            // A nullable type gets a null entry first so the list can offer "no value"; e.g. a
            // nullable enum with members A and B yields [null, "A", "B"].
            if (enumType != this.enumType)
                name.Add(null);

            foreach (object enumValue in Enum.GetValues(enumType))
            {
                string displayLabel = enumValue.ToString();
                FieldInfo fi = enumType.GetField(displayLabel);
                object[] attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

                // Only the first DescriptionAttribute is used; a member without one keeps its own
                // name as its label.
                if (attributes != null && attributes.Length > 0)
                    displayLabel = ((DescriptionAttribute)attributes[0]).Description;

                name.Add(displayLabel);
            }

            return name.ToArray();
        }
    }
}
