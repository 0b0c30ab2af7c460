using System;

namespace Tellevio.Photoshop.Base
{
    /// <summary>
    /// Event data for progress reporting, with the current item and the total; nothing checks that
    /// the current item stays within the total.
    /// </summary>
    public class Progress_Args : EventArgs
    {
        private int ruleItem;

        private int propertyItem;

        /// <summary>
        /// current slide / page in iteration
        /// </summary>
        public int TextFrame { get => ruleItem; set => ruleItem = value; }

        /// <summary>
        /// number of text lines or bullets per TextFrame, induvidual
        /// </summary>
        public int TextFrameTotal { get => propertyItem; set => propertyItem = value; }
    }
}
