namespace Braletor.Goujianwu.Core.Interfaces
{
	public enum StringType
	{
		Mobile,
		MobileCaptcha,
		Numbers,

		/// <summary>
		/// Other names callers use.
		/// </summary>
		Code = MobileCaptcha,
		Number = Numbers
	}

    /// <summary>
    /// Checks text against one of the StringType formats.
    /// </summary>
    public interface IStringValidator
    {
        bool Validate(StringType type, string value);
    }
}
