/*
 * Exercises region trees hosted in real, shown forms. The tests cover a save and load round trip
 * across the primary tree and one other screen, the split and remove buttons, and the screen
 * rectangles of leaves. Root, Split and Describe are shared with ProfileTests. Describe renders a
 * tree as nested orientation, distance and children, with "leaf" for an unsplit node, so one
 * string comparison checks a whole layout.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MaxTo.Tests
{
    public class RegionTests
    {
        /// <summary>
        /// A root region shown in a 1000 x 700 borderless form at 100, 50, as MainForm holds one.
        /// </summary>
        internal static SplitContainerButtons Root()
        {
            Form form = new Form();
            form.FormBorderStyle = FormBorderStyle.None;
            form.StartPosition = FormStartPosition.Manual;
            form.Bounds = new Rectangle(100, 50, 1000, 700);
            SplitContainerButtons root = new SplitContainerButtons();
            root.Screen = Screen.PrimaryScreen;
            form.Controls.Add(root);
            // Showing the form gives the tree real sizes and screen positions, which the halving
            // split and RectangleToScreen then use.
            form.Show();
            return root;
        }

        internal static void Split(ISplitRectangle node, Orientation orientation, int distance)
        {
            // Follows the same order as SplitContainerButtons.Split: orientation, then split, then
            // distance.
            node.Orientation = orientation;
            node.IsSplit = true;
            node.SplitDistance = distance;
        }

        internal static string Describe(ISplitRectangle node)
        {
            return node.IsSplit ? "(" + node.Orientation + " " + node.SplitDistance + " " + Describe(node.Child1) + " " + Describe(node.Child2) + ")" : "leaf";
        }

        private static Button ButtonOf(ISplitRectangle node, string text)
        {
            // Panel1's first control is the buttons panel. Single throws unless exactly one button
            // has that text.
            return ((SplitContainerButtons)node).Panel1.Controls[0].Controls.Cast<Button>().Single(b => b.Text == text);
        }

        [Fact]
        public void SavedLayoutLoadsBackIntoFreshTrees()
        {
            SplitContainerButtons primary = Root();
            SplitContainerButtons monitor = Root();
            Split(primary, Orientation.Vertical, 400);
            Split(primary.Child2, Orientation.Horizontal, 300);
            Split(monitor, Orientation.Horizontal, 200);

            SplitContainerButtons loadedPrimary = Root();
            SplitContainerButtons loadedMonitor = Root();
            // The layout is loaded into fresh single-leaf roots, so every split in them comes from
            // the saved document.
            SplitterSerializer.Load(SplitterSerializer.Save(primary, new List<ISplitRectangle> { monitor }), loadedPrimary, new List<ISplitRectangle> { loadedMonitor });

            Assert.Equal("(Vertical 400 leaf (Horizontal 300 leaf leaf))", Describe(loadedPrimary));
            Assert.Equal(Describe(monitor), Describe(loadedMonitor));
        }

        [Fact]
        public void ButtonsSplitInTheMiddleAndRemoveSplitJoinsTheParent()
        {
            SplitContainerButtons root = Root();
            Assert.False(ButtonOf(root, "Remove split").Visible);
            ButtonOf(root, "Split vertically").PerformClick();
            ISplitRectangle left = root.Child1;
            // The root is 1000 wide, so the vertical split button puts the splitter at 500.
            Assert.Equal("(Vertical 500 leaf leaf)", Describe(root));
            Assert.Same(root, left.ParentSplit);
            Assert.Same(root.Screen, left.Screen);

            // Setting IsSplit to true on an already split root is a no-op that keeps the same
            // children.
            root.IsSplit = true;
            Assert.Same(left, root.Child1);

            ButtonOf(root.Child2, "Split horizontally").PerformClick();
            Assert.Equal("(Vertical 500 leaf (Horizontal 349 leaf leaf))", Describe(root));
            // Remove split on the grandchild unsplits its parent, root.Child2, and leaves the
            // root's own split in place.
            ButtonOf(root.Child2.Child1, "Remove split").PerformClick();
            Assert.Equal("(Vertical 500 leaf leaf)", Describe(root));
            root.IsSplit = false;
            // Unsplitting disposes the children and clears both child references.
            Assert.Null(root.Child1);
            Assert.Equal("leaf", Describe(root));
        }

        [Fact]
        public void RectanglesAreTheLeafAreasOnScreen()
        {
            SplitContainerButtons root = Root();
            Split(root, Orientation.Vertical, 400);
            Split(root.Child2, Orientation.Horizontal, 300);
            // The leaves come out in order: the left leaf, then the top and bottom halves of the
            // right side.
            List<Rectangle> leaves = root.Rectangles;
            Assert.Equal(3, leaves.Count);
            // The form stands at 100, 50: the left leaf is about 400 wide, the right half is split in two.
            Assert.InRange(leaves[0].X, 100, 102);
            Assert.InRange(leaves[0].Width, 396, 400);
            Assert.Equal(leaves[1].X, leaves[2].X);
            Assert.InRange(leaves[1].X - leaves[0].Right, 1, 10);
            Assert.InRange(leaves[2].Y - leaves[1].Bottom, 1, 10);
        }
    }
}
