/*
 * The male room character walks between random points inside a bounded area, driven by the
 * MovePlayer timer loop. Start waits 0.1 s, applies SetZet and calls MoveEnd to start the idle
 * timer. When the timer ends, NextMove pauses it and RandomMove picks a destination. In date mode
 * the FemalePlayer found under the same parent follows 2.5 units behind. She walks into place
 * first whenever the male must turn around.
 */
using UnityEngine;

public class MalePlayer : MovePlayer
{
    private FemalePlayer mFemalePlayer;

    /// <summary>
    /// Found under the parent's hierarchy on first use, so this needs a parent. The search repeats
    /// on each access while nothing is found.
    /// </summary>
    public FemalePlayer femalePlayer
    {
        get
        {
            if (mFemalePlayer == null)
            {
                mFemalePlayer = 
                    this.transform.parent.
                        GetComponentInChildren<FemalePlayer>();
            }
            return mFemalePlayer;
        }
    }

    void Start()
    {
        StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () =>
                                                       {
            Vector3 cl_side = gameObject.transform.localPosition;
            cl_side.z = SetZet;
            gameObject.transform.localPosition = cl_side;
            MoveEnd();
        }));
    }

    public override void NextMove()
    {
        // Pausing stops MovePlayer.Update from calling NextMove again mid-walk. MoveEnd resumes
        // the timer. The next idle time is 3 to 10 seconds.
        time.TimerPause();
        time.SetLimit(Random.Range(3f, 10f));
        RandomMove();
    }

    void RandomMove()
    {
        float randX = 0f;
        float randY = 0f;
        //チェック 目的地と現在地の距離
        while (true)
        {
            randX = Random.Range(_LEFT_AREA_.x, _RIGHT_AREA_.x);
            randY = Random.Range(-48f, _TOP_AREA_.y);

            Vector3 MoveV = gameObject.transform.localPosition;
            Vector3 WorkV = new Vector3(randX, randY, MoveV.z);

            Vector3 distance = MoveV - WorkV;

            distance.z = 0;
            if (distance.magnitude < 10)
            {
                continue;
            }


            // Both limits reduce to ±0.629 * (randX + 5). Example: randX 0 gives a left limit of
            // 3.14 and a right limit of -3.14, so randY must be at most -3.14.
            float cl_rate = RateOfChange(_TOP_AREA_, _LEFT_AREA_);
            float cl_wrand_x_left = cl_rate * (randX - (_LEFT_AREA_.y - _TOP_AREA_.y) * 1.5f + _LEFT_AREA_.y);
            cl_rate = RateOfChange(_TOP_AREA_, _RIGHT_AREA_);
            float cl_wrand_x_right = cl_rate * (randX - (_RIGHT_AREA_.y - _TOP_AREA_.y) * 1.5f + _RIGHT_AREA_.y);


            if (randY <= cl_wrand_x_left && randY <= cl_wrand_x_right)
            {
                break;
            }
        }

        // True when reaching randX needs the facing flipped. This only matters in date mode.
        bool wideUser = ReversibleCheck(randX);
        if (IsDateMode == false)
        {
            wideUser = false;
        }

        if (wideUser)
        {
            // The female first moves to the side the male faces before he flips. Once she arrives,
            // the one-shot action starts both walks.
            Vector3 cl_nowPos = transform.localPosition;
            cl_nowPos.x = cl_nowPos.x + (-2.5f * -transform.localScale.x);
            cl_nowPos.y = cl_nowPos.y + (0.1f);

            SetReversible(randX);
            femalePlayer.SetNextPos(cl_nowPos.x, cl_nowPos.y);
            femalePlayer.AddMoveEndAction(
                    () =>
                    {
                        //次の移動地点
                        SetNextPos(randX, randY);
                        // This reads the scale after SetNextPos has set the new facing, so the
                        // follower's offset matches the new direction.
                        randX = randX + (-2.5f * transform.localScale.x);
                        randY = randY + (0.1f);
                        femalePlayer.SetNextPos(randX, randY);
                    }
                );
        }
        else
        {
            SetNextPos(randX, randY);
            // Without a turn, both characters start walking in the same frame.
            if (IsDateMode && femalePlayer != null)
            {
                randX = randX + (-2.5f * transform.localScale.x);
                randY = randY + (0.1f);
                femalePlayer.SetNextPos(randX, randY);
            }
        }
    }
}
