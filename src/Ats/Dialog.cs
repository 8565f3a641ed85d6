using System.Windows.Forms;
using System.Drawing;

namespace Ats
{
    // 다이얼로그를 화면 중앙에 정렬
    public class Dialog
    {

        /// <summary>
        /// Centers the form in the primary screen's working area, pinning it to the edge on any
        /// axis where it does not fit, then shrinks it to fit.
        /// </summary>
        public static void CenterDialog(Form form)
        {
            // Working area excludes the taskbar, so a form as large as the area is pinned to the
            // top-left corner rather than given a negative offset.
            if (Screen.PrimaryScreen.WorkingArea.Width <= form.Width
                && Screen.PrimaryScreen.WorkingArea.Height <= form.Height)
            {
                form.Location = new Point(0, 0);
            }
            else if (Screen.PrimaryScreen.WorkingArea.Width <= form.Width)
            {
                form.Location = new Point(0
                       , Screen.PrimaryScreen.WorkingArea.Height / 2 - form.Height / 2);
            }
            else if (Screen.PrimaryScreen.WorkingArea.Height <= form.Height)
            {
                form.Location = new Point(Screen.PrimaryScreen.WorkingArea.Width / 2 - form.Width / 2, 0);

            }
            else
            {
                form.Location = new Point(Screen.PrimaryScreen.WorkingArea.Width / 2 - form.Width / 2
                       , Screen.PrimaryScreen.WorkingArea.Height / 2 - form.Height / 2);
            }
            // The working area starts below or beside a taskbar docked at the top or left.
            form.Location += (Size)Screen.PrimaryScreen.WorkingArea.Location;

            // ----- 임시로 설정
            if (Screen.PrimaryScreen.WorkingArea.Height < form.Height)
                form.Height = Screen.PrimaryScreen.WorkingArea.Height;
            // Shrinking runs after positioning, so an oversized form is placed at the working
            // area's edge first and then clipped to the working area.
            if (Screen.PrimaryScreen.WorkingArea.Width < form.Width)
                form.Width = Screen.PrimaryScreen.WorkingArea.Width;
        }

    }
}
