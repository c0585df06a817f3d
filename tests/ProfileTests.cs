/*
 * Checks that profiles are kept in Profiles.xml beside the application. Adds through separate
 * ProfileManager instances must both persist, a fresh manager must read them back by Guid with the
 * layout intact, and removal must persist as well. The file is deleted before and after each test
 * so no run sees another's profiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MaxTo.Tests
{
    public class ProfileTests : IDisposable
    {
        private readonly string xmlPath = Path.Combine(Application.StartupPath, "Profiles.xml");

        public ProfileTests()
        {
            File.Delete(xmlPath);
        }

        public void Dispose()
        {
            File.Delete(xmlPath);
        }

        [Fact]
        public void ProfilesAreKeptInProfilesXml()
        {
            SplitContainerButtons primary = RegionTests.Root();
            RegionTests.Split(primary, Orientation.Vertical, 300);
            ScreenProfile work = new ScreenProfile("Work", SplitterSerializer.Save(primary, new List<ISplitRectangle>()));
            // Each Add uses a throwaway manager, so the second manager must read the file the
            // first one wrote or the count below would be 1.
            new ProfileManager().Add(work);
            new ProfileManager().Add(new ScreenProfile("Play", SplitterSerializer.Save(RegionTests.Root(), new List<ISplitRectangle>())));

            ProfileManager manager = new ProfileManager();
            Assert.Equal(2, manager.Profiles.Count);
            ScreenProfile loaded = manager.FromGuid(work.Guid);
            Assert.Equal("Work", loaded.Name);
            SplitContainerButtons applied = RegionTests.Root();
            SplitterSerializer.Load(loaded.Regions, applied, new List<ISplitRectangle>());
            Assert.Equal("(Vertical 300 leaf leaf)", RegionTests.Describe(applied));
            // An unknown Guid gives null rather than throwing.
            Assert.Null(manager.FromGuid(Guid.NewGuid()));

            manager.Remove(loaded);
            // A new manager reads the file again, proving that Remove rewrote it.
            Assert.Null(new ProfileManager().FromGuid(work.Guid));
            Assert.Single(new ProfileManager().Profiles);
        }
    }
}
