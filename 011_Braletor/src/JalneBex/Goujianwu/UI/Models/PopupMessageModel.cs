/*
 * Each instance gets a new GUID string Id and its local CreateTime at construction, both fixed.
 * Timeout starts at 3000 unless set.
 */
using System;

namespace Braletor.JalneBex.Goujianwu.UI.Models
{
	public class PopupMessageModel
	{
		public PopupMessageModel()
		{
			Id = Guid.NewGuid().ToString();
			CreateTime = DateTime.Now;
		}
		public string Id { get; }
		public string Message { get; set; }
		public bool Show { get; set; }
		public MessageType Type { get; set; }
		public int Timeout { get; set; } = 3000;
		public DateTime CreateTime { get; }
	}
}
