/// <summary>
/// Empty iOS purchase hooks; GetPayType always returns an empty string.
/// </summary>
class MallIOSHelper
{
	
	public static void init()
    	{
    	}
	
	public static void release()
    {
    }

	public static void buy (GoodsInfo info)
	{
	}

	public static string GetPayType ()
	{
		return string.Empty;
	}
	
}
