/*
 * Forms a binary tree of screen regions out of nested split containers. A leaf keeps Panel2
 * collapsed and shows centred split buttons in Panel1. Splitting a leaf creates two children, one
 * docked in each panel, that point back through ParentSplit and inherit Screen and the context
 * menu. Remove split on a child sets its parent's IsSplit to false, which disposes both children
 * and shows the parent's buttons again. Rectangles walks the tree depth first, Child1 before
 * Child2, and returns each leaf's area in screen coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MaxTo
{
    /// <summary>
    /// One screen region: a leaf showing its split and remove buttons, or split into Child1 in
    /// Panel1 and Child2 in Panel2.
    /// </summary>
    public class SplitContainerButtons : SplitContainer, ISplitRectangle
    {
        private ISplitRectangle parentSplit;
        private SplitContainerButtons child1;
        private SplitContainerButtons child2;
        private FlowLayoutPanel buttons = new FlowLayoutPanel();
        private Button removeButton;

        public SplitContainerButtons()
        {
            Dock = DockStyle.Fill;
            BorderStyle = BorderStyle.FixedSingle;
            // With Panel2 collapsed, a new node shows as one undivided region.
            Panel2Collapsed = true;
            buttons.AutoSize = true;
            buttons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttons.WrapContents = false;
            // Width and Height are read at click time, so the split always halves the node's
            // current size.
            AddButton("Split vertically").Click += delegate { Split(Orientation.Vertical, Width); };
            AddButton("Split horizontally").Click += delegate { Split(Orientation.Horizontal, Height); };
            removeButton = AddButton("Remove split");
            // Reachable only on a child, because the ParentSplit setter makes this button visible
            // only when a parent is set.
            removeButton.Click += delegate { parentSplit.IsSplit = false; };
            removeButton.Visible = false;
            Panel1.Controls.Add(buttons);
            // Recentres the buttons on every layout. For example, a 1000-wide panel with 300-wide
            // buttons puts them at x = 350.
            Panel1.Layout += delegate { buttons.Location = new Point((Panel1.Width - buttons.Width) / 2, (Panel1.Height - buttons.Height) / 2); };
        }

        private Button AddButton(string text)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            buttons.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Splits this leaf in the middle of length, its width or height along orientation.
        /// </summary>
        private void Split(Orientation orientation, int length)
        {
            Orientation = orientation;
            // Splitting before setting the distance creates the children and uncollapses Panel2
            // first. For example, a node 1000 wide split vertically gets distance 500.
            IsSplit = true;
            SplitDistance = length / 2;
        }

        public ISplitRectangle ParentSplit
        {
            get { return parentSplit; }
            set { parentSplit = value; removeButton.Visible = value != null; }
        }

        public Screen Screen { get; set; }

        public Boolean IsSplit
        {
            get { return child1 != null; }
            set
            {
                // Setting the current value again changes nothing, so a split node keeps its
                // existing children.
                if (value == IsSplit)
                    return;
                if (value)
                {
                    child1 = NewChild(Panel1);
                    child2 = NewChild(Panel2);
                }
                else
                {
                    // Disposing each child also disposes its whole subtree.
                    child1.Dispose();
                    child2.Dispose();
                    child1 = child2 = null;
                }
                // A split node hides its buttons and shows both panels; a leaf does the reverse.
                buttons.Visible = !value;
                Panel2Collapsed = !value;
            }
        }

        private SplitContainerButtons NewChild(Control panel)
        {
            SplitContainerButtons child = new SplitContainerButtons();
            child.ParentSplit = this;
            child.Screen = Screen;
            child.ContextMenuStrip = ContextMenuStrip;
            panel.Controls.Add(child);
            return child;
        }

        public int SplitDistance
        {
            get { return SplitterDistance; }
            set { SplitterDistance = value; }
        }

        public ISplitRectangle Child1
        {
            get { return child1; }
        }

        public ISplitRectangle Child2
        {
            get { return child2; }
        }

        /// <summary>
        /// A leaf returns a new one-item list. A split node appends Child2's list to Child1's, so
        /// leaves come out left to right or top to bottom, depth first.
        /// </summary>
        public List<Rectangle> Rectangles
        {
            get
            {
                if (!IsSplit)
                    return new List<Rectangle> { RectangleToScreen(ClientRectangle) };
                List<Rectangle> rectangles = child1.Rectangles;
                rectangles.AddRange(child2.Rectangles);
                return rectangles;
            }
        }
    }
}
