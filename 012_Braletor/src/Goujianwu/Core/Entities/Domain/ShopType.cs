namespace Braletor.Goujianwu.Core.Entities.Domain
{
	/// <summary>
	/// The numeric values 0 to 4 are fixed for each shop type.
	/// </summary>
	public enum ShopType
	{
		/// <summary>
		/// 软件供应商
		/// </summary>
		SoftwareProvider = 0,

		/// <summary>
		/// 设备厂商
		/// </summary>
		EquipmentProvider = 1,

		/// <summary>
		/// 官方资源
		/// </summary>
		Official = 2,

		/// <summary>
		/// 系统标准
		/// </summary>
		System = 3,

		/// <summary>
		/// 多品牌店铺
		/// </summary>
		MultiBrands = 4
	}
}
