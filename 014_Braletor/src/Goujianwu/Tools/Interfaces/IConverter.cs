/*
 * Two-way conversion: Convert maps a source to a target, and ConvertBack reverses it.
 */
using System;

namespace Braletor.Goujianwu.Tools.Interfaces
{
	/// <summary>
	///     定义转换器的行为。
	/// </summary>
	public interface IConverter<TSource, TTarget>
	{
		TTarget Convert(TSource source);

		TSource ConvertBack(TTarget target);
	}
}
