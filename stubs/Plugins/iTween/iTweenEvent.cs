// Replacement for iTweenEvent of the iTween Visual Editor: a component holding one named tween
// (its kind and its iTween arguments, set up by whoever builds the object) that the game finds by
// tweenName and starts with Play.
using UnityEngine;
using System.Collections;

public class iTweenEvent : MonoBehaviour
{
	public enum TweenType { MoveTo, MoveBy, RotateTo, ScaleTo, PunchScale }

	public string tweenName = "";
	public TweenType type = TweenType.MoveTo;
	public Hashtable values = new Hashtable();

	public void Play()
	{
		switch (type)
		{
		case TweenType.MoveTo:
			iTween.MoveTo(gameObject, values);
			break;
		case TweenType.MoveBy:
			iTween.MoveBy(gameObject, values);
			break;
		case TweenType.RotateTo:
			iTween.RotateTo(gameObject, values);
			break;
		case TweenType.ScaleTo:
			iTween.ScaleTo(gameObject, values);
			break;
		case TweenType.PunchScale:
			iTween.PunchScale(gameObject, values);
			break;
		}
	}
}
