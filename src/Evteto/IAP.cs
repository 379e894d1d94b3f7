/*
 * Static lookup tables for the shop: four costume icon names, eight item icon names, and eight
 * refill values, the same count as the item icons.
 */
namespace Evteto
{
	public class IAP
	{
		public IAP(){}
		
		public static string[] s_iapCostumeIcon = new string[]
		{
			"shop_char00_chuck",
			"shop_char01_lindy",
			"shop_char02_superchuck",
			"shop_char03_superlindy",		
		};				
		
		public static string[] s_iapItemIcon = new string[]
		{
			"shop_item00_magnet",
			"shop_item01_crystaleye",
			"shop_item02_shield",
			"shop_item03_greenfingers",
			"shop_item04_ironskull",
			"shop_item05_projection",
			"shop_item06_timerextend",
			"shop_item07_bugbomb"					
		};
		
		public static uint[] s_iapShopRefill = new uint[]
		{
			15,
			5,
			10,
			20,
			5,
			10,
			5,
			5
		};
	}
}
