/*
 * CellPadding holds four independent float paddings (left, right, top, bottom) that the report
 * code hands to the PDF writer as cell text padding.
 */
namespace CalroRio.Reports
{
    public class CellPadding
    {
        private float _paddingLeft;
        private float _paddingRight;
        private float _paddingTop;
        private float _paddingBottom;

        /// <summary>
        /// The chained assignments give all four sides the same value, so new CellPadding(4) yields
        /// 4 on every side.
        /// </summary>
        public CellPadding(float allPadding)
        {
            float padding;
            PaddingBottom = padding = allPadding;
            PaddingTop = padding = padding;
            PaddingRight = padding = padding;
            PaddingLeft = padding;
        }

        /// <summary>
        /// Takes each side in the order left, right, top, bottom; note that this differs from the
        /// field declaration order.
        /// </summary>
        public CellPadding(float paddingLeft, float paddingRight, float paddingTop, float paddingBottom)
        {
            PaddingLeft = paddingLeft;
            PaddingRight = paddingRight;
            PaddingTop = paddingTop;
            PaddingBottom = paddingBottom;
        }

        public float PaddingLeft { get { return _paddingLeft; } set { _paddingLeft = value; } }

        public float PaddingRight { get { return _paddingRight; } set { _paddingRight = value; } }

        public float PaddingTop { get { return _paddingTop; } set { _paddingTop = value; } }

        public float PaddingBottom { get { return _paddingBottom; } set { _paddingBottom = value; } }
    }
}
