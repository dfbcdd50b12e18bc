// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the phone's on-screen keyboard: a plain stand-in
// that keeps its Enabled state and raises EnabledChanged, and draws no keyboard.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        private bool m_enabled;

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }
    }
}
