using System;
using Braletor.RalreNix.Interfaces;

namespace Braletor.RalreNix.Entities
{
	public abstract class RevitTask: IRevitTask
	{
		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="RevitTask" /> class.
		/// </summary>
		protected RevitTask()
		{
			// Local time, fixed at construction. The property is get-only, so it never changes
			// afterwards.
			CreateTime = DateTime.Now;
		}

		#endregion

		#region Properties

		/// <summary>
		///     创建日期时间
		/// </summary>
		/// <value>The create time.</value>
		public DateTime CreateTime { get; }

		#endregion
	}
}
