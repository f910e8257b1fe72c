namespace Braletor.Goujianwu.Services.Exceptions
{
	/// <summary>
	/// 提供生成异常的能力
	/// </summary>
	abstract class ExceptionGenerator
	{
		/// <summary>
		/// 禁止直接实例化
		/// </summary>
		protected ExceptionGenerator()
		{ }
	}
}
