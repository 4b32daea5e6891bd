/// <summary>
/// Empty subclass of the native ad base; it adds no members.
/// </summary>
public class FacebookNativeAd : AbstractNativeAd
{

}
