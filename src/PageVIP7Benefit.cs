/// <summary>
/// VIP 7 discount popup. Only its image address is kept: the login reply stores it (ImgURL).
/// </summary>
public class PageVIP7Benefit : PageTiny
{
	public static string ImgURL = string.Empty;
}
