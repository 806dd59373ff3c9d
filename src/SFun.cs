/*
 * Static helpers that find a descendant by name, copy a sprite's pixels into their own texture,
 * and check whether five minutes have passed since a stored ad time.
 */
using UnityEngine;

public class SFun {
	public static GameObject getChildGameObject(GameObject fromGameObject, string withName) {
		// The true argument includes inactive objects; the root is searched too, and null means no
		// match.
		Transform[] ts = fromGameObject.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform t in ts) if (t.gameObject.name == withName) return t.gameObject;
		return null;
	}

	public static Texture2D textureFromSprite(Sprite sprite)
        {
             // A sprite narrower than its texture gets a new texture holding only its rect;
             // otherwise the shared texture is returned.
             if(sprite.rect.width != sprite.texture.width){
                 Texture2D newText = new Texture2D((int)sprite.rect.width,(int)sprite.rect.height);
                 Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                                                                 (int)sprite.textureRect.y,
                                                                 (int)sprite.textureRect.width,
                                                                 (int)sprite.textureRect.height );
                 newText.SetPixels(newColors);
                 newText.Apply();
                return newText;
            } else
                  return sprite.texture;
        }

	public static bool checkWazzAdShow(){
		var dateTime = System.DateTime.Now;

		if (PlayerPrefs.GetString ("wazzad_showtime").Equals (string.Empty)) {
			return true;
		}

		long temp = System.Convert.ToInt64(PlayerPrefs.GetString("wazzad_showtime"));
		System.DateTime oldDate = System.DateTime.FromBinary(temp);

		long diff = (long)dateTime.Subtract(oldDate).TotalMinutes;

		// Minutes are truncated, so 5 minutes 59 seconds gives 5 and returns false.
		if(diff>5){
			return true;
		}else{
			return false;
		}
	}
}
