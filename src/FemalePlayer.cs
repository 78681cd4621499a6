/*
 * Moves a character between random points: Start fixes its depth after 0.1 seconds and calls
 * MoveEnd, and NextMove pauses the timer, sets a random 3 to 10 second limit and picks the next
 * target.
 */
using UnityEngine;
using Core.Base;

public class FemalePlayer : MovePlayer
{
	void Start ()
	{
		StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () =>
		{
			Vector3 pos = this.gameObject.transform.localPosition;
            pos.z = SetZet;
            this.gameObject.transform.localPosition = pos;
            MoveEnd();
        }));
	}

	public override void NextMove()
	{
		float x = 0;
		float y = 0;
		time.TimerPause ();
		time.SetLimit (Random.Range(3.0f,10.0f));

		if (IsDateMode)
		{
			time.Reset ();
			time.TimerResume ();
			return;
		}

		// Draws points until one is at least 10 units away in the x-y plane and lies on or below
		// both edge lines built from the top corner toward the left and right corners.
		while( true )
		{
			x = Random.Range (_LEFT_AREA_.x, _RIGHT_AREA_.x);
			y = Random.Range (-48,_TOP_AREA_.y);

			Vector3 nowp = transform.localPosition; //今の座標
			Vector3 tarp = new Vector3 (x,y,nowp.z); //目指す座標
			Vector3 dif = nowp -tarp;
			dif.z = 0;
			//近い場所なら再度乱数取得
			if (dif.magnitude < 10)
			{
				continue;
			}

			var line1 = RateOfChange (_TOP_AREA_, _LEFT_AREA_);
			var lineLTX = line1 * (x - (_LEFT_AREA_.y - _TOP_AREA_.y) * 1.5f + _LEFT_AREA_.y);

			var line2 = RateOfChange (_TOP_AREA_, _RIGHT_AREA_);
			var lineRTX = line2 * (x - (_RIGHT_AREA_.y - _TOP_AREA_.y) * 1.5f + _RIGHT_AREA_.y);

			if (y <= lineLTX && y <= lineRTX)
			{
				break;
			}
		}

		SetNextPos (x, y);

	}

}
