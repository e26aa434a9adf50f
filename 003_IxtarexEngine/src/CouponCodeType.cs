namespace Ixtarex.Engine
{
	/// <summary>
	/// The kinds of coupon codes that the assets service redeems.
	/// </summary>
	public enum CouponCodeType
	{
		IRIS_COUPON,
	}
}
