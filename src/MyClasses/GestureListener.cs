using System;
using Android.Views;

namespace PhotoR.MyClasses
{
    /// <summary>
    /// A horizontal fling towards the left raises LeftEvent, towards the right RightEvent; a single
    /// tap raises SingleTapEvent.
    /// </summary>
    public class GestureListener : GestureDetector.SimpleOnGestureListener
    {
        public event Action LeftEvent;
        public event Action RightEvent;
        public event Action SingleTapEvent;

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            float dx = e2.GetX() - e1.GetX();
            if (Math.Abs(dx) <= Math.Abs(e2.GetY() - e1.GetY()))
                return false;
            if (dx < 0)
                LeftEvent?.Invoke();
            else
                RightEvent?.Invoke();
            return true;
        }

        public override bool OnSingleTapUp(MotionEvent e)
        {
            SingleTapEvent?.Invoke();
            return true;
        }
    }
}
