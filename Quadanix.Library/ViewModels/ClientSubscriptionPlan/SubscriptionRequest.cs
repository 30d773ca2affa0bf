/*
 * Carries a purchase token and the device type it came from, coded as an int.
 */
namespace Quadanix.Library.ViewModels.ClientSubscriptionPlan;

public class SubscriptionRequest 
{
    public string? PurchaseToken {get;set;}
    public int DeviceType {get;set;} // Enums.DeviceType: 1 Android, 2 iOS
}
