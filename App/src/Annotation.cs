/*
 * Pairs a text with a flag string; ToString returns the text, so list controls and string
 * formatting show an Annotation as its Text.
 */
using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.Win32;

namespace App
{
    class Annotation
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string text;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string flag;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public string Flag
        {
            get { return flag; }
            set { flag = value; }
        }


        /// <summary>
        /// Returns null when Text was never set.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
