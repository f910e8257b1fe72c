/*
 * Wraps an operation outcome as a Result value with an optional reason, and the generic subclass
 * adds a data payload. CreateByBoolean maps true to Success and false to Failure. SetTime stamps
 * the request time and returns the same instance, so calls can be chained.
 */
using System;

namespace Braletor.Goujianwu.Tools.Basic
{
	public class ResultWrapper
	{
		public ResultWrapper(Result result) : this(result, null)
		{
		}

		public ResultWrapper(Result result, string reason)
		{
			Result = result;
			Reason = reason;
		}

		public static ResultWrapper CreateByBoolean(bool result, string reason = "")
		{
			return new ResultWrapper(result ? Result.Success : Result.Failure, reason);
		}

		public static ResultWrapper<TData> CreateByBoolean<TData>(bool result, TData data, string reason = "") =>
			ResultWrapper<TData>.CreateByBoolean(result, data, reason);

		public string Reason { get; }

		public DateTime RequestTime { get; protected set; }

		public int RequestSequence { get; set; }

		/// <summary>
		/// Ok compares against Success, so any alias of Success in Result, such as OK or Equal,
		/// also reads as true.
		/// </summary>
		public bool Ok() => Result == Result.Success;

		/// <summary>
		/// Other name callers use for Ok.
		/// </summary>
		public bool Success() => Ok();

		public Result Result { get; }

		public ResultWrapper SetTime(DateTime time)
		{
			RequestTime = time;

			return this;
		}
	}

	public class ResultWrapper<TData> : ResultWrapper
	{
		public ResultWrapper(Result result, TData data) : this(result, data, null)
		{
		}

		public ResultWrapper(Result result, TData data, string reason) : base(result, reason)
		{
			Data = data;
		}

		public TData Data { get; }

		public static ResultWrapper<TData> CreateByBoolean(bool result, TData data = default, string reason = "")
		{
			return new ResultWrapper<TData>(result ? Result.Success : Result.Failure, data, reason);
		}

		/// <summary>
		/// Hides the base SetTime so a chained call keeps the generic type and Data stays
		/// reachable.
		/// </summary>
		public new ResultWrapper<TData> SetTime(DateTime time)
		{
			RequestTime = time;

			return this;
		}
	}
}
