using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a number on its Text and counts it smoothly to a new target. currentNumber jumps at once
/// and rests there; setTo counts from the shown number to the target, up or down, in about a
/// second whatever the gap, and stop stays false until it arrives.
/// </summary>
public class SmoothCounter : MonoBehaviour {
	public bool stop = true;
	float number;
	int target;
	float perSecond;

	public int currentNumber {
		get { return (int)number; }
		set {
			number = value;
			target = value;
			stop = true;
		}
	}

	public int setTo {
		get { return target; }
		set {
			target = value;
			perSecond = Mathf.Abs (target - number);
			stop = false;
		}
	}

	// Update is called once per frame
	void Update () {
		if (!stop) {
			number = Mathf.MoveTowards (number, target, perSecond * Time.deltaTime);
			if (number == target) stop = true;
		}
		GetComponent<Text> ().text = "" + (int)number;
	}
}
