/*
 * Plays a looping sprite animation in which each frame has its own display time, and can swap
 * every frame to its blue or red counterpart through the asset manager.
 */
using UnityEngine;

public class TimedSimpleFrameAnimation : MonoBehaviour {
	[SerializeField]
	private TimedFrame[] _frames;
	protected int _nextFrame;
	protected float _timer;
	protected SpriteRenderer _spriteRenderer;

	public TimedFrame[] Frames {
		get {
			return _frames;
		}
	}

	// Use this for initialization
	protected virtual void Start () {
		_spriteRenderer = GetComponent<SpriteRenderer>();
	}

	protected virtual void Update() {
		_timer += Time.deltaTime;
		// _nextFrame is the frame now shown; once its time elapses the leftover carries over and
		// the next appears. With times 0.1 and 0.2, frame 1 shows at 0.1 s and frame 0 returns at
		// 0.3 s.
		if(_timer >= _frames[_nextFrame].time) {
			_timer = _timer - _frames[_nextFrame].time;
			_nextFrame++;
			if(_nextFrame >= _frames.Length) {
				_nextFrame = 0;
			}
			_spriteRenderer.sprite = _frames[_nextFrame].frame;
		}
	}
	
	protected Sprite ChangeSpriteColor(string spriteName) {
		string newName = string.Empty;
		// First match wins in the order blue, Blue, red, Red, and only that word is swapped.
		if(spriteName.Contains("blue")) {
			newName = spriteName.Replace("blue", "red");
		}
		else if(spriteName.Contains("Blue")) {
			newName = spriteName.Replace("Blue", "Red");
		}
		else if(spriteName.Contains("red")) {
			newName = spriteName.Replace("red", "blue");
		}
		else if(spriteName.Contains("Red")) {
			newName = spriteName.Replace("Red", "Blue");
		}
		return SingletonBase<AssetManager>.Instance.GetSprite(newName);
	}

	protected void ChangeFrameColors() {
		for(int i = 0; i < _frames.Length; i++) {
			_frames[i].frame = ChangeSpriteColor(_frames[i].frame.name);
		}
	}
}

[System.Serializable]
public struct TimedFrame {

	public Sprite frame;
	public float time;

	public TimedFrame(Sprite sprite, float time) {
		this.frame = sprite;
		this.time = time;
	}
}
