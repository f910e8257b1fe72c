/*
 * Maps a property type to a text value converter for input fields and caches each result per type
 * in one shared instance. A lookup first returns any cached entry. Otherwise it picks a converter
 * for string, int, double, long or float, stores it and returns it, so later calls for the same
 * type reuse the same converter object.
 */
namespace Braletor.Goujianwu.UI.Entities
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Windows.Data;

    using Braletor.Goujianwu.UI.Converters.TextConverter;
    using Braletor.Goujianwu.UI.Interfaces;

    /// <summary>
    /// The goujianwu default input converter factory.
    /// </summary>
    internal class GoujianwuDefaultInputConverterFactory : IGoujianwuConverterFactory
    {
        /// <summary>
        /// 属性名为 Factory
        /// </summary>
        internal static GoujianwuDefaultInputConverterFactory Factory { get; } = new GoujianwuDefaultInputConverterFactory();

        /// <summary>
        /// Gets the converters.
        /// </summary>
        private IDictionary<Type, IValueConverter> Converters { get; } = new ConcurrentDictionary<Type, IValueConverter>();

        /// <summary>
        /// 获取类型转换器
        /// </summary>
        /// <param name="type">Name of the property type.</param>
        /// <returns>The converter applied.</returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public IValueConverter GetConverter(Type type)
        {
            // 如果之前已经转换过
            if (this.Converters.ContainsKey(type))
            {
                // A cached entry can be null, because string is stored with no converter, so every
                // later call for string returns null here.
                return this.Converters[type];
            }

            IValueConverter result;
            // String input needs no conversion, so null is both returned and cached for it.
            if (typeof(string) == type)
            {
                // 空格式转换器
                result = null;
            }
            else if (typeof(int) == type)
            {
                // 整数文字转换器
                result = new Int32StringConverter();
            }
            else if (typeof(double) == type)
            {
                // 浮点数文字转换器
                result = new DoubleStringConverter();
            }
            else if (typeof(long) == type)
            {
                // 长整数文字转换器
                result = new Int64StringConverter();
            }
            else if (typeof(float) == type)
            {
                // 单精度浮点数文字转换器
                result = new FloatStringConverter();
            }
            else
            {
                // Any other type, including nullable numbers such as int?, is rejected and nothing
                // is cached, so the same request throws again each time.
                throw new NotSupportedException();
            }

            // 将其添加进字典，下次使用时，直接从字典取
            this.Converters.Add(type, result);
            return result;
        }
    }
}
