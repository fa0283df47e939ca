/*
 * Opens url through Application.OpenURL when Open is called, and does nothing if it is null or
 * empty.
 */
using UnityEngine;


namespace Ricimi
{
public class UrlButton : MonoBehaviour 
{
	public string url;

	public virtual void Open()
	{
		if( string.IsNullOrEmpty(url) ) return;

		Application.OpenURL(url);
	}
}

}
