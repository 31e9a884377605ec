/*
 * Plays a frame animation on the UISprite of the same GameObject. Every time_span seconds it sets
 * spriteName to anim_name followed by a frame number from 1 to pic_num. When looping it wraps back
 * to frame 1; otherwise it destroys the GameObject after the last frame.
 */
using UnityEngine;




namespace CALNORIX
{
    /// <summary>
    /// Sprite动画
    /// </summary>
    public class SpriteAnimTool : MonoBehaviour
    {

        /// <summary>
        /// 动画图名字
        /// </summary>
        public string anim_name = string.Empty;

        /// <summary>
        /// 切换图片的时间间隔
        /// </summary>
        public float time_span = 0.1f;

        /// <summary>
        /// 是否循环播放
        /// </summary>
        public bool isLoop = true;


        /// <summary>
        /// 动画图片数
        /// </summary>
        public int pic_num;


        private UISprite sp;

        /// <summary>
        /// Frames are numbered from 1.
        /// </summary>
        private int cur_idx = 1;

        private float timer;


        // Use this for initialization
        void Start()

        {
            sp = gameObject.GetComponent<UISprite>();
        }



        // Update is called once per frame
        void Update()

        {
            // Because && binds tighter than ||, this stops when there is no sprite, or when a
            // non-looping animation has passed its last frame.
            if (sp == null || cur_idx > pic_num && !isLoop)
            {
                return;
            }



            timer += Time.deltaTime;

            if (timer >= time_span)

            {
                // The timer goes back to zero rather than subtracting time_span, so time over the
                // interval is dropped.
                timer = 0;



                // For example, anim_name "fx_" at frame 3 gives "fx_3".
                sp.spriteName = anim_name + cur_idx;

                sp.MakePixelPerfect();

                cur_idx++;



                if (cur_idx > pic_num)

                {
                    if (isLoop)

                    {
                        cur_idx = 1;
                    }

                    else

                    {
                        Destroy(gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// 设置精灵名称/动画图片数
        /// </summary>
        /// <param name="name">精灵名称</param>
        /// <param name="picnum">动画图片数</param>
        public void SetSpriteNameAndNum(string name, int picnum)

        {
            // Does not reset cur_idx or timer, so playback goes on from the current frame.
            anim_name = name;

            pic_num = picnum;
        }
    }

}
