/*
 * Shows and hides a menu panel, animating it with tween groups gathered from the tweeners on the
 * panel and its children. On the first enable, tweeners whose group number matches showTweenGroup
 * or hideTweenGroup are collected, disabled and wrapped in a TweenGroup. Without tweens, showing
 * and hiding just toggle the game object. TweenGroup attaches one finish callback to its longest
 * tween and, from the play direction, reports the group shown or hidden. A hidden report
 * deactivates the panel, so an animated hide finishes when the tween ends rather than at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuPanel : MonoBehaviour {
	/// <summary>
	/// A group number of -1 or below turns that set of tweens off.
	/// </summary>
	public int showTweenGroup = -1;
	public int hideTweenGroup = -1;
	
	public MenuPanel prevScreen;
	
	TweenGroup _showTweens = null;
	TweenGroup _hideTweens = null;
	/// <summary>
	/// Gathering runs only once per component, on the first enable.
	/// </summary>
	bool _initialized = false;
	
	void OnEnable() {
		if (!_initialized) {
			PrepareTweens();
		}
	}
	
	void PrepareTweens() {
		if (showTweenGroup > -1) {
		
			UITweener[] tweens = GetComponentsInChildren<UITweener>();
			List<UITweener> showTweens = new List<UITweener>();
			foreach (UITweener tween in tweens) {
				if (tween.tweenGroup == showTweenGroup) {
					tween.enabled = false;
					showTweens.Add(tween);
				}
			}
			
			tweens = GetComponents<UITweener>();
			foreach (UITweener tween in tweens) {
				if (tween.tweenGroup == showTweenGroup) {
					// The panel's own show tweens are set to their start pose right away.
					tween.Sample(0f, true);
					tween.enabled = false;
					showTweens.Add(tween);
				}
			}
			
			if (showTweens.Count > 0) {
				// Show tweens report shown when played forward and hidden when played in reverse.
				_showTweens = new TweenGroup(showTweens.ToArray(), OnShowComplete, OnHideComplete);
			}
		}
		
		if (hideTweenGroup > -1) {
			UITweener[] tweens = GetComponentsInChildren<UITweener>();
			List<UITweener> hideTweens = new List<UITweener>();
			foreach (UITweener tween in tweens) {
				if (tween.tweenGroup == hideTweenGroup) {
					tween.enabled = false;
					hideTweens.Add(tween);
				}
			}
			
			tweens = GetComponents<UITweener>();
			foreach (UITweener tween in tweens) {
				if (tween.tweenGroup == hideTweenGroup) {
					tween.enabled = false;
					hideTweens.Add(tween);
				}
			}
			
			if (hideTweens.Count > 0) {
				// Hide tweens are wired the other way round: playing them forward ends in
				// OnHideComplete, which deactivates the panel.
				_hideTweens = new TweenGroup(hideTweens.ToArray(), OnHideComplete, OnShowComplete);
			}
		}
		
		_initialized = true;
	}
	
	public virtual void Show() {
		gameObject.SetActive(true);
		if (_showTweens != null) {
			_showTweens.Show();
		}
	}

	public void ShowImmediate() {
		gameObject.SetActive(true);
		if (_showTweens != null) {
			_showTweens.ShowImmediate();
		}
	}
	
	/// <summary>
	/// Uses the hide group played forward if there is one, otherwise the show group in reverse. The
	/// finish callback deactivates the object, or it is deactivated at once when there are no
	/// tweens.
	/// </summary>
	public virtual void Hide() {
		if (_hideTweens != null) {
			_hideTweens.Show();
		}
		else if (_showTweens != null) {
			_showTweens.Hide();
		}
		else {
			gameObject.SetActive(false);
		}
	}
	
	public void HideImmediate() {
		if (_hideTweens != null) {
			_hideTweens.Show();
		}
		else if (_showTweens != null) {
			_showTweens.HideImmediate();
		}
		else {
			gameObject.SetActive(false);
		}
	}
	
	void OnShowComplete() {
	}
	
	void OnHideComplete() {
		gameObject.SetActive(false);
	}
}

class TweenGroup {
	UITweener[] _tweens;
	Action _onGroupShown;
	Action _onGroupHidden;
	
	public TweenGroup(UITweener[] tweens, Action onGroupShown, Action onGroupHidden) {
		_tweens = tweens;
		
		_onGroupShown = onGroupShown;
		_onGroupHidden = onGroupHidden;
		// Finds the tween that ends last by duration plus delay; 0.3 s + 0.2 s beats 0.4 s + 0 s.
		// Ties keep the earlier tween, and if every total is zero no callback is attached.
		float lateMarker = 0f;
		UITweener tweenForCallback = null;
		
		foreach (UITweener tween in _tweens) {
			if (tween.duration + tween.delay > lateMarker) {
				lateMarker = tween.duration + tween.delay;
				tweenForCallback = tween;
			}
		}
		
		if (tweenForCallback != null) {
			tweenForCallback.AddOnFinished(OnTweenFinished);
		}
	}
	
	void OnTweenFinished() {
		// Direction is read from the first tween only; Show and Hide always play every tween in
		// the same direction.
		if (_tweens[0].direction == AnimationOrTween.Direction.Reverse) {
			_onGroupHidden();
		}
		else {
			_onGroupShown();
		}
	}
	
	public void Show() {
		foreach (UITweener tween in _tweens) {
			// Each tween restarts from its start pose before playing forward.
			tween.Sample(0f, true);
			tween.enabled = true;
			tween.PlayForward();
		}
	}

	/// <summary>
	/// The immediate variants disable the tweens, jump to the end or start pose, and fire the
	/// matching callback directly.
	/// </summary>
	public void ShowImmediate() {
		foreach (UITweener tween in _tweens) {
			tween.enabled = false;
			tween.Sample(1f, true);
		}
		_onGroupShown();
	}
	
	public void Hide() {
		foreach (UITweener tween in _tweens) {
			tween.enabled = true;
			tween.PlayReverse();
		}
	}
	
	public void HideImmediate() {
		foreach (UITweener tween in _tweens) {
			tween.enabled = false;
			tween.Sample(0f, true);
		}
		_onGroupHidden();
	}
}
