/*
 * Shows a list of items in an NGUI UITable that grows downward inside a scrolling UIPanel. While
 * auto-jump is on, it springs the panel to the bottom. AddItem moves each item far out of place
 * and queues it. The next LateUpdate repositions the table, measures its total height and calls
 * JumpTopBottom. Starting a drag turns auto-jump off; ending a drag near the bottom turns it back
 * on.
 */
using UnityEngine;


using System.Collections.Generic;



namespace CALNORIX

{
    public class UIDownUpView : MonoBehaviour
    {



        private UIPanel m_panel;



        private UITable m_table;

        /// <summary>
        /// Every item added since the last Clear; Clear replaces the list and leaves the items
        /// alone.
        /// </summary>
        private List<Transform> m_datalist;



        /// <summary>
        /// 每次最大数量
        /// </summary>
        private int max_count = 20;



        /// <summary>
        /// 刷新间隔
        /// </summary>
        private float fresh_delta_time = 1f;



        private float timer;

        private float start_h;

        private float bottom_h;

        /// <summary>
        /// Sum of child widget heights, measured after each reposition; JumpTopBottom and the
        /// bottom check compare it with the panel height.
        /// </summary>
        private float table_height;



        /// <summary>
        /// Set by AddItem and handled in the next LateUpdate, so several items added in one frame
        /// lead to a single reposition.
        /// </summary>
        private bool is_add_item;

        /// <summary>
        /// Rises with every AddItem, so each item is moved by a different amount.
        /// </summary>
        private int id;

        private bool is_reposition;

        private List<Transform> cur_item_list = new List<Transform>();


        private bool is_auto_jump = true;


        private UIScrollView m_scrollview;

        /// <summary>
        /// Set when a drag ends; the next LateUpdate checks whether the view is near the bottom.
        /// </summary>
        private bool is_cancel_drag = false;

        private void Awake()

        {
            InitView();
        }



        public void InitView()

        {
            m_panel = this.gameObject.GetComponent<UIPanel>();



            // Needs a child named "Table" with a UITable, and a UIPanel and UIScrollView on this
            // object.
            m_table = m_panel.transform.FindChild("Table").GetComponent<UITable>();

            m_table.pivot = UIWidget.Pivot.TopLeft;

            // The table's top sits at half the panel height, 5 units in from the left edge: a 400
            // by 600 panel puts it at (-195, 300).
            start_h = m_panel.height / 2.0f;

            bottom_h = -start_h;



            //初始化

            m_table.transform.localPosition = new Vector3(-m_panel.width / 2.0f + 5, start_h, 0);

            m_datalist = new List<Transform>();

            table_height = 0;

            timer = 0;

            id = 0;

            m_scrollview = this.gameObject.GetComponent<UIScrollView>();

            // Momentum keeps the content moving after release.
            m_scrollview.dragEffect = UIScrollView.DragEffect.Momentum;



            m_scrollview.onDragStarted = delegate()

            {
                // Any manual drag stops automatic jumping to the bottom.
                SetAutoJump(false);
            };



            m_scrollview.onDragFinished = delegate()

            {
                CheckIsBottom();
            };
        }



        public void SetAutoJump(bool b)

        {
            is_auto_jump = b;
        }



        void CheckIsBottom()

        {
            is_cancel_drag = true;
            // Only sets the flag; the check runs in LateUpdate once the scroll position is
            // updated.
            m_scrollview.UpdatePosition();
        }





        void Update()

        {
            if (m_table != null)

            {
            }
        }



        void LateUpdate()

        {
            if (is_add_item)

            {
                foreach (Transform item in cur_item_list)

                {
                    // Adds each item's height plus 3. The reposition block in the same frame
                    // overwrites this, because is_reposition is also set.
                    table_height = table_height + item.GetComponent<UIWidget>().height + 3;
                }

                is_add_item = false;

                is_reposition = true;



                cur_item_list = new List<Transform>();
            }



            if (is_cancel_drag)

            {
                // Near the bottom means clipOffset.y is below -(table height - panel height) + 15:
                // a 1000-high table in a 600-high panel gives maxy 400, so auto-jump returns once
                // clipOffset.y is under -385.
                float maxy = table_height - m_panel.height;

                if (m_panel.clipOffset.y < -maxy + 15)

                {
                    SetAutoJump(true);
                    is_reposition = true;
                }

                is_cancel_drag = false;
            }





            if (is_reposition)

            {
                m_table.Reposition();


                List<Transform> ts = m_table.GetChildList();


                // Measured again from the repositioned children, without the 3-unit gap used
                // above.
                table_height = 0f;



                foreach (Transform item in ts)

                {
                    table_height += item.GetComponent<UIWidget>().height;
                }

                JumpTopBottom();

                is_reposition = false;
            }
        }

        /// <summary>
        /// 加一个item
        /// </summary>
        /// <param name="item">列表Item</param>
        public void AddItem(Transform item)

        {
            // Callers must keep calling this on the main loop; layout waits for LateUpdate.
            m_datalist.Add(item);



            // Moves the item far below the view until the table's Reposition lays it out.
            item.localPosition -= new Vector3(0, 9999999f + id, 0);

            id++;



            cur_item_list.Add(item);


            is_add_item = true;
        }



        //跳转// 

        #region

        void JumpTopBottom()

        {
            // No jump while auto-jump is off or while the content is shorter than the panel.
            if (!is_auto_jump || table_height < m_panel.height)

            {
                return;
            }
            // SpringPanel
            float maxy = table_height - m_panel.height;


            // Springs the panel to y equal to table height minus panel height (1000 - 600 gives
            // 400), with strength 10.
            SpringPanel.Begin(m_panel.gameObject, new Vector3(m_panel.transform.localPosition.x, maxy, 0), 10);
        }

        #endregion



        /// <summary>
        /// 设置最大数量
        /// </summary>
        public void SetMaxNum(int max_num)

        {
            max_count = max_num;
        }



        /// <summary>
        /// 清除显示，不销毁列表Item
        /// </summary>
        public void Clear()

        {
            m_datalist = new List<Transform>();
        }



        /// <summary>
        /// . 重排UITable
        /// </summary>
        public void Reposition()

        {
            // The reposition is delayed until the next LateUpdate.
            is_reposition = true;
        }
    }

    // 向下排列显示的ui List 使用 UITable

}
