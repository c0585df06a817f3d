/*
 * Describes a region that can be split in two along an orientation at a distance, forming a tree
 * of child regions tied to a screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MaxTo
{
    public interface ISplitRectangle
    {
        ISplitRectangle ParentSplit { get; set; }
        Screen Screen { get; set; }
        Orientation Orientation { get; set; }
        Boolean IsSplit{get;set;}
        int SplitDistance{get;set;}
        ISplitRectangle Child1 { get; }
        ISplitRectangle Child2 { get; }
        List<Rectangle> Rectangles{ get; }
    }
}
