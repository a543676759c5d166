/*
 * Flat button that paints its own background, optional border and text. Mouse enter and leave and
 * the Selected setter update private flags and call Invalidate, so OnPaint redraws with the
 * matching color. Index, TabControl and TabPanel are stored for callers and not read by this
 * class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DORTATEC.DORTATECControls
{
    /// <summary>
    /// 扁平按钮：自绘背景、边框和文字
    /// </summary>
    public class DORTATECTableControlItem : UserControl
    {
        private bool m_bMouseOver;                          //鼠标在控件上
        private bool m_bSelected;                           //选中

        public Color ColorNormal { get; set; }
        public Color ColorMouseOver { get; set; }
        public Color ColorSelect { get; set; }
        public bool ShowBorder { get; set; }
        public string DisplayText { get; set; } = "";
        public Font TextFont { get; set; } = Control.DefaultFont;
        public Color TextColor { get; set; } = Color.Black;
        public int TextLeft { get; set; }
        public int TextTop { get; set; }
        public StringAlignment TextAlign { get; set; }
        public int Index { get; set; }
        public Control TabControl { get; set; }
        public Panel TabPanel { get; set; }

        public bool Selected
        {
            get { return m_bSelected; }
            set
            {
                m_bSelected = value;
                Invalidate();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            m_bMouseOver = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_bMouseOver = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Selected beats hover, so a selected item keeps ColorSelect even while the mouse
                // is over it.
                Color color = m_bSelected ? ColorSelect : (m_bMouseOver ? ColorMouseOver : ColorNormal);

                using (SolidBrush brush = new SolidBrush(color))
                using (SolidBrush textBrush = new SolidBrush(TextColor))
                using (StringFormat format = new StringFormat())
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                    if (ShowBorder)
                    {
                        // Width - 1 and Height - 1 keep the pen's right and bottom edges inside
                        // the client area.
                        e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
                    }
                    format.Alignment = TextAlign;
                    // The text is inset by TextLeft on both sides and by TextTop at the top only.
                    // For example, a 100x30 control with TextLeft 5 and TextTop 8 draws into a
                    // 90x22 box from (5, 8) to (95, 30).
                    e.Graphics.DrawString(DisplayText, TextFont, textBrush, new RectangleF(TextLeft, TextTop, Width - 2 * TextLeft, Height - TextTop), format);
                }
                base.OnPaint(e);
            }
            catch (System.Exception error)
            {
                // A paint exception is logged and the rest of this paint is skipped rather than
                // thrown to the window.
                DORTATEC.Integration.ErrorsAccess.Write(error);
            }
        }
    }
}
