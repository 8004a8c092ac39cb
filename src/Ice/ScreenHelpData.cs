using System;
using UnityEngine;

namespace Ice
{
    public class ScreenHelpData
    {
        /// <summary>
        /// What to do after explanation.
        /// </summary>
        public Action Finished { get; set; }

        public Action Back { get; set; }

        public Color TeamColor { get; set; }
    }
}
