using UnityEngine;

/// <summary>
/// Scrolls the mission ticker's text leftward. setText puts it back where the scene placed it and
/// sets the rate; once the text (no wider than the screen) has left it, it comes in again from the
/// right edge.
/// </summary>
public class ScrollingText : MonoBehaviour {
	Vector3 startPosition;
	float speed = 0;

	void Awake () {
		startPosition = transform.localPosition;
	}

	/// <summary>
	/// The rate is speed tenths of the screen width a second, e.g. 0.8 crosses a 1000 px screen in
	/// 12.5 s.
	/// </summary>
	public void setText (float speed) {
		this.speed = speed;
		transform.localPosition = startPosition;
	}

	// Update is called once per frame
	void Update () {
		Vector3 position = transform.position;
		position.x -= speed * Screen.width * 0.1f * Time.deltaTime;
		if (position.x < -Screen.width) position.x = Screen.width;
		transform.position = position;
	}
}
