using System.Runtime.Serialization;
using Braletor.Goujianwu.Core.Entities.Misc;

namespace Braletor.Goujianwu.Core.Config
{
	/// <summary>
	/// Shared metadata read from JSON. The DataMember names are the keys, so a property can be
	/// renamed but a Name cannot.
	/// </summary>
	[DataContract]
	public class GlobalMeta
	{
		[DataMember(Name = "address")]
		public string Address { get; set; }

		[DataMember(Name = "email")]
		public string Email { get; set; }

		/// <summary>
		/// Web page of the enterprise space, a format string whose {0} names where it is opened
		/// from.
		/// </summary>
		[DataMember(Name = "enterpriseSpaceLink")]
		public string EnterpriseSpaceLink { get; set; }

		[DataMember(Name = "fax")]
		public string Fax { get; set; }

		[DataMember(Name = "gdp")]
		public string GdpAppName { get; set; }

		[DataMember(Name = "gdpBadVersions")]
		public string[] GdpBadVersions { get; set; }

		[DataMember(Name = "gdpUrl")]
		public string GdpSetupUrl { get; set; }

		[DataMember(Name = "homePage")]
		public string HomePage { get; set; }

		[DataMember(Name = "phone")]
		public string Phone { get; set; }

		/// <summary>
		/// The phone the enterprise pages give for the library's operators: the meta's phone.
		/// </summary>
		public string OperationPhone => Phone;

		[DataMember(Name = "qqGroup")]
		public string QQGroup { get; set; }

		[DataMember(Name = "qqLink")]
		public string QQLink { get; set; }

		[DataMember(Name = "wishListLink")]
		public string WishListLink { get; set; }

        /// <summary>
        /// Lines shown to the user as upload rules.
        /// </summary>
        [DataMember(Name = "uploadRegulations")]
        public TextLine[] UploadRegulations { get; set; }
	}
}
