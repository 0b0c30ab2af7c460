/*
 * Event data with two settable integers, TextFrame and TextFrameTotal, read together as a current
 * position and a total.
 */
using System;

namespace Tellevio.CorelDraw.Base
{
    public class Progress_Args : EventArgs
    {
        private int _textFrame;
        private int _textFrameTotal;

        public int TextFrame
        {
            get
            {
                return _textFrame;
            }
            set
            {
                _textFrame = value;
            }
        }

        /// <summary>
        /// Neither setter checks its value, so TextFrame can exceed TextFrameTotal.
        /// </summary>
        public int TextFrameTotal
        {
            get
            {
                return _textFrameTotal;
            }
            set
            {
                _textFrameTotal = value;
            }
        }
    }
}
