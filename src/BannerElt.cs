/*
 * Shows a banner image. On click, a link containing "://" opens externally, and any other link is
 * passed with the banner contents to the notice page, if one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerElt : MonoBehaviour
{
	public RawImage img;
	JBannerInfo infoBanner;

	public void SetInfo( JBannerInfo infoBan ){
		img.texture = infoBan.img;
		infoBanner = infoBan;
	}

	public void OnClick(){
        if(infoBanner.link.Contains("://") == true)
        {
            Application.OpenURL(infoBanner.link);
        }
        else
        {
            if(PageNotice.obj != null)
            {
                PageNotice.obj.ShowNoticeContents(infoBanner.link,
                    infoBanner.contents, string.Empty, string.Empty);
            }
        }
	}
}
