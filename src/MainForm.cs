/*
 * Builds one region tree per screen. The primary screen's tree sits in this form, and each other
 * screen's tree sits in its own borderless, taskbar-less form covering that screen's working area.
 * Every tree shares one context menu with the notification icon. From that menu the user can show
 * or hide the regions, save the current layout as a named profile by pressing Enter in its text
 * box, and apply or delete each stored profile. Showing or hiding this form shows or hides all the
 * other screens' forms with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MaxTo
{
    /// <summary>
    /// The primary screen's region editor, laid over its working area, with one more editor form
    /// for each other screen and the notification icon whose menu also opens on a right-click.
    /// </summary>
    class MainForm : Form
    {
        private SplitContainerButtons primary;
        /// <summary>
        /// Holds the non-primary roots in screen enumeration order, parallel to monitorForms. This
        /// list is what SplitterSerializer receives alongside the primary tree.
        /// </summary>
        private List<ISplitRectangle> monitors = new List<ISplitRectangle>();
        private List<Form> monitorForms = new List<Form>();
        private ContextMenuStrip menu = new ContextMenuStrip();
        private ToolStripTextBox profileName = new ToolStripTextBox();
        private NotifyIcon notifyIcon = new NotifyIcon();
        private ProfileManager profiles = new ProfileManager();

        public MainForm()
        {
            primary = AddRegions(this, Screen.PrimaryScreen);
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Primary)
                    continue;
                Form form = new Form();
                monitors.Add(AddRegions(form, screen));
                monitorForms.Add(form);
            }
            // Six fixed items in this order: Show, Hide, separator, name box, separator, Exit.
            // RefreshMenu depends on that count and on those positions.
            menu.Items.Add("Show regions", null, delegate { Show(); });
            menu.Items.Add("Hide regions", null, delegate { Hide(); });
            menu.Items.Add(new ToolStripSeparator());
            profileName.ToolTipText = "Name, then Enter to save the layout as a profile";
            profileName.KeyDown += ProfileName_KeyDown;
            menu.Items.Add(profileName);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("Exit", null, delegate
            {
                notifyIcon.Visible = false;
                Application.Exit();
            });
            // Must run after the six fixed items exist, because it inserts and removes relative to
            // them.
            RefreshMenu();
            notifyIcon.Icon = SystemIcons.Application;
            notifyIcon.Text = "MaxTo";
            notifyIcon.ContextMenuStrip = menu;
            notifyIcon.Visible = true;
        }

        private SplitContainerButtons AddRegions(Form form, Screen screen)
        {
            form.Text = "MaxTo";
            form.FormBorderStyle = FormBorderStyle.None;
            form.StartPosition = FormStartPosition.Manual;
            form.ShowInTaskbar = false;
            form.Bounds = screen.WorkingArea;
            SplitContainerButtons root = new SplitContainerButtons();
            root.Screen = screen;
            // Giving the root the shared menu matters because NewChild copies ContextMenuStrip to
            // each child, so a right-click anywhere in a tree opens the same menu.
            root.ContextMenuStrip = menu;
            form.Controls.Add(root);
            return root;
        }

        /// <summary>
        /// When StartHidden is set, the first show request arrives before a handle exists. That
        /// request creates the handle and becomes a hide. Every later call passes through unchanged
        /// because the handle then exists.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            // With --start-hidden only the icon is there until "Show regions".
            if (Program.StartHidden && !IsHandleCreated)
            {
                CreateHandle();
                value = false;
            }
            base.SetVisibleCore(value);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Mirrors this form's visibility onto every non-primary screen's form.
            foreach (Form form in monitorForms)
                form.Visible = Visible;
        }

        private void RefreshMenu()
        {
            // Profile entries stand between the name box and the separator above Exit.
            while (menu.Items.Count > 6)
                menu.Items.RemoveAt(4);
            // Removal always takes index 4, the slot after the name box, until only the six fixed
            // items remain.
            foreach (ScreenProfile profile in profiles.Profiles)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(profile.Name);
                item.DropDownItems.Add("Apply", null, ApplyProfile).Tag = profile.Guid;
                item.DropDownItems.Add("Delete", null, DeleteProfile).Tag = profile.Guid;
                // Count - 2 lands just before the separator above Exit. With the six fixed items,
                // the first profile goes in at 4 and the second at 5, keeping the profiles in
                // listing order.
                menu.Items.Insert(menu.Items.Count - 2, item);
            }
        }

        private void ProfileName_KeyDown(object sender, KeyEventArgs e)
        {
            // Ignores keys other than Enter, and ignores Enter on an empty name.
            if (e.KeyCode != Keys.Enter || profileName.Text == "")
                return;
            // Snapshots the current primary and monitor trees into a new profile with a fresh
            // Guid.
            profiles.Add(new ScreenProfile(profileName.Text, SplitterSerializer.Save(primary, monitors)));
            profileName.Text = "";
            menu.Close();
            RefreshMenu();
        }

        private void ApplyProfile(object sender, EventArgs e)
        {
            ScreenProfile profile = profiles.FromGuid((Guid)((ToolStripItem)sender).Tag);
            // Unsplitting each root first disposes its children, so Load always starts from
            // single-leaf trees.
            primary.IsSplit = false;
            foreach (ISplitRectangle monitor in monitors)
                monitor.IsSplit = false;
            SplitterSerializer.Load(profile.Regions, primary, monitors);
        }

        private void DeleteProfile(object sender, EventArgs e)
        {
            // The menu item's Tag holds the profile's Guid, which ProfileManager resolves back to
            // the profile.
            profiles.Remove(profiles.FromGuid((Guid)((ToolStripItem)sender).Tag));
            RefreshMenu();
        }
    }
}
