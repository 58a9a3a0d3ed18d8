/*
 * Android store handler that adds nothing, so it keeps every IAPHandlerBase default.
 */
namespace IAP {
	public class IAPHandlerAndroid : IAPHandlerBase {

	}
}
