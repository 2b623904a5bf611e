/*
 * Tracks which keys are held down by listening to a page's KeyDown and KeyUp events, so game code
 * can ask IsKeyPressed at any moment.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace TestApp2.Keyboard
{
    public class KeyHandler
    {
        //Keys that are held down now.
        private List<Key> pressedKeys = new List<Key>();

        public KeyHandler(Page page)
        {
            page.KeyDown += new KeyEventHandler(page_KeyDown);
            page.KeyUp += new KeyEventHandler(page_KeyUp);
        }

        public bool IsKeyPressed(Key key)
        {
            return pressedKeys.Contains(key);
        }

        private void page_KeyDown(object sender, KeyEventArgs e)
        {
            // A repeated KeyDown for a key already held adds nothing, so a single KeyUp removes
            // it.
            if (!pressedKeys.Contains(e.Key))
            {
                pressedKeys.Add(e.Key);
            }
        }

        private void page_KeyUp(object sender, KeyEventArgs e)
        {
            pressedKeys.Remove(e.Key);
        }
    }
}
