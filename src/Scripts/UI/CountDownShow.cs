/*
 * Pre-game countdown popup. Show slides the Hint in from x 1500 to its first recorded position,
 * hides every number and keeps Update off until that tween ends. After that, a mouse press in demo
 * state while not paused flies the hint off to the left and shows the numbers one after another.
 * When the last number fades, Hide sends startGame.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core.Easing;
using UnityEngine;
using NorvaDex.Patterns;

public class CountDownShow : BasePopupUI
{
		/// <summary>
		/// Static, so the Hint's original position is captured only once across instances and
		/// Shows, before any tween has moved it.
		/// </summary>
		private static bool isSavedOriginalPos = false;
		
		private static Vector3 hintOriginalPos;
	
		private Transform hint;
		public List<GameObject> nums;
	
		private bool startCountDown = false;
	
		public override void Show ()
		{
				base.Show ();
				enabled = false;
			
				Transform trans = transform;
			
				hint = trans.Find ("Hint");
			
				if (!isSavedOriginalPos) {
						isSavedOriginalPos = true;			
						hintOriginalPos = hint.position;
				}
						
				hint.position = new Vector3 (1500, hintOriginalPos.y, 0);

				Go.to (hint, 0.4f, new GoTweenConfig ()
				       .position (hintOriginalPos)
						.setEaseType (GoEaseType.BackOut)
				       .onComplete (c => {
						enabled = true;
				
						Vector3 vec3 = hint.position;
						// Moves the hint 1 unit lower in z after it lands.
						vec3.z -= 1;
						hint.position = vec3;
				}));
		
				foreach (GameObject num in nums) {
						num.SetActiveRecursively (false);
				}
		}
	
		public override void Hide ()
		{
				base.Hide ();
				Facade.Instance.SendNotification ("startGame");
				startCountDown = false;
		}
	
		void Update ()
		{
				if (!parentEnabled) {
						parentEnabled = true;
				}
		
				if (!Global.m_gamePause && 
						!startCountDown && 
						Input.GetMouseButtonDown (0) && 
						Game.Instance.state == Game.ST_DEMO) {
						StartCountDown ();		
				}
		}
	
		private void StartCountDown ()
		{
				startCountDown = true;
				Go.to (hint, 0.3f, new GoTweenConfig ()
				       .position (new Vector3 (-2000, hint.position.y, 0))
				       .setEaseType (GoEaseType.BackIn)
						.onComplete (c => {
						ShowNum (0);
						Facade.Instance.SendNotification ("playSound", "start");
				}));
		}
	
		private void ShowNum (int idx)
		{
				nums [idx].SetActiveRecursively (true);
				Transform trans = nums [idx].transform;
		
				Vector3 pos = trans.position;
				UISprite sp = trans.GetComponent<UISprite> ();
				sp.alpha = 1;

				// The 0.6s tween targets the number's current position, and after it the alpha
				// fades over 0.3s.
				Go.to (trans, 0.6f, new GoTweenConfig ()
				       .position (pos)
					.setEaseType(GoEaseType.BounceOut)
						.onComplete (c => {
						Go.to (sp, 0.3f, new GoTweenConfig ()
						       .floatProp ("alpha", 0)
						       .onComplete (cc => {
								trans.gameObject.SetActiveRecursively (false);
								// idx advances here, so with three numbers, 0, 1 and 2 show in
								// turn and the fade of number 2 calls Hide.
								if (++idx < nums.Count) {
										ShowNum (idx);
								} else {
										Hide ();
								}
						}));				
				}));		
		}
}
