/*
 * Shows frames per second as up to three digit sprites. Each frame bumps a counter, and once more
 * than a second of real time has passed, the count is split into digits, drawn lowest digit first
 * into the Grid/keta children, and reset. Awake caches the sprites and Start seeds the timer.
 */
using System;
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
    UISprite[] num_sprite_array_;
    Single back_time_;
    Int32 count_;

    /// <summary>
    /// The null check lets Start call this again without looking the children up a second time.
    /// </summary>
    public void Awake()
    {
        if (num_sprite_array_ == null)
        {
            num_sprite_array_ = new UISprite[3];
            for (Int32 i = 0; i < num_sprite_array_.Length; ++i)
            {
                num_sprite_array_[i] = UTY.GetChildObject(gameObject, "Grid/keta" + i).GetComponent<UISprite>();
            }
        }
    }

    public void Start()
    {
        Awake();
        for (Int32 i = 1; i < num_sprite_array_.Length; ++i)
        {
            num_sprite_array_[i].spriteName = GetSpriteName(0);
            num_sprite_array_[i].gameObject.SetActive(false);
        }
        back_time_ = Time.realtimeSinceStartup;
    }

    public void Update()
    {
        ++count_;
        var time = Time.realtimeSinceStartup;
        // The test is strictly more than one second. realtimeSinceStartup ignores time scale, so
        // the display still refreshes when the game's time scale is zero.
        if (1 < (time - back_time_))
        {
            // Reversed so index 0 is the ones digit. A count of 60 becomes '0','6': keta0 shows 0,
            // keta1 shows 6 and keta2 is hidden. A count of 1234 shows only 2, 3 and 4.
            char[] num_array = count_.ToString().ToCharArray();
            Array.Reverse(num_array);
            for (Int32 i = 0; i < num_sprite_array_.Length; ++i)
            {
                if (num_array.Length <= i)
                {
                    num_sprite_array_[i].gameObject.SetActive(false);
                }
                else
                {
                    // A char argument picks the char overload, which appends the digit character
                    // itself rather than its numeric code.
                    num_sprite_array_[i].spriteName = GetSpriteName(num_array[i]);
                    num_sprite_array_[i].gameObject.SetActive(true);
                }
            }

            count_ = 0;
            back_time_ = time;
        }
    }

    public string GetSpriteName(Int32 num)
    {
        return "cmd2_fps_number" + num;
    }

    public string GetSpriteName(char num)
    {
        return "cmd2_fps_number" + num;
    }
};
