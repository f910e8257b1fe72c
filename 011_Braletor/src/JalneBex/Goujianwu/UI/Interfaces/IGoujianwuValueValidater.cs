using System;

namespace Braletor.JalneBex.Goujianwu.UI.Interfaces
{
    /// <summary>
    /// 表示值验证。
    /// </summary>
    public interface IGoujianwuValueValidater
    {
        /// <summary>
        /// 验证值
        /// </summary>
        /// <param name="value">要验证的值</param>
        /// <returns>Validation result</returns>
        bool Validate(object value, Type type);
    }
}
