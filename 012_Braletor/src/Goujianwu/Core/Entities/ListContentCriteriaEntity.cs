/*
 * Holds the filters and paging settings for listing content: category, parent, keyword, parametric
 * flag, version, Page and PageCapacity.
 */
using System;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Entities
{
	public class ListContentCriteriaEntity
	{
		public EntityId CategoryId { get; set; }

		public bool IsParametric { get; set; }

		public string Keyword { get; set; }

		public int Page { get; set; }

		public int PageCapacity { get; set; }

		public EntityId ParentId { get; set; }

		public string Version { get; set; }
	}
}
