/*
 * Overrides Open to open urlAndroid through Application.OpenURL, skipping the call when that field
 * is null or empty.
 */
using UnityEngine;


namespace Ricimi
{
public class UrlMultiButton : UrlButton 
{
	public string urlUWP;
	public string urlAndroid;
	public string urlIOS;

	public override void Open()
	{
		string url = urlAndroid;

		if( string.IsNullOrEmpty(url) ) return;

		Application.OpenURL(url);
	}
}

}
